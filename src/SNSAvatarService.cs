/*
 * Base class for SNS avatar providers. Subclasses implement fetching the user ID, the picture URL,
 * or both with the texture for an SNSType, plus logout and userid2texture; the one-argument
 * overloads always pass FACEBOOK. url2texture is shared by all providers: it downloads a URL on a
 * coroutine of this component and returns the texture or Unknown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class SNSAvatarService : MonoBehaviour
{
	/// <summary>
	/// Kept out of serialization, so it holds only what code assigns at runtime, such as a picture
	/// size query.
	/// </summary>
	[NonSerialized] public string option; // use only request

	public enum SNSType
	{
		FACEBOOK, TWITTER,
	}

	public abstract void requestUserid(SNSType snsstype, AsyncCallback<string> callbackS_);

	public void requestUserid(AsyncCallback<string> callbackS_)
	{
		requestUserid(SNSType.FACEBOOK, callbackS_);
	}

	public abstract void requestURL(SNSType snsstype, AsyncCallback<string> callbackS_);

	public void requestURL(AsyncCallback<string> callbackS_)
	{
		requestURL(SNSType.FACEBOOK, callbackS_);
	}

	/// <summary>
	/// Result of requestAll: the user ID, the picture URL and the downloaded texture.
	/// </summary>
	public class SNSAvatarPack
	{
		public string userid;
		public string url;
		public Texture texture;

		public SNSAvatarPack(string userid_, string url_, Texture texture_)
		{
			userid = userid_;
			url = url_;
			texture = texture_;
		}
	}

	public abstract void requestAll(SNSType snsstype, AsyncCallback<SNSAvatarPack> callbackP);

	public void requestAll(AsyncCallback<SNSAvatarPack> callbackP)
	{
		requestAll(SNSType.FACEBOOK, callbackP);
	}


	public void url2texture(string url, AsyncCallback<Texture2D> callbackT)
	{
		StartCoroutine(url2texture_(url, callbackT));
	}
	
	/// <summary>
	/// Static, so it depends only on its arguments; a load error and a missing texture both report
	/// Unknown with a null texture.
	/// </summary>
	private static IEnumerator url2texture_(string url, AsyncCallback<Texture2D> callbackT)
	{
		var www = new WWW(url);
		yield return www;
		
		if(!String.IsNullOrEmpty(www.error))
		{
			callbackT(null, AsyncRequestError.Unknown);
		}
		else if(www.texture == null)
		{
			callbackT(null, AsyncRequestError.Unknown);
		}
		else
		{
			callbackT(www.texture, AsyncRequestError.Success);
		}
	}

	public abstract void logout();

	public abstract void userid2texture(string userid, AsyncCallback<Texture2D> callbackT);

	/// <summary>
	/// Conditional("DEBUG") removes calls to these helpers from builds without DEBUG defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")] private static void PRINTs(string s) {
	}
	[System.Diagnostics.Conditional("DEBUG")] protected void PRINT(string s) {
	}
	[System.Diagnostics.Conditional("DEBUG")] protected void MWARN(string s) {
	}		
	[System.Diagnostics.Conditional("DEBUG")] protected void MPRINT(string s) {
	}	
}
