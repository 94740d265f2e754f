/// <summary>
/// Driving between the curves: full throttle, the drift angle settles back.
/// </summary>
public class CarMoveStraightScript : CarMoveComponentScript
{
	public override void OnEnable()
	{
		isCurveMode = false;
		isOnDriftButton = false;
	}

	public override void Update()
	{
		carScript.accel = 1f;
		carScript.brake = (UnityEngine.Mathf.Abs(raceCarInfo.nowOutRate) >= 0.98f) ? carScript.courseOutBrake : 0f;
	}

	public override void PostUpdate()
	{
	}

	public override void OnNitroButton()
	{
		carScript.RequestNitro();
	}
}
