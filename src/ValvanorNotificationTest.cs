/*
 * Debug screen for local notifications: Start sets message strings for three notification kinds,
 * and OnGUI offers buttons to clear player prefs, run the initial confirm, schedule a max-gasoline
 * notification and clear local notifications, and shows the device token.
 */
using System;
using UnityEngine;

public class ValvanorNotificationTest : MonoBehaviour
{
	void Start ()
	{
		GARRIREXRacing.service.notificationService.SetMaxGasolineNotificationMessage("MaxGasoline","MaxGasoline");
		GARRIREXRacing.service.notificationService.SetNextLoginBonusNotificationMessage("NextLoginBonus","NextLoginBonus");
		GARRIREXRacing.service.notificationService.SetNotLoginNotificationMessage("NotLogin","NotLogin");
	}
	
	void OnGUI()
	{
		// The explicit cast throws InvalidCastException if notificationService is another type;
		// RegisterMaxGasoline is called on this concrete type.
		var service = (NotificationService)GARRIREXRacing.service.notificationService;
		GUILayoutOption[] opts = 
		{
			GUILayout.MinHeight (100),
			GUILayout.MinWidth (200)
		};
		if (GUILayout.Button ("ClearPlayerPref", opts)) {
			GARRIREXRacing.service.playerPrefs.DeleteAll ();
		}
		if (GUILayout.Button ("InitConfirm", opts)) {
			GARRIREXRacing.service.notificationService.InitialConfirm(null);
		}
		if (GUILayout.Button ("RegisterMaxGasoline(delay 10sec)", opts)) {
			var playerData = new PlayerDataScript();
			playerData.serverRawPlayerBase = new JalvoDex.JsonSchema.Response.GetBase();
			// Gasoline one below its maximum with interval 10 is the state the button label calls
			// a 10-second delay.
			playerData.serverRawPlayerBase.gasoline = 100;
			playerData.serverRawPlayerBase.gasoline_max = 101;
			playerData.serverRawPlayerBase.gasoline_recover_interval = 10;				
			playerData.lastServerGasolineUpdateTime = DateTime.UtcNow;
			service.RegisterMaxGasoline(playerData,0);
		}
		if (GUILayout.Button ("ClearAllNotification", opts)) {
			NotificationHandler.ClearLocalNotifications();
		}
		GUILayout.Label ("DeviceToken:" + NotificationHandler.deviceToken);
	}
}
