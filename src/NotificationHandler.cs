using UnityEngine;

/// <summary>
/// Bridge to the notification part of the game's Java plugin: remote (push) registration and
/// local notifications.
/// </summary>
public static class NotificationHandler
{
	private const string pluginClassName = "com.valvanor.nativelib.NotificationHandler";

	private static void Call(string method, params object[] args)
	{
		using (var plugin = new AndroidJavaClass(pluginClassName))
		{
			plugin.CallStatic(method, args);
		}
	}

	/// <summary>
	/// The push token once the device has registered, null until then.
	/// </summary>
	public static string deviceToken
	{
		get
		{
			using (var plugin = new AndroidJavaClass(pluginClassName))
			{
				return plugin.CallStatic<string>("getDeviceToken");
			}
		}
	}

	public static void Initialize()
	{
		Call("initialize");
	}

	public static void RegisterRemoteNotification(string senderId)
	{
		Call("registerRemoteNotification", senderId);
	}

	public static void UnregisterRemoteNotification()
	{
		Call("unregisterRemoteNotification");
	}

	public static void RegisterLocalNotification()
	{
		Call("registerLocalNotification");
	}

	public static void SendLocalNotification(long seconds, string title, string message, int id)
	{
		Call("sendLocalNotification", seconds, title, message, id);
	}

	public static void CancelLocalNotification(int id)
	{
		Call("cancelLocalNotification", id);
	}

	public static void ClearLocalNotifications()
	{
		Call("clearLocalNotifications");
	}
}
