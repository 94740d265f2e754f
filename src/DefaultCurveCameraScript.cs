using UnityEngine;

/// <summary>
/// The race camera in the curves; a drift boost (miniNitroTrigger) pulls it back for a moment.
/// </summary>
public class DefaultCurveCameraScript : MonoBehaviour
{
	const float BOOST_TIME = 0.5f;

	public static bool miniNitroTrigger;

	public float boostTime { get; private set; }

	void Update()
	{
		if (miniNitroTrigger)
		{
			miniNitroTrigger = false;
			boostTime = BOOST_TIME;
		}
		else if (boostTime > 0f)
		{
			boostTime -= Time.deltaTime;
		}
	}
}
