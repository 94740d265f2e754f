/*
 * Schedules and cancels the app's local reminder notifications and registers the device for remote
 * push. Each reminder has text set through its Set method, a fixed notification id and a prefs
 * key. When the app goes to the background, OnApplicationPause computes a fire time for each
 * enabled reminder and schedules it. On return to the foreground all four ids are cancelled, and
 * the cancel is repeated on a later frame from Update. Update also sends the device token from
 * NotificationHandler to the server until a send succeeds, retrying once per new login date.
 */
using UnityEngine;
using System;
using System.Globalization;
using JalvoDex.Protocol;

public class NotificationService : MonoBehaviour, INotificationService
{
	/// <summary>
	/// A null title or message becomes an empty string, so scheduled notifications never carry null
	/// text.
	/// </summary>
	protected class TitleMessage
	{
		public string title;
		public string message;
		public TitleMessage(string title, string message)
		{
			this.title = title;
			this.message = message;
			this.title = title == null ? string.Empty : title;
			this.message = message == null ? string.Empty : message;
		}
	}

	/// <summary>
	/// Each value maps to one prefs key in GetPrefKey and one notification id in
	/// GetLocalNotificationId.
	/// </summary>
	enum PrefKeyType
	{
		MaxGasoline,
		NextLoginBonus,
		NotLogin,
		EventEnemyLeave,
	}

	/// <summary>
	/// Added to the time until full. For example, 3000 seconds to full fires after 3600 seconds.
	/// </summary>
	private const int MAX_GASOLINE_OFFSET_SECONDS = 600;

	private bool isInitialized = false;
	/// <summary>
	/// MaxValue means no bonus date is known yet; the login reminders then fall back to the date
	/// saved by an earlier schedule.
	/// </summary>
	private DateTime _lastGotLoginBonusDate = DateTime.MaxValue;
	private TitleMessage maxGasolineNotificationTitleMessage;
	private TitleMessage nextLoginBonusNotificationTitleMessage;
	private TitleMessage notLoginNotificationTitleMessage;
	private TitleMessage eventEnemyLeaveTitleMessage;
	/// <summary>
	/// Stored in UTC by SetEventEnemyLeaveTime.
	/// </summary>
	private DateTime eventEnemyLeaveTime;
	private DateTime eventEnemyEndTime;
	private int eventEnemyOffsetSeconds;


	/// <summary>
	/// The login date for which a token send was last tried. A different login date from the
	/// connection permits another attempt.
	/// </summary>
	private string trySendTokenLastLoginDate;
	private bool deviceTokenSentSucceed;
	private bool deviceTokenSending;
	private string deviceToken;

	DateTime INotificationService.lastGotLoginBonusDate
	{
		get{ return _lastGotLoginBonusDate; }
		set{ _lastGotLoginBonusDate = value; }
	}

	/// <summary>
	/// Repeated calls, including the one from InitialConfirm, clear notifications only on the first
	/// call.
	/// </summary>
	public void Init()
	{
		if (isInitialized == false)
		{
			isInitialized = true;
			ReserveClearLocalNotification();
		}
	}

	/// <summary>
	/// When no push setting is stored yet, shows an OK/Cancel dialog whose answer sets all four
	/// flags together. In that case finishedCallback runs only after the user answers, which can be
	/// after this method returns. Otherwise refreshing and the callback happen immediately.
	/// </summary>
	public void InitialConfirm(Action finishedCallback)
	{
		Init();

		if (OutGamePlayerPrefs.hasNotificationPush() == false)
		{
			string title = string.Empty;
			string text = GARRIREXRacing.service.errorDialog.GetText("901001001");
			AlertDialogScript dialog = this.gameObject.AddComponent<AlertDialogScript>();
			dialog.OpenAlertDialog( AlertDialogScript.ButtonType.OKCancel, title, text,
					(ErrorDialogService.ButtonResult result) =>
					{
						if (result == ErrorDialogService.ButtonResult.OK)
						{
							OutGamePlayerPrefs.notificationPush = true;
							OutGamePlayerPrefs.notificationGasoline = true;
							OutGamePlayerPrefs.notificationLogin = true;
							OutGamePlayerPrefs.notificationBossBattle = true;

						}
						else
						{
							OutGamePlayerPrefs.notificationPush = false;
							OutGamePlayerPrefs.notificationGasoline = false;
							OutGamePlayerPrefs.notificationLogin = false;
							OutGamePlayerPrefs.notificationBossBattle = false;
						}

						RefleshPusuNotification();
						RefleshLocalNotification();

						if (finishedCallback != null)
						{
							finishedCallback();
						}
						// A dialog component is added to this GameObject for each prompt and
						// removed once it is answered.
						Destroy(dialog);
					}
				);
		}
		else
		{
			RefleshPusuNotification();
			RefleshLocalNotification();
			if (finishedCallback != null)
			{
				finishedCallback();
			}
		}

		// This runs right after the dialog opens, not after the answer, so the clear happens in
		// both branches.
		ReserveClearLocalNotification();
	}

