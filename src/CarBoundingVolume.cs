using UnityEngine;

/// <summary>
/// The volume a race car takes: its largest box collider (by XZ area), or the car itself.
/// </summary>
public class CarBoundingVolume
{
	public GameObject car;
	public GameObject volumeObject;
	public Vector3 size;

	public CarBoundingVolume(GameObject car)
	{
		this.car = car;
		volumeObject = car;
		size = car.transform.lossyScale;
		float area = -1f;
		foreach (BoxCollider box in car.GetComponentsInChildren<BoxCollider>(true))
		{
			Vector3 scale = box.transform.lossyScale;
			if (scale.x * scale.z > area)
			{
				area = scale.x * scale.z;
				volumeObject = box.gameObject;
				size = scale;
			}
		}
	}
}
