/*
 * Provides SNS avatar data from Facebook on Android through the Prime31 plugin. A request stores
 * the caller's callback, logs in with the email read permission if no session is valid, and
 * otherwise goes straight to a graph request for "me"; FacebookManager's login events resume the
 * flow after a login. The reply's id is returned as the user ID, or turned into a picture URL when
 * needURL is set. Only one callback is held at a time, so a new request replaces the previous one.
 */
using System;
using UnityEngine;
using Prime31;
using System.Collections.Generic;


public class SNSAvatarFacebookAndroid : SNSAvatarService
{
	/// <summary>
	/// Static, so the last fetched ID is shared by all instances.
	/// </summary>
	private static string userid;
	
	private AsyncCallback<string> callbackS;
	
	/// <summary>
	/// Set while a login started by request is pending, so sessionOpened runs the graph request
	/// only for that login.
	/// </summary>
	private bool requesting = false;
	/// <summary>
	/// Chooses what graph_request passes back: false returns the raw ID, true the picture URL.
	/// </summary>
	private bool needURL = false;

	void Awake()
	{
		// Query string that userid2url appends to every picture URL.
		option = "width=128&height=128";
	}
	
	
	void completionHandler(string error, object result)
	{
		if (error != null)
		{
		}
		else
		{
			Utils.logObject(result);
		}
	}
	
	
	void Start()
	{
		// listen to some events so we can see what is going on
		FacebookManager.sessionOpenedEvent       += sessionOpened;
		FacebookManager.loginFailedEvent         += loginFailed;
		
		// Starts with a no-op callback, so login events that arrive before any request call
		// nothing.
		callbackS = callbackS_dummy;
	}
	
	void OnDestroy()
	{
		FacebookManager.sessionOpenedEvent       -= sessionOpened;
		FacebookManager.loginFailedEvent         -= loginFailed;
	}
	
	void OnEnable()
	{
		var obj = new GameObject("hoge");
		GameObject.DestroyImmediate(obj);
	}
	
	void OnDisable()
	{
		//NOOP
	}
	
	private void request(AsyncCallback<string> callbackS_)
	{
		callbackS = callbackS_;
		
		if(!FacebookAndroid.isSessionValid())
		{
			string[] permissions = new string[]{"email"};
			requesting = true;
			FacebookAndroid.loginWithReadPermissions(permissions);
			return ;
		}
		graph_request();
	}
	
	public override void requestUserid(SNSAvatarService.SNSType snsstype, AsyncCallback<string> callbackS_)
	{
		needURL = false;
		request(callbackS_);
	}
	
	public override void requestURL(SNSAvatarService.SNSType snsstype, AsyncCallback<string> callbackS_)
	{
		needURL = true;
		request(callbackS_);
	}

	public override void requestAll(SNSAvatarService.SNSType snsstype, AsyncCallback<SNSAvatarService.SNSAvatarPack> callbackP)
	{
		requestUserid(snsstype, (userid, err2) =>
		{
			if(err2 == AsyncRequestError.Success)
			{
				// The picture URL is rebuilt from the ID and downloaded through the global avatar
				// service; the download's error becomes the pack's error.
				var url  = userid2url(userid);
				GARRIREXRacing.service.snsAvatarService.url2texture(url, (tex, err3)=> 
				{
					callbackP(new SNSAvatarPack(userid, url, tex), err3);
				});
			}
			else
			{
				callbackP(null, err2);
			}
		});
	}
	
	
	// When session Opened
	private void sessionOpened()
	{
		// A session that opened but is not valid reports SNSAvatarSessionOpenedButInvalid, even
		// when no request was waiting.
		if(!FacebookAndroid.isSessionValid())
		{
			callbackS(string.Empty, AsyncRequestError.SNSAvatarSessionOpenedButInvalid);
		}
		else if(requesting)
		{
			// GET MY INFOMATION
			graph_request();
		}
		requesting = false;
	}
	
	// When session Opened Failed
	private void loginFailed(P31Error p31err)
	{
		callbackS(string.Empty, AsyncRequestError.SNSAvatarLoginFailed);
		requesting = false;
	}

	private void graph_request()
	{
		Facebook.instance.graphRequest( "me", HTTPVerb.GET, (error, obj) =>
		{
			if(error != null)
			{
				FacebookAndroid.logout();
				callbackS(string.Empty, AsyncRequestError.SNSAvatarGraphRequestError);
				return ;
			}
			if(obj == null)
			{
				callbackS(string.Empty, AsyncRequestError.SNSAvatarGraphRequestNullObj);
				return;
			}
			// The reply is read as a dictionary and must hold an "id" key; without it the request
			// reports SNSAvatarGraphRequestNoUserid.
			var dict = obj as Dictionary<string, object>;
			if(!dict.ContainsKey("id"))
			{
				callbackS(string.Empty, AsyncRequestError.SNSAvatarGraphRequestNoUserid);
				return;
			}
			userid = dict["id"].ToString();
			var retStr = needURL ? userid2url(userid) : userid;
			callbackS(retStr, AsyncRequestError.Success);
		});
	}


	public override void userid2texture(string userid, AsyncCallback<Texture2D> callbackT)
	{
		url2texture(userid2url(userid), callbackT);
	}
	
	private string userid2url(string userid)
	{
		// For example, ID 42 gives the path "42/picture?width=128&height=128" after the graph host
		// prefix.
		return "http://graph.facebook.com/" + userid + "/picture?" + option;
	}

	private void callbackS_dummy(string url, AsyncRequestError err)
	{
		
	}

	public override void logout()
	{
		FacebookAndroid.logout();
	}
}
