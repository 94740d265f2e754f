/*
 * Replays a recorded race through the CarMoveAI hooks. Setup aims the launch at the recorded rpm.
 * ChangeState loads, for each curve, the recorded distance and timing of its two just points.
 * Nitro is pressed as each recorded path rate is reached. Recorded corners are matched to just
 * points by list position.
 */
using UnityEngine;

/// <summary>
/// Replays a recorded race (CarGhostData): the launch rpm, the drift distances of each just point
/// (a recorded Ultimate is forced, no lottery) and nitro at the recorded path rates.
/// </summary>
public class CarMoveGhostAI : CarMoveAI
{
	readonly CarGhostData ghost;
	int nitroIndex;

	public CarMoveGhostAI(CarGhostData ghost)
	{
		this.ghost = ghost;
	}

	public override bool isUltimateLottery
	{
		get { return false; }
	}

	public override void Setup(CarScript _carScript)
	{
		carScript = _carScript;
		raceCarInfo = carScript.GetComponent<RaceCarInformation>();
		// Accel is held until the engine reaches this rpm, so the launch repeats the recorded one;
		// the state below only classifies it against the rocket range.
		targetRpm = ghost.internalData.startRpm;
		if (targetRpm > carScript.rocketStartMaxRpm)
		{
			rocketStartState = RaceAiRocketStartState.WheelSpin;
		}
		else if (targetRpm >= carScript.rocketStartMinRpm)
		{
			rocketStartState = RaceAiRocketStartState.Success;
		}
		else
		{
			rocketStartState = RaceAiRocketStartState.Normal;
		}
	}

	public override void ChangeState(RaceAiState newState)
	{
		state = newState;
		CarMoveCurveScript curve = currentMoveScript as CarMoveCurveScript;
		if (newState == RaceAiState.Curve && curve != null)
		{
			CarGhostData.Corner on = GetCorner(curve.FindJust(RaceCarInformation.JustPosData.TriggerType.DriftOn));
			CarGhostData.Corner off = GetCorner(curve.FindJust(RaceCarInformation.JustPosData.TriggerType.DriftOff));
			// The recorded distance is nose minus point, the same offset the base class adds to
			// the point, so the replay drifts where the recording did. Without a record, the aim
			// is the point itself.
			scheduledDriftOnDist = (on != null) ? on.dist : 0f;
			scheduledDriftOffDist = (off != null) ? off.dist : 0f;
			forceUltimateDriftOn = on != null && on.driftTiming == RaceCarInformation.DriftTiming.Ultimate;
			forceUltimateDriftOff = off != null && off.driftTiming == RaceCarInformation.DriftTiming.Ultimate;
		}
	}

	public override bool isOnNitroButton
	{
		get
		{
			// Presses at most once per frame and steps through the rates in order; it never
			// presses during the pre-start Ready state.
			if (state == RaceAiState.Ready || nitroIndex >= ghost.internalData.nitroRatings.Length
				|| raceCarInfo.nowNosePosRate < ghost.internalData.nitroRatings[nitroIndex])
			{
				return false;
			}
			++nitroIndex;
			return true;
		}
	}

	protected override bool IsScheduled(RaceCarInformation.JustPosData just)
	{
		CarGhostData.Corner corner = GetCorner(just);
		// Points that the recording never judged, or has no entry for, do not start a drift.
		return corner != null && corner.driftTiming != RaceCarInformation.DriftTiming.None;
	}

	// ジャストポイントと同じ順番の記録
	CarGhostData.Corner GetCorner(RaceCarInformation.JustPosData just)
	{
		// Uses the index in JustPosDataList, the order CarGhostData recorded the corners in; an
		// index out of range gives null.
		int index = (just != null) ? raceCarInfo.JustPosDataList.IndexOf(just) : -1;
		return (index >= 0 && index < ghost.internalData.corners.Length) ? ghost.internalData.corners[index] : null;
	}
}
