using UnityEngine;

/// <summary>
/// On a car: its body colour. A mirrored copy points normalCar at the car it copies.
/// </summary>
public class CarColor : MonoBehaviour
{
	public GameObject normalCar;
}
