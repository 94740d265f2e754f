/*
 * Shows and hides the device's activity indicator; starting always switches it to the large style
 * first.
 */
using UnityEngine;

/// <summary>
/// The device's loading spinner.
/// </summary>
public static class UIUtil
{
	public static void StartLoadSpinner()
	{
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
		Handheld.StartActivityIndicator();
	}

	public static void StopLoadSpinner()
	{
		Handheld.StopActivityIndicator();
	}
}
