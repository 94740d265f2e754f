using UnityEngine;

/// <summary>
/// The race camera in the curves; a drift boost sets miniNitroTrigger for it.
/// </summary>
public class DefaultCurveCameraScript : MonoBehaviour
{
	public static bool miniNitroTrigger;
}
