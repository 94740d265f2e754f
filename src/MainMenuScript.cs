/*
 * Draws a full-screen immediate-mode menu whose buttons load other scenes by name, plus debug
 * toggles that write straight into the shared debug settings on GARRIREXRacing.instance. Unity
 * calls OnGUI for every GUI event, so the whole layout is rebuilt and the toggles re-read their
 * current values each time.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	/// <summary>
	/// Flexible spaces before and after the rows center them vertically, and the ones at both ends
	/// of the first two rows center those rows horizontally.
	/// </summary>
	void OnGUI() {
		GUILayoutOption[] option = new GUILayoutOption[]{ GUILayout.MinHeight(110), GUILayout.MinWidth(110),};
		
		GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Car Select", option)) {
			Application.LoadLevel("CarSelect");
		}
		if (GUILayout.Button("Enemy Car Select", option)) {
			Application.LoadLevel("EnemyCarSelect");
		}
		if (GUILayout.Button("Stage Select", option)) {
			Application.LoadLevel("StageSelect");
		}
		if (GUILayout.Button("Control Select", option)) {
			// The label and the scene name differ here: this button opens BehaviorSelect.
			Application.LoadLevel("BehaviorSelect");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("Race", option)) {
			Application.LoadLevel("Race");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		// When the debug settings are absent, the third row shows nothing.
		if (GARRIREXRacing.instance.debugParameters != null) {
			GARRIREXRacing.instance.debugParameters.isUseProductionCamera = GUILayout.Toggle(GARRIREXRacing.instance.debugParameters.isUseProductionCamera, "演出カメラON/OFF");
			GARRIREXRacing.instance.debugParameters.isDispTireSmoke = GUILayout.Toggle(GARRIREXRacing.instance.debugParameters.isDispTireSmoke, "煙ON/OFF");
			GARRIREXRacing.instance.debugParameters.isDispDebugLine = GUILayout.Toggle(GARRIREXRacing.instance.debugParameters.isDispDebugLine, "LINE表示ON/OFF");
			// playerMode 0 means neither AI option, 1 means PlayerAI and 2 means the ghost
			// variant, and the two toggles act like radio buttons drawn from that value.
			switch (GARRIREXRacing.instance.debugParameters.playerMode) {
			case 0:
				if (GUILayout.Toggle(false, "PlayerAI")) {
					GARRIREXRacing.instance.debugParameters.playerMode = 1;
				}
				if (GUILayout.Toggle(false, "PlayerAI(Ghost)")) {
					GARRIREXRacing.instance.debugParameters.playerMode = 2;
				}
				break;
			case 1:
				if (!GUILayout.Toggle(true, "PlayerAI")) {
					GARRIREXRacing.instance.debugParameters.playerMode = 0;
				}
				// Drawn for display only and its result is ignored, so the ghost option cannot be
				// picked until PlayerAI is cleared back to mode 0.
				GUILayout.Toggle(false, "PlayerAI(Ghost)");
				break;
			case 2:
				GUILayout.Toggle(false, "PlayerAI");
				if (!GUILayout.Toggle(true, "PlayerAI(Ghost)")) {
					GARRIREXRacing.instance.debugParameters.playerMode = 0;
				}
				break;
			}
			GARRIREXRacing.instance.debugParameters.disableAINitro = GUILayout.Toggle(GARRIREXRacing.instance.debugParameters.disableAINitro, "AIニトロ無し");
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();

		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}
}
