/*
 * Wraps a single web view that lives across scene loads. Awake keeps the first instance, destroys
 * any later one, and then creates the view with message, error and load callbacks. LoadURL records
 * the requested URL and sets State to Loading. The load callback moves State to Finished only for
 * that URL, while the error callback sets Error and reports WebViewLoadError to UIManagerScript.
 * Page messages are passed to UIManagerScript.Instance unchanged.
 */
using UnityEngine;

/// <summary>
/// The one web view of the game (gree WebViewObject). It outlives the scenes; page messages go to
/// UIManagerScript.
/// </summary>
public class UIWebViewScript : MonoBehaviour
{
	public enum WebViewState
	{
		None,
		Loading,
		Finished,
		Error,
	}

	private const string blankURL = "about:blank";

	private static UIWebViewScript instance;
	public static UIWebViewScript Instance { get { return instance; } }

	private WebViewObject webViewObject;
	private string loadingURL;

	public WebViewState State { get; private set; }
	public bool IsLoading { get { return State == WebViewState.Loading; } }
	public bool IsVisible { get { return webViewObject.GetVisibility(); } }

	void Awake()
	{
		// シーンに置かれた2つ目以降は破棄
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		webViewObject = gameObject.AddComponent<WebViewObject>();
		webViewObject.Init(onMessage, false, onError, onLoaded);
	}

	public void LoadURL(string url)
	{
		State = WebViewState.Loading;
		// Kept so that onLoaded ignores pages requested earlier: load A, then B, and A finishing
		// late leaves State at Loading until B finishes.
		loadingURL = url;
		webViewObject.LoadURL(url);
	}

	public void LoadBlankHTML()
	{
		LoadBlankHTML(true);
	}

	public void LoadBlankHTML(bool visible)
	{
		LoadURL(blankURL);
		SetVisibility(visible);
	}

	public void CallJavaScript(string js)
	{
		webViewObject.EvaluateJS(js);
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		webViewObject.SetMargins(left, top, right, bottom);
	}

	public void SetTransparent(bool transparent)
	{
		webViewObject.SetTransparent(transparent);
	}

	// 非表示ならActiveもfalseになる
	public void SetVisibility(bool visible)
	{
		webViewObject.SetVisibility(visible);
		// Hiding also deactivates this GameObject, so its components stop updating until
		// SetVisibility(true) is called.
		gameObject.SetActive(visible);
	}

	public void SwitchHWAccelerated()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass rootViewInfoClass = new AndroidJavaClass("net.gree.unitywebview.RootViewInfo");
			rootViewInfoClass.CallStatic("switchHWAccelerated");
		}
	}

	private void onMessage(string message)
	{
		UIManagerScript.Instance.ReceiveMessage(message);
	}

	private void onError(string message)
	{
		State = WebViewState.Error;
		UIManagerScript.Instance.RaiseError(WebViewErrorCode.WebViewLoadError);
	}

	// 最後に要求したページの読み込み完了で Finished
	private void onLoaded(string url)
	{
		if (url == loadingURL)
		{
			State = WebViewState.Finished;
		}
	}
}
