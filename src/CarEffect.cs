using UnityEngine;

/// <summary>
/// On a car: its boost effects (nitro, drift boost, rocket-start after fire, ultimate aura).
/// </summary>
public class CarEffect : MonoBehaviour
{
	public bool isUltimateAura { get; private set; }
	public int nitroCount { get; private set; }
	public int miniNitroCount { get; private set; }
	public float afterFireTime { get; private set; }

	public void EnableUltimateAura(bool enable)
	{
		isUltimateAura = enable;
	}

	public void EffectNitro()
	{
		++nitroCount;
	}

	public void EffectMiniNitro()
	{
		++miniNitroCount;
	}

	public void EnableAfterFire(float duration)
	{
		afterFireTime = duration;
	}

	void Update()
	{
		if (afterFireTime > 0f)
		{
			afterFireTime -= Time.deltaTime;
		}
	}
}
