/*
 * Test case that sends one POST through an HttpWebRequestService added at Start, with a custom
 * header and JSON accept and content types. On NoError it reads the whole response body as UTF-8
 * and calls Success. Any error calls Fail.
 */
using System.IO;
using MiniJSON;
using System.Text;
using UnityEngine;

public class ValvanorHttpWebRequestTest : ValvanorTestCase {
	private HttpWebRequestService	webRequestService = null;
	// Use this for initialization
	private	void Start ()
	{
		// This is a static flag, set on the class before the component is added, so it applies to
		// every instance.
		HttpWebRequestService.checkExtServerCertificateValidation = true;
		webRequestService = gameObject.AddComponent<HttpWebRequestService>();
		HttpWebRequestService.RequestContext req = new HttpWebRequestService.RequestContext();
		req.url = "http://dev-pc.example/dumpheader.php";
		req.method = HttpWebRequestService.RequestMethod.POST;
		// A new byte array is zero-filled, so the body is 100 zero bytes.
		req.postData = new byte[100];
		req.customHeaders.Add("X-iNu-Application-Platform", "bbbb");
		req.accept = "application/json; charset=utf-8";
		req.contentType = "application/json; charset=utf-8";
		webRequestService.Request(req, (HttpWebRequestService.ResultContext result, AsyncRequestError err) => {
			if (err == AsyncRequestError.NoError) {
				Encoding enc = System.Text.Encoding.GetEncoding("UTF-8");
				var receiveStream = result.response.GetResponseStream();
				var sr = new StreamReader(receiveStream, enc);
				var sourceCode = sr.ReadToEnd();
				Success();
			}
			else {
				Fail();
			}
		});
	}

	// Update is called once per frame
	private	void Update () {
	}
}
