using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Race state shared by the race phases and the cars: the HUD, the cars, the cameras, the start
/// flag and the race time (counted from the start signal).
/// </summary>
public class RaceDatabase : MonoBehaviour
{
	public static RaceDatabase instance { get; private set; }

	public RaceUIScript RaceUI;
	public Material debugRoadLineMaterial;

	/// 左右のレーンのパス名
	public string leftPathName = "LeftPath";
	public string rightPathName = "RightPath";

	public GameObject[] raceCameras = new GameObject[0];
	public Camera mainCamera;
	public List<GameObject> driftGuideLineList = new List<GameObject>();

	public bool raceStarted;
	public float raceTime;

	GameObject playerCar_;
	GameObject enemyCar_;

	public GameObject playerCar
	{
		get { return playerCar_ != null ? playerCar_ : (playerCar_ = FindCar("Player")); }
	}

	public GameObject enemyCar
	{
		get { return enemyCar_ != null ? enemyCar_ : (enemyCar_ = FindCar("Enemy")); }
	}

	public string playerPathName
	{
		get { return isPlayerRight ? rightPathName : leftPathName; }
	}

	public string enemyPathName
	{
		get { return isPlayerRight ? leftPathName : rightPathName; }
	}

	bool isPlayerRight
	{
		get
		{
			return GARRIREXRacing.instance.nextRaceParameter.playerSide == GARRIREXRacing.NextRaceParameter.PlayerSide.Right;
		}
	}

	static GameObject FindCar(string tag)
	{
		GameObject[] cars = GameObject.FindGameObjectsWithTag(tag);
		return (cars.Length > 0) ? cars[0] : null;
	}

	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		if (raceStarted)
		{
			raceTime += Time.deltaTime;
		}
	}
}
