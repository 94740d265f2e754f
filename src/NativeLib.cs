using UnityEngine;

/// <summary>
/// Bridge to the game's Java plugin. Dialog answers come back asynchronously: the device sends
/// gameObjectName.methodName(string) by UnitySendMessage.
/// </summary>
public static class NativeLib
{
	private const string pluginClassName = "com.valvanor.nativelib.NativeLib";

	private static void Call(string method, params object[] args)
	{
		using (var plugin = new AndroidJavaClass(pluginClassName))
		{
			plugin.CallStatic(method, args);
		}
	}

	private static T Call<T>(string method, params object[] args)
	{
		using (var plugin = new AndroidJavaClass(pluginClassName))
		{
			return plugin.CallStatic<T>(method, args);
		}
	}

	/// <summary>
	/// Answers methodName with the pressed button index as a string; "1" is btnOK.
	/// </summary>
	public static void showAlertDialog(string title, string message, string btnCancel, string btnOK, string gameObjectName, string methodName)
	{
		Call("showAlertDialog", title, message, btnCancel, btnOK, gameObjectName, methodName);
	}

	public static void hideAlertDialog()
	{
		Call("hideAlertDialog");
	}

	/// <summary>
	/// Answers methodName with the edited text; an empty text means cancelled.
	/// </summary>
	public static void showEditTextDialog(string title, string message, string btnCancel, string btnOK, string defaultText, string gameObjectName, string methodName)
	{
		Call("showEditTextDialog", title, message, btnCancel, btnOK, defaultText, gameObjectName, methodName);
	}

	public static string GetDisplayApplicationName()
	{
		return Call<string>("getDisplayApplicationName");
	}

	public static string GetApplicationManifestMetaData(string key)
	{
		return Call<string>("getApplicationManifestMetaData", key);
	}

	/// <summary>
	/// key is an android.os.Build field name, e.g. "BOARD", "TIME" (long), "VERSION.SDK_INT" (int).
	/// </summary>
	public static T getDeviceParameter<T>(string key)
	{
		return Call<T>("getDeviceParameter", key);
	}

	public static string getCountryCode()
	{
		return Call<string>("getCountryCode");
	}

	public static string getBankID()
	{
		return Call<string>("getBankID");
	}
}
