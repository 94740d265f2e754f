/*
 * Test screen with three buttons that call the advertise service directly. Nothing is drawn while
 * advertiseService is null. The revenue button sends the fixed values "TEST", 1, "USD", 0.99 and
 * 0.
 */
using UnityEngine;

public class ValvanorAdvertiseTest : MonoBehaviour {
	protected GUILayoutOption[] buttonOptions =  {
		GUILayout.MinHeight(100.0f)
		,GUILayout.MinWidth(200.0f)
	};

	void OnGUI() {
		IAdvertiseService advertiseService = GARRIREXRacing.service.advertiseService;
		if (advertiseService != null) {
			if (GUILayout.Button("Init", buttonOptions)) {
				advertiseService.Initialize();
			}
			if (GUILayout.Button("Complate Tutorial", buttonOptions)) {
				advertiseService.SendFinishTutorial();
			}
			if (GUILayout.Button("Track Revenue", buttonOptions)) {
				advertiseService.SentPayment(
				 "TEST"
				,1
				,"USD"
				,0.99
				,0
				);
			}
		}
	}
}
