using UnityEngine;

/// <summary>
/// On a car: its head lights' lens flares.
/// </summary>
public class CarHeadLight : MonoBehaviour
{
	public void SetLensflareEnable(bool enable) {}
}
