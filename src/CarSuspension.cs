using UnityEngine;

/// <summary>
/// On a car: the body on its suspension; a shake request rocks it for a moment.
/// </summary>
public class CarSuspension : MonoBehaviour
{
	const float SHAKE_TIME = 0.2f;

	public float shakeTime { get; private set; }

	void EnableBodyShake()
	{
		shakeTime = SHAKE_TIME;
	}

	void Update()
	{
		if (shakeTime > 0f)
		{
			shakeTime -= Time.deltaTime;
		}
	}
}
