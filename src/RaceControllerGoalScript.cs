using UnityEngine;

/// <summary>
/// Goal phase: entered when the player's car passes the goal. It shows the goal banner (win when
/// the enemy has not passed the goal before the player), fills the race result from the player's
/// RaceCarInformation, sends it to the server through the result request of the race type, and
/// returns to the OutGame scene, whose first page is then the result page.
/// </summary>
public class RaceControllerGoalScript : RaceControllerComponent
{
	public override void OnEnable()
	{
		RaceCarInformation player = db.playerCar.GetComponent<RaceCarInformation>();
		RaceCarInformation enemy = (db.enemyCar != null) ? db.enemyCar.GetComponent<RaceCarInformation>() : null;
		bool isWin = enemy == null || !enemy.isGoal || player.goalTime <= enemy.goalTime;

		SoundManager.Play(SoundManager.SoundID.SE_GOAL_PASS);
		SoundManager.Play(isWin ? SoundManager.SoundID.JNG_GOAL_WIN : SoundManager.SoundID.JNG_GOAL_LOSE);
		db.RaceUI.displayGoal(isWin ? RaceUIScript.Goal.Win : RaceUIScript.Goal.Lose);

		GARRIREXRacing.RaceResultParameter result = GARRIREXRacing.instance.raceResultParameter;
		SetResult(result, player, isWin);

		ResultReqBase req = ResultRequestFactory.Create(GARRIREXRacing.instance.gameObject, result.raceType);
		if (req != null)
		{
			req.RequestResult(result);
		}
	}

	static void SetResult(GARRIREXRacing.RaceResultParameter result, RaceCarInformation info, bool isWin)
	{
		result.isWin = isWin;
		result.isRocketStart = info.rocketStartResult;
		result.useNitro = info.nitroUseHistory.Count;
		result.numUltimate = result.numExcellent = result.numGood = result.maxUltimateCombo = 0;
		int combo = 0;
		foreach (RaceCarInformation.JustPosData data in info.JustPosDataList)
		{
			combo = (data.driftTiming == RaceCarInformation.DriftTiming.Ultimate) ? combo + 1 : 0;
			result.maxUltimateCombo = Mathf.Max(result.maxUltimateCombo, combo);
			switch (data.driftTiming)
			{
			case RaceCarInformation.DriftTiming.Ultimate:	++result.numUltimate; break;
			case RaceCarInformation.DriftTiming.Excellent:	++result.numExcellent; break;
			case RaceCarInformation.DriftTiming.Good:		++result.numGood; break;
			}
		}
		result.maxSpeed = info.maxSpeed;
		result.timeTo100 = info.timeTo100;
		result.goalTime = info.goalTime;
		result.ghostData = new CarGhostData(info).ExportBase64();
	}

	public override void Update()
	{
		if (!db.RaceUI.isGoalTween())
		{
			Application.LoadLevel("OutGame");
		}
	}
}
