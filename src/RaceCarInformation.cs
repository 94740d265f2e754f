/*
 * Records one car's progress along its PathScript. InitInformation collects the rates of the
 * curve-end checkpoints. UpdateInformation, called with the race time and the car's rates, records
 * each checkpoint time and the goal time once the nose rate reaches them, and keeps the top speed
 * and the time to 100 km/h. Start and goal rates come from the path's events, with 0 and 1 when
 * there is no path or no such event. JustPosIndicator_Init builds the just points from the path's
 * OnJust and OffJust events.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-car race record: where the car is on its path (rates 0..1 of the path), the start and goal,
/// the checkpoint times (the ends of the curves), the just points with their drift judgements,
/// the nitro uses and the launch, and the best speed figures for the result.
/// </summary>
public class RaceCarInformation : MonoBehaviour
{
	/// 速度[m/s]×3.6×SPEEDMAG が表示の時速
	public const float SPEEDMAG = 1.0f;

	public enum DriftTiming
	{
		None,
		Early,
		Good,
		Excellent,
		Ultimate,
		Late,
	}

	/// ジャストポイント(ドリフト開始・終了の目安)
	public class JustPosData
	{
		public enum TriggerType
		{
			DriftOn = 0,
			DriftOff = 1,
		}

		public float rate;
		public TriggerType triggerType;
		public PathDataScript.Event justEvent;

		public bool dirtyFlag;				// 判定済み
		public float distance;				// 判定時の先端位置 - ジャストポイント[m]
		public DriftTiming driftTiming = DriftTiming.None;
		public float passedTime;			// 先端が通過したレース時間
		public float playerRating;

		public JustPosData(float rate, TriggerType type)
		{
			this.rate = rate;
			this.triggerType = type;
		}
	}

	public PathScript path;
	public int ultimateProbability;

	public float nowRate;
	public float nowNosePosRate;
	public float nowOutRate;
	public float nowDriftAngle;
	public bool isCurveMode;

	/// <summary>
	/// Zero marks a checkpoint not yet reached, so each entry is written once, on the first update
	/// where the nose rate reaches it.
	/// </summary>
	public float[] CheckPointTimes = new float[0];
	float[] checkPointRates = new float[0];
	public List<float> nitroUseHistory = new List<float>();
	public bool rocketStartResult;
	public float startRpm;
	public List<JustPosData> JustPosDataList = new List<JustPosData>();

	public bool isGoal;
	public float goalTime;
	public float maxSpeed;		// 最高時速[km/h]
	public float timeTo100;		// 時速100km到達時間[s]

	public float startPosRate
	{
		get { return GetEventRate(PathDataScript.EventID.Start, 0f); }
	}

	public float goalPosRate
	{
		get { return GetEventRate(PathDataScript.EventID.Goal, 1f); }
	}

	float GetEventRate(PathDataScript.EventID id, float def)
	{
		if (path != null)
		{
			// Takes the first events point, in list order, that carries the event.
			foreach (PathDataScript.EventsPoint evtPt in path.pathSource.eventsPointList)
			{
				if (evtPt.FindEvent(id) != null)
				{
					return evtPt.rate;
				}
			}
		}
		return def;
	}

	public void JustPosIndicator_Init()
	{
		if (path == null)
		{
			return;
		}
		foreach (PathDataScript.EventsPoint evtPt in path.pathSource.sortedEventsPointList)
		{
			foreach (PathDataScript.Event evt in evtPt.events)
			{
				if (evt.id == PathDataScript.EventID.OnJust || evt.id == PathDataScript.EventID.OffJust)
				{
					// Each OnJust or OffJust event makes its own entry, so a point carrying both
					// gives two entries; the list is appended to, not cleared.
					JustPosData data = new JustPosData(evtPt.rate, (evt.id == PathDataScript.EventID.OnJust) ? JustPosData.TriggerType.DriftOn : JustPosData.TriggerType.DriftOff);
					data.justEvent = evt;
					JustPosDataList.Add(data);
				}
			}
		}
	}

	public void InitInformation(float startRate, float noseRate)
	{
		nowRate = startRate;
		nowNosePosRate = noseRate;

		List<float> rates = new List<float>();
		if (path != null)
		{
			foreach (PathDataScript.EventsPoint evtPt in path.pathSource.sortedEventsPointList)
			{
				if (evtPt.FindEvent(PathDataScript.EventID.EndCurveMode) != null)
				{
					rates.Add(evtPt.rate);
				}
			}
		}
		checkPointRates = rates.ToArray();
		// Sized to the checkpoint rates with every entry zero, which drops any times from an
		// earlier init.
		CheckPointTimes = new float[checkPointRates.Length];
	}

	public void UpdateInformation(PathScript path, float raceTime, float rate, float noseRate, float outRate, float driftAngle, bool isCurveMode, float speed)
	{
		this.path = path;
		nowRate = rate;
		nowNosePosRate = noseRate;
		nowOutRate = outRate;
		nowDriftAngle = driftAngle;
		this.isCurveMode = isCurveMode;

		for (int i = 0; i < checkPointRates.Length; ++i)
		{
			if (CheckPointTimes[i] == 0f && noseRate >= checkPointRates[i])
			{
				CheckPointTimes[i] = raceTime;
			}
		}

		// E.g. 30 m/s is 108 km/h with SPEEDMAG 1, which also sets timeTo100 if it is still 0.
		float kmh = speed * 3.6f * SPEEDMAG;
		maxSpeed = Mathf.Max(maxSpeed, kmh);
		if (timeTo100 == 0f && kmh >= 100f)
		{
			timeTo100 = raceTime;
		}
		if (!isGoal && noseRate >= goalPosRate)
		{
			isGoal = true;
			goalTime = raceTime;
		}
	}

	/// スタート0、ゴール1
	public float GetCoursePositionRate()
	{
		float start = startPosRate;
		// Maps the nose rate linearly from start (0) to goal (1); e.g. start 0.1, goal 0.9 and
		// nose 0.5 give 0.5.
		return Mathf.Clamp01((nowNosePosRate - start) / (goalPosRate - start));
	}

	public float GetCourceLength()
	{
		return (path != null) ? path.GetLengthOfStartToGoal() : 0f;
	}
}
