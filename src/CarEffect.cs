using UnityEngine;

/// <summary>
/// On a car: its boost effects (nitro, drift boost, rocket-start after fire, ultimate aura).
/// Nothing is drawn in this build.
/// </summary>
public class CarEffect : MonoBehaviour
{
	public void EnableUltimateAura(bool enable)
	{
	}

	public void EffectNitro()
	{
	}

	public void EffectMiniNitro()
	{
	}

	public void EnableAfterFire(float duration)
	{
	}
}
