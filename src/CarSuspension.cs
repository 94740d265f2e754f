using UnityEngine;

/// <summary>
/// On a car: the body on its suspension; EnableBodyShake (sent as a message) rocks it. Nothing is
/// drawn in this build.
/// </summary>
public class CarSuspension : MonoBehaviour
{
	void EnableBodyShake()
	{
	}
}
