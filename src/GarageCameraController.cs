using UnityEngine;

/// <summary>
/// On a garage camera: which view of the car the camera frames, and whether it draws.
/// </summary>
public class GarageCameraController : MonoBehaviour
{
	public enum CameraMode
	{
		Default,
		Normal,
		ViewCar,
		Color,
		Wing,
		Aero,
		Wheel,
		Neon,
	}

	public CameraMode cameraMode { get; set; }

	public bool enableDraw
	{
		set
		{
			Camera cam = GetComponent<Camera>();
			if (cam != null)
			{
				cam.enabled = value;
			}
		}
	}
}
