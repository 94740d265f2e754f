/*
 * Wraps a native alert dialog. OpenAlertDialog turns the button type into OK and cancel captions
 * and stores the result callback. It then shows the dialog through NativeLib, naming this
 * GameObject and "callbackAlertDialogClose" as the receiver of the reply. The native side reports
 * the pressed button as a numeric string, which callbackAlertDialogClose maps to a ButtonResult
 * using the stored button type before handing it to the callback once. A non-null stored callback
 * marks a dialog as pending, so further opens are ignored until a reply arrives or
 * CloseAlertDialog clears it.
 */
using UnityEngine;
using System;

public class AlertDialogScript : MonoBehaviour
{
	public enum ButtonType
	{
		OK,
		RetryCancel,
		Cancel,
		OKCancel,	// 通常のOKとキャンセル
	}

	/// <summary>
	/// Null means no dialog is pending. It is set by OpenAlertDialog and cleared by the reply
	/// handler or by CloseAlertDialog.
	/// </summary>
	private Action<ErrorDialogService.ButtonResult> btnResultCallback = null;
	private ButtonType buttonType = ButtonType.OK;
	private string textOK = "OK";
	private string textCancel = "Cancel";
	private string textRetry = "Retry";
	/// <summary>
	/// Created in Awake. Both CloseAlertDialog and the reply handler lock on it, and locking on
	/// null throws, so neither may run before Awake.
	/// </summary>
	private UnityEngine.Object lockCallback = null;

	private void Awake()
	{
		lockCallback = new UnityEngine.Object();
	}

	public void OpenAlertDialog(ButtonType type, string title, string message, Action<ErrorDialogService.ButtonResult> callback)
	{
		// While a dialog is pending, the call is dropped silently and the new callback is never
		// invoked.
		if (btnResultCallback == null)
		{
			btnResultCallback = callback;
			buttonType = type;
			string btnOK = null;
			string btnCancel = null;

			setupButtonText(type, out btnOK, out btnCancel);
			NativeLib.showAlertDialog(title, message, btnCancel, btnOK, this.gameObject.name, "callbackAlertDialogClose");
		}
	}

	public void CloseAlertDialog()
	{
		NativeLib.hideAlertDialog();

		lock(lockCallback)
		{
			btnResultCallback = null;
		}
	}

	public void SetButtonText(string ok, string cancel, string retry)
	{
		textOK = ok;
		textCancel = cancel;
		textRetry = retry;
	}

	private void callbackAlertDialogClose(string result)
	{
		// int.Parse throws on a non-numeric reply. For example, "1" gives Retry for RetryCancel
		// and OK otherwise. Any other number gives OK for a single-OK dialog, because it has no
		// cancel button, and Cancel for every other type.
		int index = int.Parse(result);

		ErrorDialogService.ButtonResult btnType;
		if (index == 1)
		{
			// 真ならRetry
			if (buttonType == ButtonType.RetryCancel)
			{
				btnType = ErrorDialogService.ButtonResult.Retry;
			}
			else
			{
				btnType = ErrorDialogService.ButtonResult.OK;
			}
		}
		else
		{
			// 偽ならCancel
			if (buttonType == ButtonType.OK)
			{
				btnType = ErrorDialogService.ButtonResult.OK;
			}
			else
			{
				btnType = ErrorDialogService.ButtonResult.Cancel;
			}
		}

		lock(lockCallback)
		{
			if(btnResultCallback != null)
			{
				Action<ErrorDialogService.ButtonResult> cb = btnResultCallback;
				// Cleared before the call so a repeated native result is not delivered twice and a
				// new dialog can open, including from the callback itself.
				btnResultCallback = null;
				cb(btnType);
			}
		}
	}

	/// <summary>
	/// The first native button carries the OK or Retry caption and the second carries Cancel. The
	/// button a type lacks is passed as null, so ButtonType.OK sends only textOK and
	/// ButtonType.Cancel sends only textCancel.
	/// </summary>
	private void setupButtonText(ButtonType type, out string buttonOK, out string buttonCancel)
	{
		// OSが処理する文の国別頼り
		switch (type)
		{
			case ButtonType.OK:
				{
					buttonOK = textOK;
					buttonCancel = null;
				}
				break;

			case ButtonType.RetryCancel:
				{
					buttonOK = textRetry;
					buttonCancel = textCancel;
				}
				break;
			case ButtonType.Cancel:
				{
					buttonOK = null;
					buttonCancel = textCancel;
				}
				break;
			case ButtonType.OKCancel:
				{
					buttonOK = textOK;
					buttonCancel = textCancel;
				}
				break;
			default:
				{
					buttonOK = textOK;
					buttonCancel = textCancel;
				}
				break;
		}
	}

}
