using UnityEngine;

/// <summary>
/// On a car: its wheel objects. The front wheels (Wheel_FL/FR) turn with the steering angle.
/// </summary>
public class CarWheels : MonoBehaviour
{
	public void SetSteerAngle(float degrees, bool frontOnly)
	{
		foreach (string name in new[] { "Wheel_FL", "Wheel_FR" })
		{
			Transform wheel = UtilValsarel.FindPartTransformByName(gameObject, name);
			if (wheel != null)
			{
				wheel.localRotation = Quaternion.AngleAxis(degrees, Vector3.up);
			}
		}
	}
}
