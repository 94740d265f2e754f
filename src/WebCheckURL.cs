/*
 * Checks whether a URL is reachable by sending a HEAD request with WebRequest.BeginGetResponse. A
 * Context object carries the request, callback and timeout through AsyncState. The handleResponse
 * coroutine polls each frame until the request completes or the timeout passes, then calls
 * recieveResponse. That method ends the request and maps the HTTP status or WebException to an
 * ExistResult. Failures while creating or starting the request are reported to the callback at
 * once.
 */
using System;
using System.Collections;
using System.Net;
using UnityEngine;

public class WebCheckURL : MonoBehaviour
{		
	private const int timeoutSeconds = 10;
	
	public enum ExistResult{
		Error = -1,
		NotFound = 0, //404
		Exist = 1,  //200
	}
	
	/// <summary>
	/// 指定URLにアクセス可能か確認
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="callback">Exist: true, error/notfound: false</param>
	public void IsExistUrlAsync( string url, Action< bool > callback )
	{
		// Uses the default 10-second timeout. Only Exist maps to true; NotFound and Error both
		// give false.
		IsExistUrlAsync( url, new Action<ExistResult>( result => callback( result == ExistResult.Exist ) ), timeoutSeconds );
	}
	
	/// <summary>
	/// 指定URLにアクセス可能か確認
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="callback">Exist, NotFound, Error のEnum</param>
	/// <param name="timeout">タイムアウトする秒数</param>
	public void IsExistUrlAsync( string url, Action< ExistResult > callback, int timeout)
	{
		try {
			var request = createRequest( url );
			var cxt = new Context();
			cxt.request = request;
			cxt.callback = callback;
			cxt.timeout = timeout;
			// cxt goes in as the state object so handleResponse and recieveResponse can recover it
			// from AsyncState.
			var reuslt = request.BeginGetResponse( null, cxt );
			StartCoroutine( handleResponse( reuslt ) );
		} catch( WebException e ) {
			callback( GetWebExceptionResult( e ) );
		} catch( Exception ) {
			callback( ExistResult.Error );
		}
	}
	
	private WebRequest createRequest( string url )
	{
		var req = WebRequest.Create(url);
		// HEAD asks only for the status and headers, not the body.
		req.Method = "HEAD";
		req.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Revalidate);
		return req;
	}
	
	private IEnumerator handleResponse( System.IAsyncResult result )
	{
		var elapsed = 0f;
		var context = (Context)result.AsyncState;
		// elapsed adds Time.deltaTime, so the timeout is measured in scaled game seconds, one
		// frame at a time.
		while( !result.IsCompleted ) {	
			if( elapsed >= context.timeout ) {
				// After Abort the loop exits and recieveResponse still runs. Its EndGetResponse
				// outcome then goes through the exception mapping, which gives Error unless the
				// status is ProtocolError or Success.
				context.request.Abort();	// タイムアウト...
				break;
				}
			yield return null;
			elapsed += Time.deltaTime;
			}
		recieveResponse( result );
	}
		
	private void recieveResponse( IAsyncResult result )
	{
		var context = (Context)result.AsyncState;
		System.Net.WebResponse resp = null;
		try {
			resp = context.request.EndGetResponse( result );
			// A response that is not HTTP, such as one for a file URL, counts as Exist.
			if( resp is HttpWebResponse ) {
				var httpResp = resp as HttpWebResponse;
				context.callback( GetHttpStatusResult( httpResp.StatusCode ) );
			} else {
				context.callback( ExistResult.Exist );
			}
		} catch( WebException e ) {
			context.callback( GetWebExceptionResult( e ) );
		} catch( Exception ) {
			context.callback( ExistResult.Error );
		} finally {
			if ( resp != null) resp.Close();
		}
	}
	
	private ExistResult GetWebExceptionResult( WebException ex )
	{
		var status = ex.Status;
		
		// A ProtocolError carries the server's response, so the status code can still be told
		// apart, for example a 404 becomes NotFound.
		if( status == WebExceptionStatus.ProtocolError ){
			var resp = ex.Response;
			if( resp is HttpWebResponse ) {
				var httpResp = resp as HttpWebResponse;
				return GetHttpStatusResult( httpResp.StatusCode );
			}
			
		} else if( status == WebExceptionStatus.Success ) {
			return ExistResult.Exist;
		}
		return ExistResult.Error;
	}
	
	private ExistResult GetHttpStatusResult( System.Net.HttpStatusCode status )
	{
		// 403 is treated the same as 404.
		if(   status == HttpStatusCode.NotFound
		   || status == HttpStatusCode.Forbidden)
		{
			return ExistResult.NotFound;
		}

		// Any status below 400, such as 200 or 304, counts as Exist. The rest, such as 500, give
		// Error.
		if(   status < HttpStatusCode.BadRequest )
		{
			return ExistResult.Exist;
		}

		return ExistResult.Error;
	}
	
	/// <summary>
	/// Per-request state passed through IAsyncResult.AsyncState.
	/// </summary>
	class Context {
		public WebRequest request;
		public Action< ExistResult > callback;
		public float timeout;
	}
}
