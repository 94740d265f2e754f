using UnityEngine;

/// <summary>
/// On a car: its wheel objects. The front wheels (Wheel_FL/FR) turn with the steering angle.
/// </summary>
public class CarWheels : MonoBehaviour
{
	public float steerAngle { get; private set; }

	public void SetSteerAngle(float degrees, bool frontOnly)
	{
		steerAngle = degrees;
		foreach (string name in frontOnly ? new[] { "Wheel_FL", "Wheel_FR" } : new[] { "Wheel_FL", "Wheel_FR", "Wheel_RL", "Wheel_RR" })
		{
			Transform wheel = UtilValsarel.FindPartTransformByName(gameObject, name);
			if (wheel != null)
			{
				wheel.localRotation = Quaternion.AngleAxis(degrees, Vector3.up);
			}
		}
	}
}
