/*
 * Attaches the SmartBeat behaviour on Awake and tags its reports with the build region and a fixed
 * Release environment, then adds the player ID from Update once player data holds one.
 */
using UnityEngine;
using SmartBeat;

public class SmartBeatService : MonoBehaviour
{
	private bool addedPlayerId = false;
	
	public void Awake()
	{
		gameObject.AddComponent<SmartBeat.SmartBeatBehaviour>();
		SmartBeat.SmartBeat.addExtraData("Region", GARRIREXRacingBuildInfomation.region.ToString());
		SmartBeat.SmartBeat.addExtraData("Env", "Release");
	}

	public void Update()
	{
		if(GARRIREXRacing.instance != null && GARRIREXRacing.instance.playerData != null && GARRIREXRacing.instance.playerData.playerId != null && !addedPlayerId)
		{
			SmartBeat.SmartBeat.addExtraData("PlayerID", GARRIREXRacing.instance.playerData.playerId);
			// Because the flag is set back to false, the condition stays true and the player ID is
			// added again on every frame.
			addedPlayerId = false; //送信一回だけにしたいならtrue	
		}
	}
}
