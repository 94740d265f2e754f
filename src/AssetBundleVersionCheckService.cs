using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the version table of the CDN's asset bundles. Needs assetBundlePath.Request first.
/// </summary>
public class AssetBundleVersionCheckService : MonoBehaviour, IAsyncRequest<object, object>
{
	/// <summary>
	/// The table lies next to the bundles, at GetAssetBundleURL(versionFileName), as JSON:
	/// {"&lt;bundle file name&gt;":{"version":1,"crc":"0"}, ...}
	/// </summary>
	public const string versionFileName = "version.json";

	/// <summary>
	/// null until a check has succeeded.
	/// </summary>
	public AssetBundleVersionScript version;

	public void Request(object req, AsyncCallback<object> callback)
	{
		StartCoroutine(RequestCoroutine(callback));
	}

	private IEnumerator RequestCoroutine(AsyncCallback<object> callback)
	{
		AsyncRequestError err = AsyncRequestError.Success;
		string url = GARRIREXRacing.service.assetBundlePath.GetAssetBundleURL(versionFileName);
		if (url == null)
		{
			err = AsyncRequestError.AssetBundlePathServiceNotFound;
		}
		else
		{
			var www = new WWW(url);
			yield return www;
			if (!string.IsNullOrEmpty(www.error))
			{
				err = AsyncRequestError.AssetBundleVersionCheckFaild;
			}
			else
			{
				try
				{
					var checkedVersion = new AssetBundleVersionScript();
					checkedVersion.table = JsonHelper.Deserialize<Dictionary<string, AssetBundleVersionScript.Version>>(www.text);
					if (checkedVersion.table == null)
					{
						err = AsyncRequestError.AssetBundleVersionCheckFaild;
					}
					else
					{
						version = checkedVersion;
					}
				}
				catch (System.Exception)
				{
					err = AsyncRequestError.AssetBundleVersionCheckFaild;
				}
			}
			www.Dispose();
		}
		if (callback != null)
		{
			callback(null, err);
		}
	}

	/// <summary>
	/// Marks every cached bundle of the table as used, so the cache's expiration does not drop it.
	/// </summary>
	public void TouchChachedAssetBundle()
	{
		if (version == null)
		{
			return;
		}
		foreach (var pair in version.table)
		{
			string url = GARRIREXRacing.service.assetBundlePath.GetAssetBundleURL(pair.Key);
			if (url != null)
			{
				Caching.MarkAsUsed(url, pair.Value.version);
			}
		}
	}
}
