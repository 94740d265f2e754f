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
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	// 同じIDに同じハンドラは一度だけ登録される
	public void AddEventHandler(string eventID, Action<IDictionary<string, object>> handler)
	{
		Action<IDictionary<string, object>> handlers;
		if (eventHandlers.TryGetValue(eventID, out handlers))
		{
			if (Array.IndexOf(handlers.GetInvocationList(), handler) >= 0)
			{
				return;
			}
			handler = handlers + handler;
		}
		eventHandlers[eventID] = handler;
	}

	public void RemoveEventHandler(string eventID, Action<IDictionary<string, object>> handler)
	{
		Action<IDictionary<string, object>> handlers;
		if (eventHandlers.TryGetValue(eventID, out handlers))
		{
			handlers -= handler;
			if (handlers == null)
			{
				eventHandlers.Remove(eventID);
			}
			else
			{
				eventHandlers[eventID] = handlers;
			}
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
			pageMessage = null;
		}

		if (pageMessage == null || pageMessage.eventID == null)
		{
			RaiseError(WebViewErrorCode.WebViewMessageInvalid);
			return;
		}

		Action<IDictionary<string, object>> handlers;
		if (!eventHandlers.TryGetValue(pageMessage.eventID, out handlers))
		{
			RaiseError(WebViewErrorCode.WebViewEventNotFound);
			return;
		}

		handlers(pageMessage.args ?? new Dictionary<string, object>());
	}

	public void RaiseError(WebViewErrorCode code)
	{
		if (ErrorHandler != null)
		{
			ErrorHandler((int)code);
		}
	}
}
