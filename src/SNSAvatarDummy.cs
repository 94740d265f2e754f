/*
 * Implements SNSAvatarService with no social network behind it: the three request methods answer
 * at once with SNSAvatarNotSupported and an empty or null value, while userid2texture and logout
 * do nothing.
 */
using System;
using UnityEngine;
using Prime31;

//DUMMY
public class SNSAvatarDummy : SNSAvatarService {
	public override void requestUserid(SNSAvatarService.SNSType snsstype, AsyncCallback<string> callbackS)
	{
		
		callbackS(string.Empty, AsyncRequestError.SNSAvatarNotSupported);
	}
	
	public override void requestURL(SNSAvatarService.SNSType snsstype, AsyncCallback<string> callbackS)
	{
		callbackS(string.Empty, AsyncRequestError.SNSAvatarNotSupported);
	}
	
	public override void requestAll(SNSType snsstype, AsyncCallback<SNSAvatarPack> callbackP)
	{
		callbackP(null, AsyncRequestError.SNSAvatarNotSupported);
	}
	
	
	/// <summary>
	/// Never invokes callbackT, so a caller waiting on it gets no reply.
	/// </summary>
	public override void userid2texture(string userid, AsyncCallback<Texture2D> callbackT)
	{
		
	}

	public override void logout()
	{
		
	}
}
