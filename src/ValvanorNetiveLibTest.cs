/*
 * Manual test screen for the native alert dialog: OnGUI buttons only set flags, and Update makes
 * the matching native show or hide call once per flag.
 */
using UnityEngine;

public class ValvanorNetiveLibTest : MonoBehaviour
{
	bool openFlg;
	bool closeFlg;

	bool openCloseTimer;
	float openCloseTimeRemain = 1.0f;

	void Start ()
	{
	}

	void OnGUI ()
	{
		GUILayoutOption[] buttonOptions = new GUILayoutOption[] {
			GUILayout.MinHeight(100),GUILayout.MinWidth(200)
		};

		if(GUILayout.Button ("Open", buttonOptions))
		{
			openFlg = true;
		}

		if(GUILayout.Button ("Close", buttonOptions))
		{
			closeFlg = true;
		}

		if(GUILayout.Button ("OpenClose", buttonOptions))
		{
			openFlg = true;
			// OpenClose shows the dialog and hides it automatically about one second later.
			openCloseTimeRemain = 1.0f;
			openCloseTimer = true;
		}
	}
	private void CloseDialog()
	{
	}
	
	void Update ()
	{
		if(openFlg)
		{
			NativeLib.showAlertDialog ("title", "message", "CANCEL", "OK", gameObject.name, "CloseDialog");
			openFlg = false;
		}
		if(closeFlg)
		{
			NativeLib.hideAlertDialog();
			closeFlg = false;
		}
		if(openCloseTimer)
		{
			openCloseTimeRemain -= Time.deltaTime;
			// When the countdown passes zero, Update sets closeFlg, and the dialog is hidden on
			// the next frame.
			if(openCloseTimeRemain < 0)
			{
				closeFlg = true;
				openCloseTimer = false;
			}
		}
	}
}
