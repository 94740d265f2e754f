/*
 * Handles the web page's OnApiCall UI event by reading a query path from its arguments, sending it
 * to the server as a view API request and passing the response JSON to the next web page. The
 * handler is registered with the UI manager only while the component is enabled. A request goes
 * through openSendPacket, which calls sendApiCallPacket, and the reply arrives in
 * callbackApiCallPacket.
 */
using UnityEngine;
using System.Collections.Generic;
using JalvoDex.Protocol;

public class HCApiCallScript : htmlControllerBase
{
	private const string eventIDApiCall = "OnApiCall";

	private void OnApiCall(IDictionary<string, object> args)
	{
		this.OnUIEventHandlerBase( args );

		string apiCallUrlQuery;
		// ParseString gets separate error codes for a missing query_path and for one that is not a
		// string; any exception ends the handler here, so no request is sent.
		try {
			ParseStringErrCodes codes;
			codes.KeyNotFound = WebViewErrorCode.ApiCallQueryPathNotFound;
			codes.InvalidCast = WebViewErrorCode.ApiCallQueryPathInvalidCast;

			apiCallUrlQuery = this.ParseString( args, "query_path", codes );
		} catch (System.Exception) {
			return;
		}

		requestApiCall( apiCallUrlQuery );
	}

	private void requestApiCall( string path )
	{
		JalvoDex.Protocol.ViewApiCall.Request request = new JalvoDex.Protocol.ViewApiCall.Request ();
		request.urlQuery = path;

		this.openSendPacket (request, this.sendApiCallPacket);
	}

	private void sendApiCallPacket( JalvoDex.Protocol.ViewApiCall.Request request )
	{
		GARRIREXRacing.service.bsConnection.ViewApiCall(request, this.callbackApiCallPacket);
	}

	private void callbackApiCallPacket(JalvoDex.Protocol.ViewApiCall.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Success) {
			this.closeSendPacket ();
			//-------------------------------------------------------------------
			// APIコールレスポンスの受け渡し
			//-------------------------------------------------------------------
			webController.NextPage ( response.responseJson );
		} else {
			this.handleRequestError (err);
		}
	}

	void OnEnable()
	{
		this.AddEventHandler();
	}

	void OnDisable()
	{
		this.RemoveEventHandler();
	}

	public override void AddEventHandler()
	{
		UIManagerScript uiScript = UIManagerScript.Instance;

		uiScript.AddEventHandler(eventIDApiCall, this.OnApiCall);
	}

	public override void RemoveEventHandler()
	{
		UIManagerScript uiScript = UIManagerScript.Instance;

		uiScript.RemoveEventHandler(eventIDApiCall, this.OnApiCall);
	}
}
