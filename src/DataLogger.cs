using UnityEngine;

/// <summary>
/// Debug: the car's drive values of the current frame.
/// </summary>
public class DataLogger : MonoBehaviour
{
	public class Data
	{
		public float accel;
		public float brake;
		public float rpm;
	}

	public Data current = new Data();
}
