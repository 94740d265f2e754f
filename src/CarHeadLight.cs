using UnityEngine;

/// <summary>
/// On a car: its head lights' lens flares.
/// </summary>
public class CarHeadLight : MonoBehaviour
{
	public bool lensflareEnable { get; private set; }

	public void SetLensflareEnable(bool enable)
	{
		lensflareEnable = enable;
	}
}
