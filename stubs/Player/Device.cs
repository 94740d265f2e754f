// The start program plays the engine's and the device's part. This file stands in for the device
// side of the game's own Java plugin (NativeLib and NotificationHandler, reached through
// AndroidJavaClass.CallStatic): native dialogs are printed and answered back through the callback the
// game gave them, as UnitySendMessage does; device values are plain values; local notifications are
// recorded and printed. Tests use the same class and answer the open dialogs in code.
using System;
using System.Collections.Generic;
using UnityEngine;

public sealed class Device
{
	const string NativeLibClass = "com.valvanor.nativelib.NativeLib";
	const string NotificationClass = "com.valvanor.nativelib.NotificationHandler";

	public sealed class Dialog
	{
		public string Title, Message, Ok, Cancel, DefaultText, GameObjectName, MethodName;
		public bool EditText;
	}

	public sealed class Notification
	{
		public long Seconds;
		public string Title, Message;
	}

	/// <summary>Where "dialog>", "edit>" and "notify>" lines go.</summary>
	public Action<string> Output = Console.WriteLine;
	/// <summary>Open dialogs, oldest first.</summary>
	public readonly List<Dialog> Dialogs = new List<Dialog>();
	/// <summary>Scheduled local notifications by id.</summary>
	public readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification>();
	/// <summary>Push token, known once the game registered for remote notifications.</summary>
	public string DeviceToken;

	public string CountryCode = "US";
	public string BankId = "";
	public string DisplayName = "GARRIREX Racing";

	public void Install()
	{
		EngineHost.AndroidStaticCall = Call;
	}

	public object Call(string className, string method, object[] args)
	{
		if (className == NativeLibClass) return NativeLib(method, args);
		if (className == NotificationClass) return Notify(method, args);
		return null;
	}

	object NativeLib(string method, object[] a)
	{
		switch (method)
		{
		case "showAlertDialog":
			Open(new Dialog { Title = (string)a[0], Message = (string)a[1], Cancel = (string)a[2], Ok = (string)a[3],
				GameObjectName = (string)a[4], MethodName = (string)a[5] });
			return null;
		case "hideAlertDialog":
			if (Dialogs.RemoveAll(d => !d.EditText) > 0) Output?.Invoke("dialog> closed");
			return null;
		case "showEditTextDialog":
			Open(new Dialog { EditText = true, Title = (string)a[0], Message = (string)a[1], Cancel = (string)a[2], Ok = (string)a[3],
				DefaultText = (string)a[4], GameObjectName = (string)a[5], MethodName = (string)a[6] });
			return null;
		case "getDisplayApplicationName": return DisplayName;
		case "getApplicationManifestMetaData": return "0";
		case "getCountryCode": return CountryCode;
		case "getBankID": return BankId;
		case "getDeviceParameter": return DeviceParameter((string)a[0]);
		}
		return null;
	}

	// android.os.Build fields of a plain device.
	static object DeviceParameter(string key)
	{
		switch (key)
		{
		case "TIME": return 1400000000000L;
		case "VERSION.SDK_INT": return 19;
		case "VERSION.SDK": return "19";
		case "VERSION.RELEASE": return "4.4.2";
		case "BRAND":
		case "MANUFACTURER": return "standin";
		case "MODEL":
		case "DEVICE":
		case "PRODUCT": return "player";
		}
		return "unknown";
	}

	object Notify(string method, object[] a)
	{
		switch (method)
		{
		case "getDeviceToken": return DeviceToken;
		case "registerRemoteNotification":
			DeviceToken = "standin-device-token";
			Output?.Invoke("notify> registered for push");
			break;
		case "unregisterRemoteNotification":
			DeviceToken = null;
			Output?.Invoke("notify> unregistered from push");
			break;
		case "sendLocalNotification":
			int id = (int)a[3];
			Notifications[id] = new Notification { Seconds = (long)a[0], Title = (string)a[1], Message = (string)a[2] };
			Output?.Invoke("notify> #" + id + " in " + a[0] + " s: " + a[1] + ": " + a[2]);
			break;
		case "cancelLocalNotification":
			if (Notifications.Remove((int)a[0])) Output?.Invoke("notify> #" + a[0] + " cancelled");
			break;
		case "clearLocalNotifications":
			if (Notifications.Count > 0) Output?.Invoke("notify> cleared");
			Notifications.Clear();
			break;
		}
		return null;
	}

	void Open(Dialog d)
	{
		Dialogs.Add(d);
		string text = (string.IsNullOrEmpty(d.Title) ? "" : d.Title + ": ") + d.Message;
		if (d.EditText)
		{
			Output?.Invoke("edit> " + text + " [" + d.DefaultText + "] (type the text; an empty line is " + d.Cancel + ")");
			return;
		}
		Output?.Invoke("dialog> " + text + (d.Ok != null ? " [1] " + d.Ok : "") + (d.Cancel != null ? " [2] " + d.Cancel : ""));
	}

	/// <summary>
	/// Answers the oldest open dialog with a console line: for an alert the button number or label
	/// (1 is the positive button, 2 the negative one), for an edit dialog the text. False when no
	/// dialog is open or the line names no button of it.
	/// </summary>
	public bool Answer(string line)
	{
		if (Dialogs.Count == 0) return false;
		var d = Dialogs[0];
		line = line.Trim();
		if (d.EditText)
		{
			Press(d, line);
			return true;
		}
		if (d.Ok != null && (line == "1" || string.Equals(line, d.Ok, StringComparison.OrdinalIgnoreCase)))
		{
			Press(d, "1");
			return true;
		}
		if (d.Cancel != null && (line == "2" || string.Equals(line, d.Cancel, StringComparison.OrdinalIgnoreCase)))
		{
			Press(d, "2");
			return true;
		}
		return false;
	}

	/// <summary>Closes the dialog and sends its result to the callback the game gave it.</summary>
	public void Press(Dialog d, string result)
	{
		Dialogs.Remove(d);
		var target = GameObject.Find(d.GameObjectName);
		if (target == null)
		{
			Output?.Invoke("dialog> nobody answers to '" + d.GameObjectName + "'");
			return;
		}
		target.SendMessage(d.MethodName, result);
	}
}
