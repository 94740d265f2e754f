/*
 * Each time the page is enabled, hides the car garage and plays the main menu BGM.
 */
using UnityEngine;

public class HCBuyHistoryScript : htmlControllerBase
{
	#region イベント
	private void OnEnable ()
	{
		webController.displayCarGarage (false);
        webController.PlayBGM(WebController.BGM.MenuMain);
	}
	#endregion
}
