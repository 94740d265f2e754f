/*
 * Moves a car along a path by tracking its position as a rate along the path plus a sideways
 * out-rate, rather than by free physics. PreUpdate resolves the path by name when needed and
 * stores this frame's curvature and side forces in protected fields. CommonUpdate reads those
 * fields, integrates drift angle and sideways speed, places and rotates the car's GameObject,
 * steers the wheels and reports the new state to raceCarInfo, so PreUpdate must run first each
 * frame. The static pivot and steer arrays are shared by every instance: slot 0 is the player,
 * slot 1 all other cars.
 */
using UnityEngine;

public abstract class CarMoveComponentScript {

public const float centeringForceCoeff = 10000f;
private const float SlowLimit = 0.3f;
private const float SmoothLimit = 2f;

public RaceCarInformation raceCarInfo;
public CarScript carScript;
public string pathName;
public PathScript path;

protected bool isCurveMode;
protected float invR;
protected float centrifugalForce;
protected float sideSlipForce;
protected float antiSlipForceMax;
protected float antiSlipForce;
protected float centeringForce;
protected float driftAngleForce;
protected bool isOnDriftButton;
protected bool isOnDriftButtonOld;

private readonly float minAntiSideSlipForce;
private readonly float maxAntiSideSlipForce;
private CarWheels carwheels;

public abstract void Update();
public abstract void PostUpdate();

public float driftOnAngleSpeedCoeff = 15f;
public float driftOffAngleSpeedCoeff = 8f;
public float driftAngleSpeedDampingCoeff = 4f;
public float sideSlipDecreaseCoeff = 4f;

/// <summary>
/// Both bounds are m·v²/r for mass 1000 on radius 30: about 904 at speed 5.21 and about 160751 at
/// speed 69.44.
/// </summary>
public CarMoveComponentScript()
{
	float mass = 1000f;
	float radius = 30f;
	float minSpeed = 5.2083335f;
	float maxSpeed = 69.44444f;
	minAntiSideSlipForce = mass * Mathf.Pow(minSpeed, 2f) / radius;
	maxAntiSideSlipForce = mass * Mathf.Pow(maxSpeed, 2f) / radius;
}

protected static Vector3[][] pivotPosiss = new Vector3[2][];
protected static float[] steerAngles = new float[2];

public ICarMoveAI carMoveAi { get; set; }

public virtual void OnEnable() {}
public virtual void OnDisable() {}
public virtual void OnGUI() {}
public virtual void OnDriftButton() {}
public virtual void OffDriftButton() {}
public virtual void OnNitroButton() {}
public virtual void OnAccelButton() {}
public virtual void OffAccelButton() {}

/// <summary>
/// If no path can be resolved, it returns before the force fields are reset, so they keep their
/// earlier values.
/// </summary>
public void PreUpdate()
{
	if (path == null)
	{
		if (pathName == null)
		{
			return;
		}
		path = PathScript.GetPath(pathName);
		if (path == null)
		{
			return;
		}
	}

	invR = 0f;
	centrifugalForce = 0f;
	sideSlipForce = 0f;
	antiSlipForce = 0f;
	centeringForce = 0f;
	driftAngleForce = 0f;

	float outRate = raceCarInfo.nowOutRate;

	invR = calcInverseR();
	centrifugalForce = carScript.mass * Mathf.Pow(carScript.speed, 2f) * invR;

	sideSlipForce = -centrifugalForce;
	// A cornering ability of 1 halves the side slip, and 0 leaves it at full strength.
	sideSlipForce *= 1f - carScript.corneringAbility * 0.5f;

	antiSlipForceMax = calcMaxAntiSideSlipForce(carScript.corneringAbility);
	// This starts at the full maximum against the slip; CommonUpdate clamps it to the slip's size,
	// so it can cancel the slip but never reverse it.
	antiSlipForce = -antiSlipForceMax * Mathf.Sign(sideSlipForce);

	// For example, an out-rate of 0.3 gives -6000; the clamp caps the force at ±10000.
	float centeringRate = Mathf.Clamp(outRate, -0.5f, 0.5f);
	float centeringCoeff = 20000f;
	centeringForce = -centeringRate * centeringCoeff;
}

public void CommonUpdate()
{
	if (path == null)
	{
		return;
	}

	float dt = Time.deltaTime;
	if (dt == 0f)
	{
		return;
	}

	// Acceleration is cut once the nose reaches the end of the path.
	if (raceCarInfo.nowNosePosRate >= 0.9999999f)
	{
		carScript.accel = 0f;
	}

	if (Mathf.Abs(raceCarInfo.nowOutRate) > 0.98f)
	{
		CarSuspension suspension = carScript.gameObject.GetComponent<CarSuspension>();
		if (suspension != null)
		{
			suspension.SendMessage("EnableBodyShake");
		}
	}

	// With the button released, a spring pulls the drift angle back to 0. Otherwise the force left
	// since PreUpdate is used.
	if (!isOnDriftButton)
	{
		driftAngleForce = (0f - carScript.driftAngle) * driftOffAngleSpeedCoeff;
	}
	float dampingForce = -(carScript.driftAngleSpeed * driftAngleSpeedDampingCoeff);
	// Speed is updated first, and the new speed then moves the angle.
	carScript.driftAngleSpeed += (driftAngleForce + dampingForce) * dt;
	carScript.driftAngle = carScript.driftAngle + carScript.driftAngleSpeed * dt;

	float nextRate = path.IteratePathPosisionRatio(raceCarInfo.nowRate, raceCarInfo.nowOutRate, carScript.speed * dt);

	// This keeps anti-slip from exceeding the slip it opposes.
	antiSlipForce = Mathf.Clamp(antiSlipForce, -Mathf.Abs(sideSlipForce), Mathf.Abs(sideSlipForce));
	float sideForce = sideSlipForce + antiSlipForce + centeringForce;
	float sideAccel = sideForce / carScript.mass;
	float sideDecrease = carScript.sideOffsetSpeed * sideSlipDecreaseCoeff;
	carScript.sideOffsetSpeed += (sideAccel - sideDecrease) * dt;

	// The sideways position is kept within the path's edges at -1 and 1.
	float nextOutRate = raceCarInfo.nowOutRate + carScript.sideOffsetSpeed * dt * carScript.sideOffsetSpeedCoeff;
	nextOutRate = Mathf.Clamp(nextOutRate, -1f, 1f);

	Vector3 axis;
	float angle;
	GetAxisAndAngleOfPath(nextRate, out axis, out angle);
	// A centering force of ±10000 adds ±1 degree of yaw.
	angle += centeringForce * 0.0001f;

	if (carScript.driftPivot != null)
	{
		carScript.driftPivot.transform.localRotation = Quaternion.AngleAxis(carScript.driftAngle, Vector3.up);
	}
	else
	{
		angle += carScript.driftAngle;
	}

	// Wraps into [-180, 180] and closes half the gap per frame. For example, rotation 350 and
	// target 10 give a difference of -340, wrapped to 20, so rotation becomes 360.
	float angleDiff = angle - carScript.rotationAngle;
	if (angleDiff > 180f)
	{
		angleDiff -= 360f;
	}
	if (angleDiff < -180f)
	{
		angleDiff += 360f;
	}
	carScript.rotationAngle = carScript.rotationAngle + angleDiff * 0.5f;

	Vector3 position = path.GetPoint(nextRate, nextOutRate);
	position.y = 0f;
	carScript.gameObject.transform.position = position;
	carScript.gameObject.transform.rotation = Quaternion.AngleAxis(carScript.rotationAngle, Vector3.up);

	if (carScript.driftPivot != null)
	{
		Transform pivot = carScript.driftPivot.transform;
		Vector3 pivotPos = pivot.position;
		pivotPos.y = 0f;

		int index = carScript.isPlayer ? 0 : 1;
		// The first call seeds both entries with the current position, so the first move is zero.
		if (pivotPosiss[index] == null)
		{
			pivotPosiss[index] = new Vector3[] { pivotPos, pivotPos };
			steerAngles[index] = 0f;
		}
		Vector3[] posiss = pivotPosiss[index];
		float steerAngle = steerAngles[index];

		posiss[0] = posiss[1];
		posiss[1] = pivotPos;
		Vector3 move = posiss[1] - posiss[0];
		float pivotSpeed = move.magnitude / dt;

		float targetSteer;
		// Below 0.3 units per second the move direction is unreliable, so the wheels are centred.
		if (pivotSpeed < SlowLimit)
		{
			targetSteer = 0f;
		}
		else
		{
			Vector3 forward = pivot.forward;
			// Both angles are yaw in degrees on the XZ plane, so their difference is the steer
			// relative to where the pivot faces.
			float forwardAngle = -Mathf.Atan2(-forward.x, forward.z) * Mathf.Rad2Deg;
			float moveAngle = -Mathf.Atan2(-move.x, move.z) * Mathf.Rad2Deg;
			targetSteer = moveAngle - forwardAngle;
		}

		// This picks the shortest turn. For example, target 170 and current -170 give 340, shifted
		// to -20.
		float steerDiff = Mathf.Repeat(targetSteer - steerAngle, 360f);
		if (steerDiff >= 180f)
		{
			steerDiff -= 360f;
		}
		targetSteer = steerAngle + steerDiff;

		if (carwheels == null)
		{
			carwheels = carScript.gameObject.GetComponent<CarWheels>();
		}
		// The rate is dt·10, clamped to 1, so at dt of 0.1 or more the wheels snap straight to the
		// target.
		steerAngle += (targetSteer - steerAngle) * Mathf.Clamp01(dt * 10f);
		carwheels.SetSteerAngle(steerAngle, true);
		steerAngles[index] = steerAngle;
	}

	raceCarInfo.UpdateInformation(path, RaceDatabase.instance.raceTime, nextRate, carScript.CalcNoseOffset(nextRate, nextOutRate, carScript.driftAngle), nextOutRate, carScript.driftAngle, isCurveMode, carScript.speed);
}

/// <summary>
/// Returns 0 up to -2 and 2·((x+2)/4)² on (-2, 2], which is 0.5 at 0 and 2 at 2. Values above 2
/// pass through unchanged, so the result is continuous.
/// </summary>
private float smooth(float toMoveX)
{
	if (toMoveX <= -SmoothLimit) 
	{
		 toMoveX = 0;
	} 
	else if (toMoveX <= SmoothLimit) 
	{
		float rate = (toMoveX + 2)/4f;
		toMoveX = rate * rate * 2f;
	}
	return toMoveX;
}

/// <summary>
/// Gives 0 at x=0, 0.5 at 0.5 and 1 at 1: an S-curve on [0, 1].
/// </summary>
private float qubic(float x) {
	float x2 = 2 * x;
	float y2 = x2 * x2;
	float y3 = y2 * x2;
	return -y3/4 + 0.75F * y2;
}

/// <summary>
/// Curvature toward the given side, scaled so 0.02 gives full weight. For example, invR 0.01 on the
/// right gives weight 0.5 and returns 1.25.
/// </summary>
private float invR2weight(bool isLeft)
{
	float plusminus = isLeft?(-1):1;
	float invR1 = (plusminus * invR) / 0.02f;
	
	float weight;
	if (invR1 <= 0)
	{
		weight = 0.0f;
	}
	else if ( invR1 >= 1f )
	{
		weight = 1f;
	}
	else
	{
		weight = qubic(invR1);
	}
	
	float toMoveX = plusminus * Mathf.Lerp(1.5f,1f,weight);
	return toMoveX;
}

private float approx(float fi)
{
	return (float)System.Math.Round(fi,4);
}

protected void GetAxisAndAngleOfPath(float rate, out Vector3 axis, out float angle){
	
		// A slope shorter than 0.001 falls back to zero yaw about the up axis.
		Vector3 vec = path.GetSlope(rate);
		if ( vec.magnitude < 0.001f ) {
				axis = Vector3.up;
				angle = 0;
				return;
		}

		Quaternion.LookRotation(vec).ToAngleAxis(out angle, out axis);
		// Flipping both axis and angle keeps the same rotation but about an upward axis, so angles
		// from different calls can be compared as yaw.
		if ( axis.y < 0 ) {
			axis.Scale((new Vector3(-1.0f, -1.0f, -1.0f)));
			angle = 360.0f - angle;
		}
}

protected float calcInverseR() {

	float invR;

	float pathDiff = 5f;
	// Samples headings 2.5 units behind and ahead of the car, clamped at the path ends.
	float tgtRate0 = Mathf.Clamp01( raceCarInfo.nowRate - pathDiff * 0.5f / path.GetLength() );
	float tgtRate1 = Mathf.Clamp01( raceCarInfo.nowRate + pathDiff * 0.5f / path.GetLength() );
	
	Vector3 axis0, axis1;
        float angle0, angle1;
	
	GetAxisAndAngleOfPath(tgtRate0,out axis0, out angle0);
	GetAxisAndAngleOfPath(tgtRate1,out axis1, out angle1);
	
	float angleDiff = angle1 - angle0;
	if ( 180f < angleDiff ) { 
		angleDiff -= 360f; } 
	else if ( angleDiff < -180f ) { 
		angleDiff += 360f; }
	
	float atanMaxAngle = 30.0f;
	float atanAngleCoeff = 0.2f;
	
	// Atan keeps the result in (-1, 1), and dividing by 30 keeps its size below 1/30. For example,
	// a 5 degree turn gives atan(1)/(π/2) = 0.5, then about 0.0167.
	invR = Mathf.Atan(angleDiff * atanAngleCoeff) / (Mathf.PI / 2);
		
	invR *= 1.0f / atanMaxAngle;

	return invR;
}

protected float calcMaxAntiSideSlipForce(float corneringAbility)
{
	// Linear in ability: about 904 at 0 and about 161655 at 1.
	return minAntiSideSlipForce + maxAntiSideSlipForce * corneringAbility;
}

}
