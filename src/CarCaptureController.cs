using UnityEngine;

/// <summary>
/// Marks the root of a car-capture scene (a car shown outside the race, like the garage).
/// </summary>
public class CarCaptureController : MonoBehaviour
{
}
