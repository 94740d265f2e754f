using System;

/// <summary>
/// Race tuning values that the server sends with each car for a race. A *LevelMax of 0 means
/// full level.
/// </summary>
[Serializable]
public class RaceParameter
{
	public int corneringLevelMax;
	public int dashLevelMax;
	public int nitroLevelMax;
	public int nitroOdds;

	public float driftMiniNitroAddSpeed;
	public float driftMiniNitroTime;
	public float driftRatingAtExcellent;
	public float driftRatingAtGood;
	public float driftRatingAtJust;
	public float driftUltimateAddSpeed;
	public float nitroAccelerationMs;
	public float nitroOverSpeed;
	public float nitroTime;
	public float rocketStartNitroSpeedMax;
	public float rocketStartNitroSpeedMin;
	public float rocketStartNitroTime;
	public float startWheelSpinRate;
	public float sideOffsetSpeedCoeff;
	public float courseOutBrake;
	public float driftBrake;
	public float rocketStartFailedNitroRate;
}
