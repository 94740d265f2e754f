/*
 * Start adds an HttpWebRequestService and sends one request with a callback that does nothing;
 * OnGUI draws tex at its pixel size from the top-left when set.
 */
using UnityEngine;

public class ValvanorWebServiceTest : ValvanorTestCase {

	// Use this for initialization
	void Start ()
	{
		var reqSrv = this.gameObject.AddComponent<HttpWebRequestService>();
		var reqCtx = new HttpWebRequestService.RequestContext();
		reqCtx.url = "http://devpc.example/game/busyloop.php";
		
		reqSrv.Request(
			reqCtx,
			(result, err )=> {
			});
	}
	
	Texture2D tex;
	
	void OnGUI ()
	{
		if (tex != null) {
			GUI.DrawTexture(new Rect(0, 0, this.tex.width, this.tex.height), this.tex);
		}
	}
}
