/*
 * Base MonoBehaviour for web-view page controllers. Subclasses override AddEventHandler and
 * RemoveEventHandler, and Awake and OnDestroy call them. Page event arguments arrive as a
 * dictionary of JSON values. The Parse methods report a caller-chosen WebViewErrorCode through the
 * shared static webController and then throw, while the TryParse methods swallow any failure and
 * return the default. openSendPacket keeps the send as a closure so that handleRequestError can
 * run it again on Retry, and the load spinner runs from the first open until closeSendPacket.
 * startRecordDelayExec counts its wait from the time stored by recordCurrentTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the HC scripts: page event registration, argument parsing, the request in flight and
/// its error handling.
/// </summary>
public class htmlControllerBase : MonoBehaviour
{
	/// <summary>
	/// Shared by every controller. It must be set before any parse failure, page event or request
	/// error reaches it, because those paths dereference it without a check.
	/// </summary>
	public static WebController webController;

	// Parse* のエラーコード. 呼び出し側が各フィールドを設定して渡す
	public struct ParseIntErrorCodes
	{
		public WebViewErrorCode KeyNotFound;
		public WebViewErrorCode InvalidCast;
		public WebViewErrorCode Overflow;
	}

	public struct ParseBoolErrorCodes
	{
		public WebViewErrorCode KeyNotFound;
		public WebViewErrorCode InvalidCast;
	}

	public struct ParseStringErrCodes
	{
		public WebViewErrorCode KeyNotFound;
		public WebViewErrorCode InvalidCast;
	}

	public struct ParseEnumErrorCodes
	{
		public WebViewErrorCode KeyNotFound;
		public WebViewErrorCode InvalidCast;
		public WebViewErrorCode Argument;
	}

	public struct ParseArrayErrorCodes
	{
		public WebViewErrorCode KeyNotFound;
		public WebViewErrorCode InvalidCast;
	}

	/// <summary>
	/// The request in flight. A non-null value means a request is open and the spinner is showing.
	/// </summary>
	private Action sendPacket;
	private float recordedTime;

	#region event handler
	public virtual void AddEventHandler()
	{
	}

	public virtual void RemoveEventHandler()
	{
	}

	// Subclasses declare their own OnEnable/OnDisable, so handlers are registered for the
	// object's life.
	protected void Awake()
	{
		AddEventHandler();
	}

	protected void OnDestroy()
	{
		RemoveEventHandler();
	}

	// Every page event handler calls this first. A page transition names its section in the
	// HTML ("scene"); NextPage applies it. isTransition is false for events that stay on the page.
	protected void OnUIEventHandlerBase(IDictionary<string, object> args, bool isTransition = true)
	{
		if (isTransition)
		{
			string scene;
			// A missing or non-string "scene" gives null, and that null is passed on to
			// ReserveNextScene unchanged.
			TryParseString(args, "scene", null, out scene);
			webController.ReserveNextScene(scene);
		}
	}
	#endregion

	#region parse
	protected int ParseInt(IDictionary<string, object> args, string key, ParseIntErrorCodes codes, bool title = true)
	{
		// The argument code is None because toInt throws only OverflowException or
		// InvalidCastException.
		return parse(args, key, toInt, codes.KeyNotFound, codes.InvalidCast, codes.Overflow, WebViewErrorCode.None, title);
	}

	protected bool ParseBool(IDictionary<string, object> args, string key, ParseBoolErrorCodes codes, bool title = true)
	{
		return parse(args, key, toBool, codes.KeyNotFound, codes.InvalidCast, WebViewErrorCode.None, WebViewErrorCode.None, title);
	}

	protected string ParseString(IDictionary<string, object> args, string key, ParseStringErrCodes codes, bool title = true)
	{
		return parse(args, key, toString, codes.KeyNotFound, codes.InvalidCast, WebViewErrorCode.None, WebViewErrorCode.None, title);
	}

	protected T ParseEnum<T>(IDictionary<string, object> args, string key, ParseEnumErrorCodes codes, bool title = true) where T : struct
	{
		return parse(args, key, toEnum<T>, codes.KeyNotFound, codes.InvalidCast, WebViewErrorCode.None, codes.Argument, title);
	}

	protected T[] ParseArray<T>(IDictionary<string, object> args, string key, ParseArrayErrorCodes codes, bool title = true)
	{
		return parse(args, key, toArray<T>, codes.KeyNotFound, codes.InvalidCast, WebViewErrorCode.None, WebViewErrorCode.None, title);
	}

	protected bool TryParseInt(IDictionary<string, object> args, string key, int def, out int value)
	{
		return tryParse(args, key, toInt, def, out value);
	}

	protected bool TryParseBool(IDictionary<string, object> args, string key, bool def, out bool value)
	{
		return tryParse(args, key, toBool, def, out value);
	}

	protected bool TryParseString(IDictionary<string, object> args, string key, string def, out string value)
	{
		return tryParse(args, key, toString, def, out value);
	}

	protected bool TryParseEnum<T>(IDictionary<string, object> args, string key, T def, out T value) where T : struct
	{
		return tryParse(args, key, toEnum<T>, def, out value);
	}

	// 失敗したらエラーを通知してから例外を投げる
	private static T parse<T>(IDictionary<string, object> args, string key, Func<object, T> convert,
		WebViewErrorCode keyNotFound, WebViewErrorCode invalidCast, WebViewErrorCode overflow, WebViewErrorCode argument, bool title)
	{
		object value;
		// A null dictionary is reported the same way as a missing key.
		if (args == null || !args.TryGetValue(key, out value))
		{
			webController.WebViewFatalError(keyNotFound, title);
			throw new KeyNotFoundException(key);
		}

		// Any exception from convert other than these three propagates without an error report.
		try
		{
			return convert(value);
		}
		catch (OverflowException)
		{
			webController.WebViewFatalError(overflow, title);
			throw;
		}
		catch (ArgumentException)
		{
			webController.WebViewFatalError(argument, title);
			throw;
		}
		catch (InvalidCastException)
		{
			webController.WebViewFatalError(invalidCast, title);
			throw;
		}
	}

	private static bool tryParse<T>(IDictionary<string, object> args, string key, Func<object, T> convert, T def, out T value)
	{
		object obj;
		if (args != null && args.TryGetValue(key, out obj))
		{
			try
			{
				value = convert(obj);
				return true;
			}
			catch (Exception)
			{
			}
		}

		value = def;
		return false;
	}

	// JSONの数値は int, 収まらなければ long, 小数なら double で来る
	private static int toInt(object value)
	{
		if (value is int)
		{
			return (int)value;
		}
		// Examples: 3.0 gives 3, 3.5 falls through to InvalidCastException, and 3e10 throws
		// OverflowException.
		if (value is long || value is double)
		{
			double d = Convert.ToDouble(value);
			if (d < int.MinValue || int.MaxValue < d)
			{
				throw new OverflowException();
			}
			if (d == Math.Floor(d))
			{
				return (int)d;
			}
		}
		throw new InvalidCastException();
	}

	private static bool toBool(object value)
	{
		if (value is bool)
		{
			return (bool)value;
		}
		throw new InvalidCastException();
	}

	private static string toString(object value)
	{
		if (value is string)
		{
			return (string)value;
		}
		throw new InvalidCastException();
	}

	// 大文字小文字を区別する. 未定義の名前は ArgumentException
	private static T toEnum<T>(object value) where T : struct
	{
		// A value that is not a string throws InvalidCastException here, before Enum.Parse runs.
		string name = toString(value);
		return (T)Enum.Parse(typeof(T), name);
	}

	// 空配列は object[] で来る
	private static T[] toArray<T>(object value)
	{
		object[] objs = value as object[];
		// An empty object[] becomes an empty T[] for any T. A non-empty array must already be a
		// T[]; for example, an object[] of strings fails when T is string.
		if (objs != null && objs.Length == 0)
		{
			return new T[0];
		}
		if (value is T[])
		{
			return (T[])value;
		}
		throw new InvalidCastException();
	}
	#endregion

	#region send packet
	protected void openSendPacket<T>(T request, Action<T> send)
	{
		// The spinner starts only on the first open. A later open replaces the closure without
		// starting it again, so a single closeSendPacket balances it.
		if (sendPacket == null)
		{
			UIUtil.StartLoadSpinner();
		}
		sendPacket = () => send(request);
		sendPacket();
	}

	protected void closeSendPacket()
	{
		// The null check keeps StopLoadSpinner from running twice for one open.
		if (sendPacket != null)
		{
			sendPacket = null;
			UIUtil.StopLoadSpinner();
		}
	}

	protected bool isOpenSendPacket()
	{
		return sendPacket != null;
	}

	protected void retrySendPacket()
	{
		if (sendPacket != null)
		{
			// Sends again the same request object that openSendPacket captured.
			sendPacket();
		}
	}

	// 通信エラー: メンテナンスならメンテナンス画面, それ以外はリトライかエラーページ
	protected void handleRequestError(AsyncRequestError err, string errorPageJson = null)
	{
		webController.ShowAsyncRequestErrorDialog(err, (ErrorDialogService.ButtonResult btn) =>
		{
			// Maintenance is checked before the button. It always closes the request and moves to
			// the maintenance page, whichever button was pressed.
			if (CheckMaintenancePage(err))
			{
				closeSendPacket();
			}
			else if (btn == ErrorDialogService.ButtonResult.Retry)
			{
				retrySendPacket();
			}
			else
			{
				closeSendPacket();
				webController.ErrorPage(errorPageJson);
			}
		});
	}

	public static bool isMaintenance(AsyncRequestError err)
	{
		return err == AsyncRequestError.ServerMaintenance;
	}

	protected bool CheckMaintenancePage(AsyncRequestError err)
	{
		if (isMaintenance(err))
		{
			webController.MaintenancePage();
			return true;
		}
		return false;
	}
	#endregion

	#region delay
	protected void startDelayExec(float seconds, Action action)
	{
		StartCoroutine(delayExec(seconds, action));
	}

	protected void recordCurrentTime()
	{
		recordedTime = Time.time;
	}

	// recordCurrentTime からの経過で待つ
	protected void startRecordDelayExec(float seconds, Action action)
	{
		// Example: recorded at 10.0 with seconds 2 and now 11.5 gives a 0.5 s wait. If the time
		// has already passed, the wait is negative and the action runs inside this call, without
		// waiting a frame.
		startDelayExec(recordedTime + seconds - Time.time, action);
	}

	private IEnumerator delayExec(float seconds, Action action)
	{
		float end = Time.time + seconds;
		// Polls once per frame against Time.time, which is scaled time, so the delay follows
		// Time.timeScale and ends on the first frame at or past the end time.
		while (Time.time < end)
		{
			yield return null;
		}
		action();
	}
	#endregion
}
