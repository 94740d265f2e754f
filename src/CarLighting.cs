using UnityEngine;

/// <summary>
/// Lights the car in the race: a light that follows the car and lights only it.
/// </summary>
public class CarLighting : MonoBehaviour
{
	public void CreateCarLight()
	{
		GameObject carLight = new GameObject("CarLight");
		carLight.transform.parent = transform;
		UtilValsarel.resetTransform(carLight);
		carLight.AddComponent<Light>().cullingMask = 1 << gameObject.layer;
	}
}
