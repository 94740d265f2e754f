using System.Collections;
using UnityEngine;

/// <summary>
/// GET through WWW; the callback runs on the main thread when the download is done. A plain file
/// path is read as a file URL.
/// </summary>
public class WwwRequestService : MonoBehaviour, IAsyncRequest<WwwRequestService.RequestContext, WwwRequestService.ResultContext>
{
	public class RequestContext
	{
		public string url;
		public WWWForm form;
	}

	public class ResultContext
	{
		public WWW www;
	}

	public void Request(RequestContext req, AsyncCallback<ResultContext> callback)
	{
		StartCoroutine(RequestCoroutine(req, callback));
	}

	private IEnumerator RequestCoroutine(RequestContext req, AsyncCallback<ResultContext> callback)
	{
		string url = req.url;
		if (url.IndexOf("://") < 0)
		{
			url = "file://" + url;
		}
		var result = new ResultContext();
		result.www = new WWW(url);
		yield return result.www;

		AsyncRequestError err = string.IsNullOrEmpty(result.www.error) ? AsyncRequestError.Success : AsyncRequestError.WwwRequestFaild;
		if (callback != null)
		{
			callback(result, err);
		}
	}
}
