/*
 * Runs the live race phase, updating the HUD each frame from the player's and the enemy's
 * `RaceCarInformation`. It drives the steering wheel, nitro display, drift timing ratings, a
 * one-time rocket start notice, checkpoint time gaps and the progress bar. Switching to
 * `RaceControllerGoalScript` happens when the player's car reports `isGoal`. Separately, the BGM
 * is stopped once the car is within `RANGE_GOAL` of the finish.
 */
using UnityEngine;

public class RaceControllerRunningScript : RaceControllerComponent
{
	RaceCarInformation.DriftTiming prevDriftOnTimingResult = RaceCarInformation.DriftTiming.None;
	RaceCarInformation.DriftTiming prevDriftOffTimingResult = RaceCarInformation.DriftTiming.None;
	bool rocketStart = false;
	int currentCheckPointId = 0;
	/// <summary>
	/// The fields are reset here so that re-enabling the component starts with no reported drifts,
	/// no rocket start and checkpoint 0.
	/// </summary>
	public override void OnEnable()
	{
		prevDriftOnTimingResult = prevDriftOffTimingResult = RaceCarInformation.DriftTiming.None;
		rocketStart = false;
		currentCheckPointId = 0;
		RaceUIScript ui = db.RaceUI;
		ui.displaySteeringWheel(true);
		if(GARRIREXRacing.instance != null && GARRIREXRacing.instance.nextRaceParameter.unlockNitro)
		{
			ui.displayButton(RaceUIScript.Button.Nitro, true);
		}
		ui.displayNavigation(true);
	}
	
	public override void OnDisable()
	{
	}

		

	override public void Update () 
	{
		CarScript playerCarScr = null;
		RaceCarInformation playerCarRaceInfo = null;
		RaceCarInformation enemyCarRaceInfo = null;
		if(db.playerCar != null)
		{
			playerCarScr = db.playerCar.GetComponent<CarScript>();
			playerCarRaceInfo = db.playerCar.GetComponent<RaceCarInformation>();
		}
		if(db.enemyCar != null)
		{
			enemyCarRaceInfo = db.enemyCar.GetComponent<RaceCarInformation>();
		}
		
		if(playerCarScr != null && playerCarRaceInfo != null)
		{
			CarMoveRaceScript playerMoveScr = playerCarScr.GetComponent<CarMoveRaceScript>();
			
			float wheelRotate;
			if(playerCarRaceInfo.isCurveMode)
			{
				db.RaceUI.enableButton(RaceUIScript.Button.Drift, true);
				wheelRotate = playerCarRaceInfo.nowDriftAngle*2;
			
				// The wheel follows twice the drift angle only while in curve mode and while Drift
				// is held or the AI is steering; otherwise it stays centred.
				if( db.RaceUI.isOnButton(RaceUIScript.Button.Drift) || playerMoveScr.aiEnabled)
				{
					wheelRotate = playerCarRaceInfo.nowDriftAngle*2;
				}
				else
				{
					wheelRotate = 0.0f;
				}
			}
			else
			{
				db.RaceUI.enableButton(RaceUIScript.Button.Drift, false);
				wheelRotate = 0.0f;
			}
			db.RaceUI.updateSteeringWheel(wheelRotate);

			if(playerCarScr.isInUseNitro)
			{
				// While nitro is active, the count passed to the UI is one above
				// `nitroRemainingCount`.
				db.RaceUI.enableUseNitro(playerCarScr.nitroRemainingCount+1, playerCarScr.nitroRemainingTime);
			}
			else
			{
				db.RaceUI.disableUseNitro(playerCarScr.nitroRemainingCount);
			}
			
			// [AIベース]ドリフトタイミングの更新
			CarMoveCurveScript playerDriftScr = playerMoveScr.currentMoveScript as CarMoveCurveScript;
			if(playerDriftScr != null)
			{
				UpdateDriftTiming(
					ref prevDriftOnTimingResult, 
					playerDriftScr.driftOnTimingResult,
					playerDriftScr.driftOnDistanceResult);
				UpdateDriftTiming(
					ref prevDriftOffTimingResult, 
					playerDriftScr.driftOffTimingResult, 
					playerDriftScr.driftOffDistanceResult);
			}
			else
			{
				// Clearing to None after leaving the curve script lets the next curve report its
				// timings again.
				prevDriftOnTimingResult = RaceCarInformation.DriftTiming.None;
				prevDriftOffTimingResult = RaceCarInformation.DriftTiming.None;
			}			
			
			if (playerCarScr.isInUseRocketStartNitro && !rocketStart)
			{
				db.RaceUI.successRocketStart();
				rocketStart = true;
			}

			// CheckPoint
			float[] playerCheckPointTimes = playerCarRaceInfo.CheckPointTimes;
			float[] enemyCheckPointTimes = enemyCarRaceInfo != null ? enemyCarRaceInfo.CheckPointTimes : null;
			// A time of 0 means that checkpoint has not been passed yet. The gap is shown once
			// both cars have a time, and then the index moves on by at most one checkpoint per
			// frame.
			if(enemyCheckPointTimes != null && currentCheckPointId < playerCheckPointTimes.Length && currentCheckPointId < enemyCheckPointTimes.Length)
			{
				float playerTime = playerCheckPointTimes[currentCheckPointId];
				float enemyTime = enemyCheckPointTimes[currentCheckPointId];
				if(playerTime != 0f && enemyTime != 0f)
				{
					db.RaceUI.SetCheckPointTimeDiff(playerTime - enemyTime);
					++currentCheckPointId;
				}
			}
			
			float startPosRate = playerCarRaceInfo.startPosRate;
			float goalPosRate = playerCarRaceInfo.goalPosRate;
			float nowPosRate =  playerCarRaceInfo.nowNosePosRate;
			// Normalises progress between start and goal. For example, a start of 0.1, a goal of
			// 0.9 and a current value of 0.5 give (0.5-0.1)/0.8 = 0.5.
			float carRaceRate = (nowPosRate - startPosRate) / (goalPosRate - startPosRate);
			db.RaceUI.updateCarPosition(carRaceRate);	
			if (playerCarRaceInfo.isGoal) ChangeNext<RaceControllerGoalScript>();

		}
		// With no player info, the distance is `float.MaxValue`, so the BGM keeps playing. Once in
		// range, `StopBGM` is called again every frame.
		if (GetGoalRemainingDistance(playerCarRaceInfo) < RANGE_GOAL)
		{
			// BGM制御
			SoundManager.StopBGM();
		}

	}
	
