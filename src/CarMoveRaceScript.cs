/*
 * Runs one car's race loop each frame. Before the start it only revs in neutral. The first frame
 * after the start calls Launch. From then on, UpdateEvents handles the path's sorted event points
 * as the nose passes them and swaps between the single straight script and the single curve
 * script. Button states from the HUD or the AI become edge events for the current script, whose
 * update steps then run in a fixed order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a race car along its path. Before the start signal the engine is in neutral and revs
/// with the accel button (rocket start); at the signal the launch is judged. Then the path's curve
/// events switch between the straight and the curve move script; the buttons come from the race
/// HUD for the player and from the AI (or the ghost) otherwise. After the goal the car coasts.
/// </summary>
public class CarMoveRaceScript : MonoBehaviour
{
	/// <summary>
	/// Brake applied every frame after the goal, together with zero throttle.
	/// </summary>
	const float GOAL_BRAKE = 0.05f;
	/// ロケットスタートの範囲の下限より下で判定する回転数(これ未満は普通の発進)
	const float ROCKET_START_THRESHOLD = 100f;

	public string pathName;

	public bool aiEnabled { get; private set; }
	public CarMoveComponentScript currentMoveScript { get; private set; }

	CarScript carScript;
	RaceCarInformation raceCarInfo;
	ICarMoveAI ai;
	CarMoveStraightScript straightScript = new CarMoveStraightScript();
	CarMoveCurveScript curveScript = new CarMoveCurveScript();
	bool launched;
	bool goal;
	int nextEventIndex;
	bool prevDrift;
	bool prevNitro;
	bool prevAccel;
	float wheelSpinTime;

	void Awake()
	{
		carScript = GetComponent<CarScript>();
		raceCarInfo = GetComponent<RaceCarInformation>();
	}

	public void EnableAI()
	{
		SetAI(new CarMoveAI());
	}

	public void EnableGhostAiFromBase64(string base64)
	{
		CarGhostData ghost = new CarGhostData();
		// A record that fails to import leaves the car without any AI.
		if (ghost.ImportBase64(base64))
		{
			SetAI(new CarMoveGhostAI(ghost));
		}
	}

	void SetAI(ICarMoveAI newAi)
	{
		ai = newAi;
		aiEnabled = true;
		ai.Setup(carScript);
		// Ready makes CarMoveAI hold accel toward its target rpm and stops the ghost from pressing
		// nitro before the start.
		ai.ChangeState(RaceAiState.Ready);
	}

	void Update()
	{
		if (raceCarInfo.path == null)
		{
			return;
		}
		if (!RaceDatabase.instance.raceStarted)
		{
			// 空ぶかし
			carScript.RequestNeutral();
			carScript.accel = IsOn(RaceUIScript.Button.Accel, ai != null && ai.isOnAccelButton) ? 1f : 0f;
			return;
		}
		if (!launched)
		{
			Launch();
		}
		UpdateEvents();
		UpdateWheelSpin();

		bool drift = IsOn(RaceUIScript.Button.Drift, ai != null && ai.isOnDriftButton);
		// Drift and accel send a call on each change of state; nitro is sent only on the press, so
		// holding it fires once.
		if (drift != prevDrift)
		{
			if (drift)
			{
				currentMoveScript.OnDriftButton();
			}
			else
			{
				currentMoveScript.OffDriftButton();
			}
			prevDrift = drift;
		}
		bool nitro = IsOn(RaceUIScript.Button.Nitro, ai != null && ai.isOnNitroButton);
		if (nitro && !prevNitro)
		{
			currentMoveScript.OnNitroButton();
		}
		prevNitro = nitro;
		bool accel = IsOn(RaceUIScript.Button.Accel, ai != null && ai.isOnAccelButton);
		if (accel != prevAccel)
		{
			if (accel)
			{
				currentMoveScript.OnAccelButton();
			}
			else
			{
				currentMoveScript.OffAccelButton();
			}
			prevAccel = accel;
		}

		currentMoveScript.PreUpdate();
		currentMoveScript.Update();
		// Applied after the script's Update and before CommonUpdate, so the coasting values
		// replace the script's throttle and brake.
		if (goal)
		{
			carScript.accel = 0f;
			carScript.brake = GOAL_BRAKE;
		}
		currentMoveScript.CommonUpdate();
		currentMoveScript.PostUpdate();
	}

	// プレイヤーはボタン、AIはAIの判断
	bool IsOn(RaceUIScript.Button button, bool aiOn)
	{
		if (ai != null)
		{
			return aiOn;
		}
		// With an AI the HUD is ignored; without one, only a car tagged Player reads it, and other
		// cars press nothing.
		return tag == "Player" && RaceDatabase.instance.RaceUI.isOnButton(button);
	}

	void Launch()
	{
		launched = true;
		float rpm = carScript.engine.EngineRpm;
		raceCarInfo.startRpm = rpm;
		// Example: with a rocket range of 5000 to 6000 rpm, 4950 is a successful rocket start.
		// 6200 fails and spins the wheels for rocketStartNitroTime. 4800 is a normal launch with
		// no request.
		if (rpm >= carScript.rocketStartMinRpm - ROCKET_START_THRESHOLD)
		{
			bool success = rpm <= carScript.rocketStartMaxRpm;
			carScript.RequestRocketStart(success);
			if (!success)
			{
				// 回しすぎてホイールスピン
				wheelSpinTime = carScript.rocketStartNitroTime;
			}
		}
		nextEventIndex = 0;
		List<PathDataScript.EventsPoint> events = raceCarInfo.path.pathSource.sortedEventsPointList;
		// Skips the events already behind the nose at launch so they do not fire on the first
		// frame.
		while (nextEventIndex < events.Count && events[nextEventIndex].rate <= raceCarInfo.nowNosePosRate)
		{
			++nextEventIndex;
		}
		ChangeMoveScript(straightScript, RaceAiState.Straight);
	}

	void UpdateWheelSpin()
	{
		if (wheelSpinTime > 0f)
		{
			wheelSpinTime -= Time.deltaTime;
			// Clears slipRatio on the frame the time runs out; after that, this method leaves it
			// alone.
			carScript.slipRatio = (wheelSpinTime > 0f) ? carScript.startWheelSpinRate : 0f;
		}
	}

	// 先端が通過したパスイベント
	void UpdateEvents()
	{
		List<PathDataScript.EventsPoint> events = raceCarInfo.path.pathSource.sortedEventsPointList;
		// Several points may pass in one frame; each is handled once because nextEventIndex only
		// grows.
		while (nextEventIndex < events.Count && events[nextEventIndex].rate <= raceCarInfo.nowNosePosRate)
		{
			PathDataScript.EventsPoint point = events[nextEventIndex++];
			foreach (PathDataScript.Event evt in point.events)
			{
				switch (evt.id)
				{
				case PathDataScript.EventID.StartLeftCurve:
				case PathDataScript.EventID.StartRightCurve:
					curveScript.curveDirection = (evt.id == PathDataScript.EventID.StartLeftCurve) ? -1f : 1f;
					curveScript.curveStartRate = point.rate;
					// nextEventIndex already points past this point, so the end is the next
					// EndCurveMode point. If there is none, the curve runs to the path's end (rate
					// 1).
					curveScript.curveEndRate = FindCurveEnd(events, nextEventIndex);
					ChangeMoveScript(curveScript, RaceAiState.Curve);
					break;
				case PathDataScript.EventID.EndCurveMode:
					ChangeMoveScript(straightScript, RaceAiState.Straight);
					break;
				}
			}
		}
		if (!goal && raceCarInfo.isGoal)
		{
			goal = true;
			if (ai != null)
			{
				ai.ChangeState(RaceAiState.Goal);
			}
		}
	}

	static float FindCurveEnd(List<PathDataScript.EventsPoint> events, int index)
	{
		for (int i = index; i < events.Count; ++i)
		{
			if (events[i].FindEvent(PathDataScript.EventID.EndCurveMode) != null)
			{
				return events[i].rate;
			}
		}
		return 1f;
	}

	void ChangeMoveScript(CarMoveComponentScript next, RaceAiState aiState)
	{
		if (currentMoveScript != null)
		{
			// Disabled first, so a curve that is still drifting judges its release before the next
			// script takes over.
			currentMoveScript.OnDisable();
		}
		// Cleared so a drift button still held on entering the next script is sent again as a new
		// press.
		prevDrift = false;
		next.raceCarInfo = raceCarInfo;
		next.carScript = carScript;
		next.pathName = pathName;
		next.path = raceCarInfo.path;
		next.carMoveAi = ai;
		currentMoveScript = next;
		next.OnEnable();
		if (ai != null)
		{
			// The script is handed to the AI before the state changes, because the ghost's
			// ChangeState and the drift getter read it.
			ai.SetCurrentMoveScript(next);
			ai.ChangeState(aiState);
		}
	}
}
