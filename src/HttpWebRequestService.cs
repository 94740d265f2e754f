using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using UnityEngine;

/// <summary>
/// HTTP requests through System.Net, sent off the main thread. Any HTTP answer, whatever its
/// status, is a transport success with the response; only a failure to get an answer is an error.
/// Callbacks run on the main thread, from Update.
/// </summary>
public class HttpWebRequestService : MonoBehaviour
{
	public enum RequestMethod
	{
		GET,
		POST,
	}

	public class RequestContext
	{
		public string url;
		public RequestMethod method;
		public string accept;
		public string contentType;
		public Dictionary<string, string> customHeaders = new Dictionary<string, string>();
		public byte[] postData;
	}

	public class ResultContext
	{
		public HttpWebResponse response;
	}

	/// <summary>
	/// When set, an https server certificate that the system does not trust is still accepted if
	/// it is one of the certificates added by AddTrustServerCertificate.
	/// </summary>
	public static bool checkExtServerCertificateValidation;

	private static List<X509Certificate2> trustServerCertificates = new List<X509Certificate2>();

	private Queue<Action> finished = new Queue<Action>();

	/// <summary>
	/// der is a DER-encoded certificate; an empty array adds nothing.
	/// </summary>
	public static void AddTrustServerCertificate(byte[] der)
	{
		if (der == null || der.Length == 0)
		{
			return;
		}
		lock (trustServerCertificates)
		{
			trustServerCertificates.Add(X509CertificateLoader.LoadCertificate(der));
		}
	}

	public void Request(RequestContext ctx, AsyncCallback<ResultContext> callback)
	{
		ThreadPool.QueueUserWorkItem(_ =>
		{
			var result = new ResultContext();
			AsyncRequestError err = Send(ctx, result);
			lock (finished)
			{
				finished.Enqueue(() =>
				{
					if (callback != null)
					{
						callback(result, err);
					}
				});
			}
		});
	}

	private static AsyncRequestError Send(RequestContext ctx, ResultContext result)
	{
		try
		{
			var req = (HttpWebRequest)WebRequest.Create(ctx.url);
			req.Method = ctx.method.ToString();
			if (ctx.accept != null)
			{
				req.Accept = ctx.accept;
			}
			if (ctx.contentType != null)
			{
				req.ContentType = ctx.contentType;
			}
			foreach (var header in ctx.customHeaders)
			{
				req.Headers.Add(header.Key, header.Value);
			}
			req.ServerCertificateValidationCallback = ValidateServerCertificate;
			if (ctx.postData != null)
			{
				req.ContentLength = ctx.postData.Length;
				using (var stream = req.GetRequestStream())
				{
					stream.Write(ctx.postData, 0, ctx.postData.Length);
				}
			}
			result.response = (HttpWebResponse)req.GetResponse();
			return AsyncRequestError.Success;
		}
		catch (WebException e)
		{
			result.response = e.Response as HttpWebResponse;
			if (result.response != null)
			{
				return AsyncRequestError.Success;
			}
			switch (e.Status)
			{
			case WebExceptionStatus.NameResolutionFailure:
				return AsyncRequestError.HttpWebRequestNameResolutionFailure;
			case WebExceptionStatus.ConnectFailure:
				return AsyncRequestError.HttpWebRequestConnectFailure;
			case WebExceptionStatus.Timeout:
				return AsyncRequestError.HttpWebRequestTimeout;
			case WebExceptionStatus.TrustFailure:
			case WebExceptionStatus.SecureChannelFailure:
				return AsyncRequestError.HttpWebRequestTrustFailure;
			default:
				return AsyncRequestError.HttpWebRequestFaild;
			}
		}
		catch (Exception)
		{
			return AsyncRequestError.HttpWebRequestFaild;
		}
	}

	private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
	{
		if (errors == SslPolicyErrors.None)
		{
			return true;
		}
		if (!checkExtServerCertificateValidation || certificate == null)
		{
			return false;
		}
		lock (trustServerCertificates)
		{
			foreach (var trusted in trustServerCertificates)
			{
				if (trusted.Equals(certificate))
				{
					return true;
				}
			}
		}
		return false;
	}

	void Update()
	{
		while (true)
		{
			Action done;
			lock (finished)
			{
				if (finished.Count == 0)
				{
					return;
				}
				done = finished.Dequeue();
			}
			done();
		}
	}
}
