/*
 * Brings up the out-game web view when this component starts. The Start coroutine first hands the
 * notification service its title and message texts and initialises it. One frame later it finds
 * the WebController, applies the stored BGM and SE volumes and chooses the start scene. It then
 * waits briefly for the controller to finish initialising and starts the web view.
 */
using System.Collections;
using UnityEngine;

public class OutGameScript : MonoBehaviour
{
	/// <summary>
	/// IDs looked up in TextListService for the bodies of the three local notifications.
	/// </summary>
	private const string textIDMaxGasoline = "100100001";
	private const string textIDNextLoginBonus = "100100002";
	private const string textIDNotLogin = "100100003";
	
    private	IEnumerator	Start()
	{
		UIUtil.StartLoadSpinner();
		SetupLocalNotification( );
		
		// Defers finding the WebController and the rest of the setup to the next frame.
		yield return null;
		
		WebController webController = GameObject.Find("WebController").GetComponent<WebController>();
		SetupSoundVolume(webController);
		
		if( GARRIREXRacing.instance.inMaintenance ) {
			webController.startScene = WebController.Scene.Maintenance;
		} else {
			// A pending race result sends the web view to Result rather than Title; maintenance
			// takes priority over both.
			webController.startScene = (GARRIREXRacing.instance.raceResultParameter == null) ? WebController.Scene.Title : WebController.Scene.Result;
		}
		
		if( ! webController.IsInitCompleted() ) {
			// Wait for webController.Awake() ... it does not happen sometimes(webcontroller is not kept sometimes).
			System.DateTime	timeout = System.DateTime.Now.AddMilliseconds(2000);
			// Polls once per frame for up to 2000 ms of wall-clock time. StartWebView is still
			// called after the loop even if initialisation never completed.
			while( System.DateTime.Now < timeout ) {
				if( webController.IsInitCompleted() ) {
					break;
				}
				yield return null;
			}
		}
		webController.StartWebView();
	}
	
	private	void	SetupSoundVolume(WebController controller)
	{
		controller.SetupVolumeBGM( OutGamePlayerPrefs.soundVolumeBGM );
		controller.SetupVolumeSE( OutGamePlayerPrefs.soundVolumeSE );
	}

	private	void	SetupLocalNotification( )
	{
		INotificationService	notificationService = GARRIREXRacing.service.notificationService;
		TextListService			textList = GARRIREXRacing.service.textList;
		
		string	title = GetNotificationTitle();
		notificationService.SetMaxGasolineNotificationMessage( title, textList.GetText(textIDMaxGasoline) );
		notificationService.SetNextLoginBonusNotificationMessage( title ,textList.GetText(textIDNextLoginBonus) );
		notificationService.SetNotLoginNotificationMessage( title, textList.GetText(textIDNotLogin) );
		
		// Init runs only after all three messages are set, so the service starts with their texts
		// in place.
		notificationService.Init();
	}
	
	private	string	GetNotificationTitle( )
	{
		return	NativeLib.GetDisplayApplicationName();
	}
}
