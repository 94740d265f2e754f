/*
 * Shows a native text-entry dialog through NativeLib, with OK and Cancel captions and prefilled
 * text. The entered text comes back as a message to callbackAlertDialogClose on this GameObject. A
 * non-null stored callback marks a pending dialog, so another open is ignored until that reply
 * arrives.
 */
using UnityEngine;
using System;

public class EditTextDaialog : MonoBehaviour
{
	public enum ButtonType
	{
		OkCancel,		// 通常のOKとキャンセル
	}

	private Action<string> btnResultCallback = null;
	private ButtonType buttonType = ButtonType.OkCancel;
	private string textOK = "OK";
	private string textCancel = "Cancel";


	public void OpenDialog(ButtonType type, string title, string message, string defaultMessage, Action<string> callback)
	{
		if (btnResultCallback == null)
		{
			btnResultCallback = callback;
			buttonType = type;
			string btnOK = null;
			string btnCancel = null;

			setupButtonText(type, out btnOK, out btnCancel);
			NativeLib.showEditTextDialog(title, message, btnCancel, btnOK, defaultMessage, this.gameObject.name, "callbackAlertDialogClose");
		}
	}

	public void SetButtonText(string ok, string cancel)
	{
		textOK = ok;
		textCancel = cancel;
	}

	/// <summary>
	/// The raw reply string is passed through; callers such as the Twitter worker treat null or
	/// empty as cancel. The callback is cleared only after it returns, so an OpenDialog call made
	/// from inside it is ignored.
	/// </summary>
	private void callbackAlertDialogClose(string result)
	{
		btnResultCallback(result);
		btnResultCallback = null;
	}


	/// <summary>
	/// Both captions are set before the switch, so even the default case returns the stored OK and
	/// Cancel texts.
	/// </summary>
	private void setupButtonText(ButtonType type, out string buttonOK, out string buttonCancel)
	{
		buttonOK = textOK;
		buttonCancel = textCancel;
		// OSが処理する文の国別頼り
		switch (type)
		{
			case ButtonType.OkCancel:
				{
					buttonOK = textOK;
					buttonCancel = textCancel;
				}
				break;
			default:
				break;
		}
	}
}