	public void SetMaxGasolineNotificationMessage(string title, string message)
	{
		maxGasolineNotificationTitleMessage = new TitleMessage(title, message);
	}

	public void SetNextLoginBonusNotificationMessage(string title, string message)
	{
		nextLoginBonusNotificationTitleMessage = new TitleMessage(title, message);
	}

	public void SetNotLoginNotificationMessage(string title, string message)
	{
		notLoginNotificationTitleMessage = new TitleMessage(title, message);
	}

	/// <summary>
	/// Times are parsed with invariant culture, treated as UTC when they carry no zone, and kept in
	/// UTC. A missing argument or a parse failure clears the message, which turns this reminder
	/// off; a parse failure keeps the previous offset.
	/// </summary>
	public void SetEventEnemyLeaveTime(string leaveTime, string endTime, int offsetSeconds, string message)
	{
		if (string.IsNullOrEmpty(leaveTime) || string.IsNullOrEmpty(endTime) || string.IsNullOrEmpty(message))
		{
			eventEnemyLeaveTitleMessage = null;
		}
		else
		{
			string title = NativeLib.GetDisplayApplicationName();
			title = title == null ? string.Empty : title;
			try
			{
				eventEnemyLeaveTime = System.DateTime.Parse(leaveTime, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal).ToUniversalTime();
				eventEnemyEndTime = System.DateTime.Parse(endTime, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeUniversal).ToUniversalTime();
			}
			catch (Exception)
			{
				eventEnemyLeaveTitleMessage = null;
				return;
			}
			eventEnemyOffsetSeconds = offsetSeconds;
			eventEnemyLeaveTitleMessage = new TitleMessage(title, message);
		}
	}

	/// <summary>
	/// Does nothing until a push setting exists. Enabling resets the token bookkeeping so Update
	/// will try to send the token again.
	/// </summary>
	public void RefleshPusuNotification()
	{
		if (OutGamePlayerPrefs.hasNotificationPush())
		{
			if (OutGamePlayerPrefs.notificationPush)
			{
				trySendTokenLastLoginDate = string.Empty;
				deviceTokenSentSucceed = false;
				NotificationHandler.RegisterRemoteNotification(NativeLib.GetApplicationManifestMetaData("com.elrira.driftspirits.gcm.regid"));
			}
			else
			{
				NotificationHandler.UnregisterRemoteNotification();
			}
		}
	}

	public void RefleshLocalNotification()
	{
		if (OutGamePlayerPrefs.hasNotificationPush())
		{
			// Registration happens if any one of the three categories is on.
			if (OutGamePlayerPrefs.notificationBossBattle || OutGamePlayerPrefs.notificationGasoline || OutGamePlayerPrefs.notificationLogin)
			{
				NotificationHandler.RegisterLocalNotification();
			}
		}
	}

	void OnApplicationPause(bool pause)
	{
		// Before Init, pause events are ignored.
		if (isInitialized)
		{
			if (pause)
			{
				// backgroundに入る
				if (OutGamePlayerPrefs.notificationGasoline && GARRIREXRacing.instance != null)
				{
					RegisterMaxGasoline(GARRIREXRacing.instance.playerData, MAX_GASOLINE_OFFSET_SECONDS);
				}
				if (OutGamePlayerPrefs.notificationLogin)
				{
					RegisterNextLoginBonus();
					RegisterNotLogin();
				}
				if (OutGamePlayerPrefs.notificationBossBattle)
				{
					RegisterEventEnemyLeaveTime();
				}
			}
			else
			{
				// foregroundに戻る
				ReserveClearLocalNotification();
			}
		}
	}

	/// <summary>
	/// With player data, the fire time is now plus the value from GetMaxGasoline, taken as seconds,
	/// plus offsetSeconds. A non-positive value schedules nothing. Without player data, the time
	/// saved by an earlier call is reused. For example, 1200 plus an offset of 600 fires in 1800
	/// seconds, and that absolute time is saved.
	/// </summary>
	public void RegisterMaxGasoline(PlayerDataScript playerData, int offsetSeconds)
	{
		if (maxGasolineNotificationTitleMessage != null)
		{
			DateTime d = DateTime.MaxValue;

			if (playerData != null)
			{
				int secondsToFull = ViewJson.Converter.GetMaxGasoline(playerData);
				if (secondsToFull > 0)
				{
					secondsToFull += offsetSeconds;
					d = DateTime.Now;
					d = d.AddSeconds(secondsToFull);
				}
			}
			else
			{
				d = LoadNotificationDate(PrefKeyType.MaxGasoline);
			}

			if (d != DateTime.MaxValue)
			{
				System.TimeSpan span = d - DateTime.Now;
				// The cast truncates, so a time 0.9 seconds away gives 0 and is not scheduled.
				int seconds = (int)span.TotalSeconds;
				if (seconds > 0)
				{
					NotificationHandler.SendLocalNotification((long)seconds,
						maxGasolineNotificationTitleMessage.title,
						maxGasolineNotificationTitleMessage.message,
						GetLocalNotificationId(PrefKeyType.MaxGasoline));
					SaveNotificationDate(PrefKeyType.MaxGasoline, d);
				}
			}
		}
	}

