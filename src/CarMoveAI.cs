/*
 * Turns the car's aiLevel into randomized aims and reports them as button presses. Setup rolls the
 * launch once; ChangeState, called by the race script on every script swap, draws fresh drift
 * offsets for each curve or a nitro decision for each straight. The race script reads the button
 * getters every frame, and some of those getters also change state.
 */
using UnityEngine;

/// <summary>
/// The AI driver. Its aim depends on the car's aiLevel (100: on the just points): before the
/// start it revs for a rocket start, in each curve it drifts from the OnJust point to the OffJust
/// point give or take its error, and on each straight it uses nitro with the car's aiNitroOdds.
/// </summary>
public class CarMoveAI : ICarMoveAI
{
	/// aiLevel 0 での最大の誤差[m]
	const float MAX_ERROR = 10f;

	protected CarScript carScript;
	protected RaceCarInformation raceCarInfo;
	protected CarMoveComponentScript currentMoveScript;
	protected RaceAiState state = RaceAiState.None;
	protected float targetRpm;
	protected bool pendingNitro;
	/// <summary>
	/// Latched drift state: set when the nose passes the DriftOn aim, cleared at the DriftOff aim
	/// or on leaving the curve, so the button stays held between the two.
	/// </summary>
	bool drifting;

	public RaceAiRocketStartState rocketStartState { get; protected set; }
	public float scheduledDriftOnDist { get; protected set; }
	public float scheduledDriftOffDist { get; protected set; }
	public bool forceUltimateDriftOn { get; protected set; }
	public bool forceUltimateDriftOff { get; protected set; }

	public virtual bool isUltimateLottery
	{
		get { return true; }
	}

	public bool isOnAccelButton
	{
		get
		{
			if (state != RaceAiState.Ready)
			{
				return false;
			}
			return carScript.engine.EngineRpm < targetRpm;
		}
	}

	public virtual bool isOnNitroButton
	{
		get
		{
			// Consumed on read: the race script reads this every frame, so the nitro decided for a
			// straight is pressed for one frame only.
			bool on = pendingNitro;
			pendingNitro = false;
			return on;
		}
	}

	public bool isOnDriftButton
	{
		get
		{
			CarMoveCurveScript curve = currentMoveScript as CarMoveCurveScript;
			if (curve == null || state != RaceAiState.Curve)
			{
				drifting = false;
				return false;
			}
			float length = curve.path.GetLength();
			float nose = raceCarInfo.nowNosePosRate * length;
			RaceCarInformation.JustPosData on = curve.FindJust(RaceCarInformation.JustPosData.TriggerType.DriftOn);
			RaceCarInformation.JustPosData off = curve.FindJust(RaceCarInformation.JustPosData.TriggerType.DriftOff);
			if (!drifting)
			{
				// Offsets are meters along the curve, and a negative one drifts before the point.
				// A point whose dirtyFlag is set has already been judged, so it cannot start a
				// drift again.
				drifting = on != null && !on.dirtyFlag && IsScheduled(on) && nose >= on.rate * length + scheduledDriftOnDist;
			}
			else if (off != null && !off.dirtyFlag && nose >= off.rate * length + scheduledDriftOffDist)
			{
				drifting = false;
			}
			return drifting;
		}
	}

	public virtual void Setup(CarScript _carScript)
	{
		carScript = _carScript;
		raceCarInfo = carScript.GetComponent<RaceCarInformation>();
		// Example: aiLevel 60 gives skill 0.6. A roll below 0.6 (60%) aims mid rocket range. A
		// roll from 0.6 to 0.8 (20%) holds accel without limit and spins the wheels. The rest
		// (20%) never presses accel.
		float skill = Mathf.Clamp01(carScript.aiLevel / 100f);
		float roll = Random.value;
		if (roll < skill)
		{
			rocketStartState = RaceAiRocketStartState.Success;
			targetRpm = (carScript.rocketStartMinRpm + carScript.rocketStartMaxRpm) * 0.5f;
		}
		else if (roll < skill + (1f - skill) * 0.5f)
		{
			rocketStartState = RaceAiRocketStartState.WheelSpin;
			targetRpm = float.MaxValue;
		}
		else
		{
			rocketStartState = RaceAiRocketStartState.Normal;
			targetRpm = 0f;
		}
	}

	public virtual void ChangeState(RaceAiState newState)
	{
		state = newState;
		if (newState == RaceAiState.Curve)
		{
			// Example: aiLevel 60 gives an error of 4 m, so each aim lands uniformly within 4 m of
			// its just point; aiLevel 100 hits the point exactly.
			float error = (1f - Mathf.Clamp01(carScript.aiLevel / 100f)) * MAX_ERROR;
			scheduledDriftOnDist = Random.Range(-error, error);
			scheduledDriftOffDist = Random.Range(-error, error);
		}
		else if (newState == RaceAiState.Straight)
		{
			// aiNitroOdds is read as a percentage: 30 gives a 30% chance of one nitro press on
			// this straight.
			pendingNitro = Random.value * 100f < carScript.aiNitroOdds;
		}
	}

	public void SetCurrentMoveScript(CarMoveComponentScript scr)
	{
		currentMoveScript = scr;
	}

	/// このジャストポイントでドリフトするか
	protected virtual bool IsScheduled(RaceCarInformation.JustPosData just)
	{
		return true;
	}
}