	const float RANGE_GOAL = 30.0f;			// ゴール手前で鳴らすまでの距離

	
    /// <summary>
    /// ゴールまでの距離を取得。
    /// </summary>
    /// <param name="raceCarInfo">取得する車。</param>
    /// <returns></returns>
	float GetGoalRemainingDistance(RaceCarInformation raceCarInfo)
	{
		// The default of `MaxValue` keeps the caller's range check false when no car is given.
		float goalremainingDist = float.MaxValue;
		if ((bool)raceCarInfo)
		{
			// For example, a position rate of 0.99 on a 2000-long course leaves 0.01*2000 = 20,
			// which is under `RANGE_GOAL`; a rate of 0.98 leaves 40, which is not.
			float rate = 1.0f - raceCarInfo.GetCoursePositionRate();
			float length = raceCarInfo.GetCourceLength();
			goalremainingDist = rate * length;
		}
		 return goalremainingDist;
	}

	
	

	/// <summary>
	/// A rating is shown only when the result changes from None to a value, so each drift's result
	/// appears once; `prev` keeps it latched until the caller resets it.
	/// </summary>
	void UpdateDriftTiming(ref RaceCarInformation.DriftTiming prev, RaceCarInformation.DriftTiming current, float dist)
	{
		if(prev == RaceCarInformation.DriftTiming.None
			&& current != RaceCarInformation.DriftTiming.None)
		{
			UpdateDriftTimingPub(current, dist);

			prev = current;
		}		
	}
	
	/// <summary>
	/// Turns a car drift timing into the matching UI rating and shows it with the distance. A value
	/// of None does nothing, and a value outside the listed cases is shown as `EvalDrift.None`.
	/// </summary>
	public static void UpdateDriftTimingPub(RaceCarInformation.DriftTiming current, float dist)
	{
		if(current != RaceCarInformation.DriftTiming.None)
		{
			RaceUIScript.EvalDrift drift = RaceUIScript.EvalDrift.None;
			
			switch(current)
			{
			case RaceCarInformation.DriftTiming.Early:		drift = RaceUIScript.EvalDrift.Early; break;
			case RaceCarInformation.DriftTiming.Good:		drift = RaceUIScript.EvalDrift.Good; break;
			case RaceCarInformation.DriftTiming.Excellent:	drift = RaceUIScript.EvalDrift.Excellent; break;		
			case RaceCarInformation.DriftTiming.Ultimate:	drift = RaceUIScript.EvalDrift.Ultimate; break;	
			case RaceCarInformation.DriftTiming.Late:		drift = RaceUIScript.EvalDrift.Late; break;

			}
			
			db.RaceUI.SetDriftDiff(dist, drift);
		}		
	}
	
}
