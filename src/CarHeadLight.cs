using UnityEngine;

/// <summary>
/// On a car: its head lights' lens flares.
/// </summary>
public class CarHeadLight : MonoBehaviour
{
	private bool lensflareEnable;

	public void SetLensflareEnable(bool enable)
	{
		lensflareEnable = enable;
	}
}