	/// <summary>
	/// Fires at 18:00 local time on the day after the last bonus. A bonus taken at 23:30 fires at
	/// 18:00 the next day, about 18.5 hours later.
	/// </summary>
	public void RegisterNextLoginBonus()
	{
		if (nextLoginBonusNotificationTitleMessage != null)
		{
			DateTime d = DateTime.MaxValue;

			if (_lastGotLoginBonusDate != DateTime.MaxValue)
			{
				DateTime lastGotLoginBonus = _lastGotLoginBonusDate.ToLocalTime();
				lastGotLoginBonus = lastGotLoginBonus.AddDays(1);
				d = new DateTime(lastGotLoginBonus.Year, lastGotLoginBonus.Month, lastGotLoginBonus.Day, 18, 0, 0);
			}
			else
			{
				d = LoadNotificationDate(PrefKeyType.NextLoginBonus);
			}

			if (d != DateTime.MaxValue)
			{
				System.TimeSpan span = d - DateTime.Now;
				int seconds = (int)span.TotalSeconds;
				if (seconds > 0)
				{
					NotificationHandler.SendLocalNotification((long)seconds,
						nextLoginBonusNotificationTitleMessage.title,
						nextLoginBonusNotificationTitleMessage.message,
						GetLocalNotificationId(PrefKeyType.NextLoginBonus));
					SaveNotificationDate(PrefKeyType.NextLoginBonus, d);
				}
			}
		}
	}

	/// <summary>
	/// Fires at 12:00 local time seven days after the last bonus, or at the previously saved time
	/// when no bonus date is known.
	/// </summary>
	public void RegisterNotLogin()
	{
		if (notLoginNotificationTitleMessage != null)
		{
			DateTime d = DateTime.MaxValue;

			if (_lastGotLoginBonusDate != DateTime.MaxValue)
			{
				DateTime lastGotLoginBonus = _lastGotLoginBonusDate.ToLocalTime();
				lastGotLoginBonus = lastGotLoginBonus.AddDays(7);
				d = new DateTime(lastGotLoginBonus.Year, lastGotLoginBonus.Month, lastGotLoginBonus.Day, 12, 0, 0);
			}
			else
			{
				d = LoadNotificationDate(PrefKeyType.NotLogin);
			}

			if (d != DateTime.MaxValue)
			{
				System.TimeSpan span = d - DateTime.Now;
				int seconds = (int)span.TotalSeconds;
				if (seconds > 0)
				{
					NotificationHandler.SendLocalNotification((long)seconds,
						notLoginNotificationTitleMessage.title,
						notLoginNotificationTitleMessage.message,
						GetLocalNotificationId(PrefKeyType.NotLogin));
					SaveNotificationDate(PrefKeyType.NotLogin, d);
				}
			}
		}
	}

	/// <summary>
	/// Uses the earlier of the leave time and the end time, converted to local time and moved
	/// offset seconds earlier. For example, leave 20:00, end 21:00 and offset 300 fire at 19:55.
	/// </summary>
	public void RegisterEventEnemyLeaveTime()
	{
		if (eventEnemyLeaveTitleMessage != null)
		{
			DateTime d = DateTime.MaxValue;

			if (eventEnemyLeaveTime != DateTime.MaxValue && eventEnemyEndTime != DateTime.MaxValue)
			{
				DateTime date = eventEnemyLeaveTime < eventEnemyEndTime ? eventEnemyLeaveTime : eventEnemyEndTime;
				date = date.ToLocalTime();
				date = date.AddSeconds(-eventEnemyOffsetSeconds);
				d = date;
			}
			else
			{
				d = LoadNotificationDate(PrefKeyType.EventEnemyLeave);
			}

			if (d != DateTime.MaxValue)
			{
				System.TimeSpan span = d - DateTime.Now;
				int seconds = (int)span.TotalSeconds;
				if (seconds > 0)
				{
					NotificationHandler.SendLocalNotification((long)seconds,
						eventEnemyLeaveTitleMessage.title,
						eventEnemyLeaveTitleMessage.message,
						GetLocalNotificationId(PrefKeyType.EventEnemyLeave));
				}
			}
		}
	}

