/*
 * Connects the web view's avatar selection screen to the server. AddEventHandler binds two UI
 * events. One reads the chosen avatar id and an optional Facebook user id and sends a
 * select-avatar request. The other asks the SNS service for the Facebook user id and passes it
 * back to the page as JSON. Each request goes through openSendPacket with a send method; its
 * callback calls closeSendPacket and advances the page on success, or routes the error elsewhere.
 */
using System;
using System.Text;
using System.Collections.Generic;
using JalvoDex.Protocol;
using static JalvoDex.Protocol.AvatarsSelectAvatar;

public class HCSelectAvatarScript : htmlControllerBase
{
	private const string eventIDSelect = "OnSelectAvatar";
	private const string eventIDGetSNSAvatarInfo = "OnGetSNSAvatarInfo";
	
	#region 選択
	/// <summary>
	/// 選択押下.
	/// </summary>
	/// <param name="args">Arguments.</param>
	private void OnSelect(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

	    int idIndex;
		try{
			htmlControllerBase.ParseIntErrorCodes errorCodes_id;
			errorCodes_id.KeyNotFound   = WebViewErrorCode.SelectAvatarIdNotFound;
			errorCodes_id.InvalidCast   = WebViewErrorCode.SelectAvatarIdInvalidCast;
			errorCodes_id.Overflow      = WebViewErrorCode.SelectAvatarIdOverflow;
			// avatar_id is required. If parsing throws, the handler returns without sending a
			// request, so the page does not advance.
			idIndex = this.ParseInt(args, "avatar_id", errorCodes_id, true);
		}
		catch(Exception){
			return;
		}

		// Option
		string fbUserid;
		// facebook_user_id is optional. When it is absent, fbUserid falls back to null and the
		// request carries null.
		this.TryParseString(args, "facebook_user_id", null, out fbUserid);

		this.requestSelectAvatar(idIndex, fbUserid);

	}

	private void requestSelectAvatar(int id, string fbid){
		Request request = new Request ();
		request.avatarId = id;
		request.facebookUserId = fbid;
		// The request goes to openSendPacket together with sendSelectAvatarPacket, which makes the
		// server call whose reply arrives in callbackSelectAvatarPacket.
		this.openSendPacket<Request> (request, this.sendSelectAvatarPacket);
	}

	private void sendSelectAvatarPacket(Request request){
		GARRIREXRacing.service.bsConnection.AvatarsSelectAvatar(request, this.callbackSelectAvatarPacket);
	}

	private void callbackSelectAvatarPacket(Response response, AsyncRequestError err){
	    if (AsyncRequestError.SUCCESS == err)
		{
			closeSendPacket();

			htmlControllerBase.webController.NextPage();
		}
		else
		{
			this.handleRequestError(err);
		}
	}
	#endregion
	

	#region Facebook情報
	private void OnGetSNSAvatarInfo(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

		this.requestGetUserID(SNSAvatarService.SNSType.FACEBOOK);//とりあえずFBだけ対応
	}

	private void requestGetUserID(SNSAvatarService.SNSType type){
		GetSNSUserIDRequest request = new GetSNSUserIDRequest ();
		request.snsType = type;
		this.openSendPacket<GetSNSUserIDRequest>(request, this.sendGetUserID);
	}

	private class GetSNSUserIDRequest{
		public SNSAvatarService.SNSType snsType;
	}

	private void sendGetUserID(GetSNSUserIDRequest request){
		GARRIREXRacing.service.snsAvatarService.requestUserid(request.snsType, this.callbackGetUserID);
	}

	private void callbackGetUserID(string userid, AsyncRequestError err){
		if(AsyncRequestError.SUCCESS == err){
			this.closeSendPacket();
			
			string jsonStr = HCSelectAvatarScript.makeFacebookUserIDJson(userid);
			htmlControllerBase.webController.NextPage(jsonStr);
		}
		// Facebook特有のエラー
		else if(isSNSAvatarError(err)){
			this.closeSendPacket();
			// For the SNS-specific codes the packet is closed here and an error dialog is shown.
			// Whichever button is pressed leads to the error page, while every other error goes to
			// handleRequestError.
			htmlControllerBase.webController.ShowAsyncRequestErrorDialog(err, (ErrorDialogService.ButtonResult btn) => {
				htmlControllerBase.webController.ErrorPage();
			});
		}
		else{
			this.handleRequestError(err);
		}
	}

	/// <summary>
	/// Wraps the id in a single-key JSON object: userid 12345 gives {"facebook_user_id":"12345"}.
	/// The value is placed between the quotes as it is.
	/// </summary>
	private static string makeFacebookUserIDJson(string userid){
		StringBuilder sb = new StringBuilder(256);
		sb.Append("{");
		
		sb.Append("\"facebook_user_id\":");

		sb.Append("\"").Append(userid).Append("\"");
		
		sb.Append("}");
		
		return sb.ToString();
	}
	#endregion


	#region Helper
	/// <summary>
	/// These six codes are the ones callbackGetUserID treats as Facebook failures. Any code not
	/// listed here goes to the generic handleRequestError instead.
	/// </summary>
	private static bool isSNSAvatarError(AsyncRequestError err){
		return (AsyncRequestError.SNSAvatarNotSupported == err ||
			AsyncRequestError.SNSAvatarLoginFailed == err ||
			AsyncRequestError.SNSAvatarSessionOpenedButInvalid == err ||
			AsyncRequestError.SNSAvatarGraphRequestError == err ||
			AsyncRequestError.SNSAvatarGraphRequestNullObj == err || 
			AsyncRequestError.SNSAvatarGraphRequestNoUserid == err);
	}
	#endregion
	/// <summary>
	/// Runs each time the component is enabled: it hides the car garage and starts the main menu
	/// music.
	/// </summary>
	private void OnEnable()
	{
		htmlControllerBase.webController.displayCarGarage(false);	// 車なし
		htmlControllerBase.webController.PlayBGM(WebController.BGM.MenuMain);
	}
	#region Override
	override public void AddEventHandler()
	{
		UIManagerScript ui = UIManagerScript.Instance;
		ui.AddEventHandler(HCSelectAvatarScript.eventIDSelect, this.OnSelect);
		ui.AddEventHandler(HCSelectAvatarScript.eventIDGetSNSAvatarInfo, this.OnGetSNSAvatarInfo);
	}

	/// <summary>
	/// Unregisters the same two event ids and delegates that AddEventHandler added, so neither
	/// handler stays bound after removal.
	/// </summary>
	override public void RemoveEventHandler()
	{
		UIManagerScript ui = UIManagerScript.Instance;
		ui.RemoveEventHandler(HCSelectAvatarScript.eventIDSelect, this.OnSelect);
		ui.RemoveEventHandler(HCSelectAvatarScript.eventIDGetSNSAvatarInfo, this.OnGetSNSAvatarInfo);
	}
	#endregion Override
	
}
