/*
 * Rates the drift presses of one curve and applies the curve's handling each frame. The race
 * script reuses one instance for every curve and sets the direction and rate range before
 * OnEnable. FindJust picks the curve's just points from that range. Judge rates each point once
 * and stores the result on the point and in the result fields. Update steers or brakes from the
 * point's event values.
 */
using UnityEngine;

/// <summary>
/// Driving through a curve. Drift is pressed near the curve's OnJust point and released near its
/// OffJust point; each is rated by its distance to the point (within excellentLength Excellent,
/// with the ultimate lottery; within goodLength Good; else Early or Late) and a good one gives a
/// drift boost. Drifting turns the car into the curve and brakes a little; without it the car
/// understeers out of the curve.
/// </summary>
public class CarMoveCurveScript : CarMoveComponentScript
{
	public RaceCarInformation.DriftTiming driftOnTimingResult;
	public RaceCarInformation.DriftTiming driftOffTimingResult;
	public float driftOnDistanceResult;
	public float driftOffDistanceResult;

	/// 左カーブ -1、右カーブ 1
	public float curveDirection;
	public float curveStartRate;
	public float curveEndRate;

	public override void OnEnable()
	{
		isCurveMode = true;
		isOnDriftButton = false;
		// Reset on entry because the same instance serves every curve, so results from the
		// previous curve do not linger.
		driftOnTimingResult = driftOffTimingResult = RaceCarInformation.DriftTiming.None;
		driftOnDistanceResult = driftOffDistanceResult = 0f;
	}

	public override void OnDisable()
	{
		// ドリフトしたままカーブを抜けたら離したことにする
		if (isOnDriftButton)
		{
			// Judging here gives the DriftOff point a result at the curve's end position, so it is
			// not left unjudged.
			OffDriftButton();
		}
		isCurveMode = false;
	}

	/// このカーブのジャストポイント
	public RaceCarInformation.JustPosData FindJust(RaceCarInformation.JustPosData.TriggerType type)
	{
		foreach (RaceCarInformation.JustPosData data in raceCarInfo.JustPosDataList)
		{
			// Returns the first match in list order, with both ends of the curve's rate range
			// inclusive.
			if (data.triggerType == type && data.rate >= curveStartRate && data.rate <= curveEndRate)
			{
				return data;
			}
		}
		return null;
	}

	public override void OnDriftButton()
	{
		isOnDriftButton = true;
		bool force = carMoveAi != null && carMoveAi.forceUltimateDriftOn;
		Judge(RaceCarInformation.JustPosData.TriggerType.DriftOn, force, out driftOnTimingResult, out driftOnDistanceResult);
	}

	public override void OffDriftButton()
	{
		isOnDriftButton = false;
		bool force = carMoveAi != null && carMoveAi.forceUltimateDriftOff;
		Judge(RaceCarInformation.JustPosData.TriggerType.DriftOff, force, out driftOffTimingResult, out driftOffDistanceResult);
	}

	void Judge(RaceCarInformation.JustPosData.TriggerType type, bool forceUltimate, out RaceCarInformation.DriftTiming timing, out float dist)
	{
		timing = RaceCarInformation.DriftTiming.None;
		dist = 0f;
		RaceCarInformation.JustPosData just = FindJust(type);
		// dirtyFlag is set at the end of this method, so a second press in the same curve rates
		// nothing and requests no boost.
		if (just == null || just.dirtyFlag)
		{
			return;
		}
		PathDataScript.Event evt = just.justEvent;
		// Signed meters, negative while the nose is still before the point. Example: on a 500 m
		// path, nose at 0.30 and point at 0.32 give -10 m, which is Early with excellentLength 2
		// and goodLength 6.
		dist = (raceCarInfo.nowNosePosRate - just.rate) * path.GetLength();
		float absDist = Mathf.Abs(dist);
		float rating = 0f;
		if (forceUltimate)
		{
			timing = RaceCarInformation.DriftTiming.Ultimate;
		}
		else if (absDist <= evt.excellentLength)
		{
			timing = RaceCarInformation.DriftTiming.Excellent;
			// Example: with excellentLength 2, being 1 m off gives the rating halfway between
			// driftRatingAtJust and driftRatingAtExcellent.
			rating = Mathf.Lerp(carScript.driftRatingAtJust, carScript.driftRatingAtExcellent, absDist / evt.excellentLength);
			// Player cars, and AIs that allow it, can turn Excellent into Ultimate;
			// ultimateProbability is read as a percentage.
			bool lottery = carMoveAi == null || carMoveAi.isUltimateLottery;
			if (lottery && Random.value * 100f < raceCarInfo.ultimateProbability)
			{
				timing = RaceCarInformation.DriftTiming.Ultimate;
			}
		}
		else if (absDist <= evt.goodLength)
		{
			timing = RaceCarInformation.DriftTiming.Good;
			// Example: with excellentLength 2 and goodLength 6, being 4 m off gives t = 0.5,
			// halfway from the Excellent rating to the Good one.
			rating = Mathf.Lerp(carScript.driftRatingAtExcellent, carScript.driftRatingAtGood, (absDist - evt.excellentLength) / (evt.goodLength - evt.excellentLength));
		}
		else
		{
			timing = (dist < 0f) ? RaceCarInformation.DriftTiming.Early : RaceCarInformation.DriftTiming.Late;
		}

		if (timing == RaceCarInformation.DriftTiming.Ultimate)
		{
			// Ultimate always rates 1, whether forced or won by lottery, and replaces the
			// Excellent rating.
			rating = 1f;
			carScript.RequestUltimateNitro();
		}
		else if (timing == RaceCarInformation.DriftTiming.Excellent || timing == RaceCarInformation.DriftTiming.Good)
		{
			carScript.RequestMiniNitro(timing == RaceCarInformation.DriftTiming.Excellent, rating);
		}
		just.dirtyFlag = true;
		just.distance = dist;
		just.driftTiming = timing;
		just.playerRating = rating;
	}

	public override void Update()
	{
		carScript.accel = 1f;
		carScript.brake = 0f;
		RaceCarInformation.JustPosData on = FindJust(RaceCarInformation.JustPosData.TriggerType.DriftOn);
		PathDataScript.Event evt = (on != null) ? on.justEvent : new PathDataScript.Event();
		if (isOnDriftButton)
		{
			// Proportional steering: the force shrinks as driftAngle nears the curve's optimum
			// angle on the curve's side.
			driftAngleForce = (curveDirection * evt.driftMaxOptimumAngle - carScript.driftAngle) * driftOnAngleSpeedCoeff;
			carScript.brake = carScript.driftBrake;
		}
		else
		{
			// アンダーステア: グリップが減って外へ流れる
			antiSlipForce *= 1f - evt.underSteerCoeff;
			// Brakes only when nowOutRate's sign is opposite to curveDirection, in proportion to
			// its size; Mathf.Sign gives 1 at zero, but a zero rate adds no brake.
			if (Mathf.Sign(raceCarInfo.nowOutRate) == -curveDirection)
			{
				carScript.brake = evt.outsideBrakeMax * Mathf.Abs(raceCarInfo.nowOutRate);
			}
		}
		// Applied last, so the course-out brake acts as a floor over either branch's brake.
		if (Mathf.Abs(raceCarInfo.nowOutRate) >= 0.98f)
		{
			carScript.brake = Mathf.Max(carScript.brake, carScript.courseOutBrake);
		}
	}

	public override void PostUpdate()
	{
	}

	public override void OnNitroButton()
	{
		carScript.RequestNitro();
	}
}
