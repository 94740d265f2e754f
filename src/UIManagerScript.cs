/*
 * Routes JSON messages from the web page to the handler registered for their eventID, keeping at
 * most one handler per ID. A message that does not parse, has no eventID or names an unregistered
 * ID does not reach any handler. Instead, a WebViewErrorCode goes to ErrorHandler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dispatches the page's messages {"eventID":"...","args":{...}} to the handlers the HC scripts
/// registered under their event IDs.
/// </summary>
public class UIManagerScript : MonoBehaviour
{
	private class PageMessage
	{
		public string eventID;
		public Dictionary<string, object> args;
	}

	private static UIManagerScript instance;
	public static UIManagerScript Instance { get { return instance; } }

	// 引数は WebViewErrorCode
	public event Action<int> ErrorHandler;

	private Dictionary<string, Action<IDictionary<string, object>>> eventHandlers =
		new Dictionary<string, Action<IDictionary<string, object>>>();

	void Awake()
	{
		// A second copy destroys its own GameObject, so the first instance stays the only one and
		// outlives scene loads.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// IDごとにハンドラは一つ. 同じ登録の繰り返しは上書きになる
	public void AddEventHandler(string eventID, Action<IDictionary<string, object>> handler)
	{
		eventHandlers[eventID] = handler;
	}

	public void RemoveEventHandler(string eventID, Action<IDictionary<string, object>> handler)
	{
		Action<IDictionary<string, object>> current;
		// The entry is removed only if the same delegate is still registered. A late removal
		// therefore cannot drop a newer handler that has overwritten it.
		if (eventHandlers.TryGetValue(eventID, out current) && current == handler)
		{
			eventHandlers.Remove(eventID);
		}
	}

	// ページからのメッセージ
	public void ReceiveMessage(string message)
	{
		PageMessage pageMessage;
		try
		{
			pageMessage = JsonHelper.Deserialize<PageMessage>(message);
		}
		catch (Exception)
		{
			// A parse exception is treated like an empty message and reported as
			// WebViewMessageInvalid.
			pageMessage = null;
		}

		if (pageMessage == null || pageMessage.eventID == null)
		{
			RaiseError(WebViewErrorCode.WebViewMessageInvalid);
			return;
		}

		Action<IDictionary<string, object>> handler;
		if (!eventHandlers.TryGetValue(pageMessage.eventID, out handler))
		{
			RaiseError(WebViewErrorCode.WebViewEventNotFound);
			return;
		}

		// A missing args value becomes an empty dictionary, so handlers never receive null.
		handler(pageMessage.args ?? new Dictionary<string, object>());
	}

	public void RaiseError(WebViewErrorCode code)
	{
		// With no subscriber, the error is dropped silently.
		if (ErrorHandler != null)
		{
			ErrorHandler((int)code);
		}
	}
}