	void Update()
	{
		if (!isInitialized)
		{
			return;
		}

		this.deviceToken = NotificationHandler.deviceToken;

		// All four conditions must hold: a login date not yet tried, no success so far, a token
		// available and no send in flight.
		if ((GARRIREXRacing.service.bsConnection.lastLoginDateUtc != this.trySendTokenLastLoginDate)
			&& !this.deviceTokenSentSucceed && (this.deviceToken != null) && !deviceTokenSending)
		{
			this.trySendTokenLastLoginDate = GARRIREXRacing.service.bsConnection.lastLoginDateUtc;
			deviceTokenSending = true;
			PushNotificationRegister.Request request = new PushNotificationRegister.Request();
			request.deviceToken = this.deviceToken;

			GARRIREXRacing.service.bsConnection.PushNotificationRegister(request, (PushNotificationRegister.Response res, AsyncRequestError err) =>
				{
					if (err == AsyncRequestError.Success)
					{
						this.deviceTokenSentSucceed = true;
					}
					// Cleared on every result, so a failed send can be retried once the login date
					// changes.
					deviceTokenSending = false;
				});
		}


		// GARRIREXRacingService初期化後、ローディング等で少し時間を置かないとローカルプッシュの登録ができない
		if (reserveClearLocalNotificationCalledFrameCount != 0 && reserveClearLocalNotificationCalledFrameCount < Time.frameCount)
		{
			CancelLocalNotifications();
			reserveClearLocalNotificationCalledFrameCount = 0;
		}
	}

	/// <summary>
	/// 0 means no repeated cancel is pending. A call made on frame 0 therefore schedules no repeat.
	/// </summary>
	private int reserveClearLocalNotificationCalledFrameCount = 0;
	/// <summary>
	/// Cancels the four ids and clears notifications now, and records the frame so Update cancels
	/// again later.
	/// </summary>
	private void ReserveClearLocalNotification()
	{
		CancelLocalNotifications();
		NotificationHandler.ClearLocalNotifications();
		reserveClearLocalNotificationCalledFrameCount = Time.frameCount;
	}

	private void CancelLocalNotifications()
	{
		NotificationHandler.CancelLocalNotification(GetLocalNotificationId(PrefKeyType.MaxGasoline));
		NotificationHandler.CancelLocalNotification(GetLocalNotificationId(PrefKeyType.NextLoginBonus));
		NotificationHandler.CancelLocalNotification(GetLocalNotificationId(PrefKeyType.NotLogin));
		NotificationHandler.CancelLocalNotification(GetLocalNotificationId(PrefKeyType.EventEnemyLeave));
	}

	private string GetPrefKey(PrefKeyType type)
	{
		string key = null;

		switch (type)
		{
			case PrefKeyType.MaxGasoline: key = "NotificationServiceMaxGasoline"; break;
			case PrefKeyType.NextLoginBonus: key = "NotificationServiceNextLoginBonus"; break;
			case PrefKeyType.NotLogin: key = "NotificationServiceNotLogin"; break;
			case PrefKeyType.EventEnemyLeave: key = "NotificationServiceEventEnemyLeave"; break;
		}

		return key;
	}

	/// <summary>
	/// Fixed ids let a later cancel target the same notification; an unmapped type gives -1.
	/// </summary>
	private int GetLocalNotificationId(PrefKeyType type)
	{
		switch (type)
		{
			case PrefKeyType.MaxGasoline: return 10;
			case PrefKeyType.NextLoginBonus: return 20;
			case PrefKeyType.NotLogin: return 30;
			case PrefKeyType.EventEnemyLeave: return 40;
		}

		return -1;
	}

	/// <summary>
	/// ToBinary keeps the DateTime Kind, so LoadNotificationDate restores the same local time that
	/// was saved.
	/// </summary>
	private void SaveNotificationDate(PrefKeyType type, DateTime date)
	{
		string key = GetPrefKey(type);
		if (key != null)
		{
			string val = date.ToBinary().ToString();
			GARRIREXRacing.service.playerPrefs.SetString(key, val);
		}
	}

	/// <summary>
	/// Returns MaxValue when there is no key, no stored value or an unparsable value; callers treat
	/// MaxValue as nothing to schedule.
	/// </summary>
	private DateTime LoadNotificationDate(PrefKeyType type)
	{
		string key = GetPrefKey(type);
		DateTime date = DateTime.MaxValue;

		if (key != null && GARRIREXRacing.service.playerPrefs.HasKey(key))
		{
			string val = GARRIREXRacing.service.playerPrefs.GetString(key);
			try
			{
				long temp = long.Parse(val);
				date = DateTime.FromBinary(temp);
			}
			catch (Exception)
			{
			}
		}

		return date;
	}
}
