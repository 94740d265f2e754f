/*
 * Builds the URLs for asset bundles. Request must be called first: it computes the debug and local
 * base paths for the current platform, creates the server proxy and sets isValidDownloadPath.
 * Before that, GetAssetBundleURL returns null. When a URL is built, a local path takes precedence
 * over a debug path, which takes precedence over the server URL.
 */
using UnityEngine;
using System;
using System.IO;

public class AssetBundlePathService : MonoBehaviour, IAsyncRequest<object, object>
{
	public bool isDebugPathUsed;
	public bool isValidDownloadPath;

	private string debugDownloadBasePath;
	private string localLoadBasePath;
	private AssetBundleProxy proxy;

	private static string serverVersion = "00100";	//非減算、01.00
	private static string serverKey = "YOUR_SERVER_KEY";

	/// <summary>
	/// デバッグパス
	/// </summary>
	public static string debugExportPath{ get{return Path.Combine(Application.streamingAssetsPath, "Debug"); }}

	/// <summary>
	/// デプロイ時のアップロード先
	/// </summary>
	public static string GetDeployExportPath(Region region){return Path.Combine(Application.dataPath, "GARRIREXRacing/AssetBundle/Deploy/" + region.ToString());} 

	/// <summary>
	/// バージョンチェック時のアップロード先
	/// </summary>
	public static string GetVersionCheckExportPath(Region region){return Path.Combine(Application.dataPath, "GARRIREXRacing/AssetBundle/Version/" + region.ToString()); }

	/// <summary>
	/// ローカルアセットバンドルパス
	/// </summary>
	public static string localExportPath{get{return Path.Combine(Application.streamingAssetsPath, "AssetBundle"); }}

	public void Request(object req, AsyncCallback<object> callback)
	{
		this.debugDownloadBasePath = debugExportPath;
		if(Application.platform == RuntimePlatform.Android){
			this.debugDownloadBasePath = Path.Combine(this.debugDownloadBasePath, this.platformFolder);
			this.localLoadBasePath = Path.Combine(localExportPath, this.platformFolder);
		}
		else{
			this.debugDownloadBasePath = "file:///" + Path.Combine(this.debugDownloadBasePath, this.platformFolder);
			this.localLoadBasePath = "file:///" + Path.Combine(localExportPath, this.platformFolder);
		}

		this.proxy = new AssetBundleProxy(GARRIREXRacingServerPath.assetBundle, null, AssetBundlePathService.serverVersion, AssetBundlePathService.serverKey, null);

		isValidDownloadPath = true;
		if(callback != null)
		{
			callback.Invoke(null, AsyncRequestError.Success);
		}
	}

	/// <summary>
	/// URL作成.
	/// </summary>
	public string GetAssetBundleURL(string filename, bool local = false)
	{
		if (!this.isValidDownloadPath)
		{	
			// Null until Request has run.
			return null;
		}

		// ローカル時パス作成.
		if (local)
		{
			return this.localLoadBasePath + "/" + filename;
		}

		// デバッグ時パス作成.
		if (isDebugPathUsed)
		{
			return this.debugDownloadBasePath + "/" + filename;
		}
		else
		{
			// The datetime query comes from the current clock, so requests made at different times
			// get different query strings.
			string url = string.Format("{0}?datetime={1}", proxy.GetAssetBundleURL(filename), DateTime.Now.ToFileTime());
			return url;
		}
	}

	/// <summary>
	/// プラットフォーム別のフォルダ取得
	/// </summary>
	/// <returns></returns>
	private string platformFolder
	{
		// Unlisted platforms return an empty string, which leaves the base path unchanged in
		// Path.Combine.
		get
		{
			string folder = string.Empty;
			switch(Application.platform)
			{
			case RuntimePlatform.WindowsWebPlayer:
			case RuntimePlatform.OSXWebPlayer:
				folder = "WebPlayer";
				break;
			case RuntimePlatform.WindowsEditor:
			case RuntimePlatform.WindowsPlayer:
				folder = "StandaloneWindows";
				break;
			case RuntimePlatform.OSXPlayer:
			case RuntimePlatform.OSXEditor:
				folder = "StandaloneOSXIntel";
				break;
			case RuntimePlatform.IPhonePlayer:
				folder = "iPhone";
				break;
			case RuntimePlatform.Android:
				folder = "Android";
				break;
			default:
				break;
			}
			return folder;
		}
	}

}
