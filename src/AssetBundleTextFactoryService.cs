/*
 * Loads the localized text table for one language. Unless debug paths are in use, it looks up the
 * bundle's version and CRC in the version-check service. It then asks AssetBundleLoadService to
 * download the bundle and deserializes the bundle's main TextAsset from JSON into a string
 * dictionary for the callback. It relies on sibling components on the same GameObject. Failures go
 * to the callback with textDic left null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleTextFactoryService : MonoBehaviour, IAsyncRequest<AssetBundleTextFactoryService.RequestContext,AssetBundleTextFactoryService.ResultContext>
{
	public class RequestContext{
		public GameLanguage.Language language;
	}

	public class ResultContext{
		public Dictionary<string, string> textDic;
	}

	public AssetBundleTextFactoryService()
	{
	}

	public void Request(RequestContext requestContext, AsyncCallback<ResultContext> callback)
	{
		var loadService = gameObject.GetComponent<AssetBundleLoadService>();
		var versionCheckService = gameObject.GetComponent<AssetBundleVersionCheckService>();
		var pathService = gameObject.GetComponent<AssetBundlePathService>();
		
		var result = new ResultContext();

		// These stay 0 when debug paths are used.
		var assetVersion = 0;
		var assetCRC = 0u;
		string filename = null;

		if(pathService == null && callback != null)
		{
			callback(result, AsyncRequestError.AssetBundlePathServiceNotFound);
			return;
		}

		if(pathService.isDebugPathUsed == false)
		{
			filename = GetFilename(requestContext.language);

			if(versionCheckService == null && callback != null)
			{
				callback(result, AsyncRequestError.AssetBundleVersionCheckServiceNotFound);
				return;
			}

			if(versionCheckService.version == null && callback != null)
			{
				callback(result, AsyncRequestError.AssetBundleVersionCheckFaild);
				return;
			}

			if(versionCheckService.version.table.ContainsKey(filename) == false)
			{
				versionCheckService.version.PrintVersion();
				if(callback != null){
					callback(result, AsyncRequestError.AssetBundleVersionCheckNotFound);
					return;
				}
			}
			
			assetVersion = versionCheckService.version.table[filename].version;
			// If the CRC string does not parse, TryParse leaves assetCRC at 0.
			uint.TryParse(versionCheckService.version.table[filename].crc, out assetCRC);
		}

		var loadServiceRequest = new AssetBundleLoadService.RequestContext();
		// The URL comes from the global service's path component rather than the pathService found
		// above. It is null if that global component is unset.
		loadServiceRequest.url = MakeDownloadURL(requestContext.language);
		loadServiceRequest.assetVersion = assetVersion;
		loadServiceRequest.crc = assetCRC;
		loadService.Request(loadServiceRequest
		                    , delegate(AssetBundleLoadService.ResultContext mainContext, AsyncRequestError mainErr)
		{
			if (mainErr == AsyncRequestError.Success)
			{
				// The bundle's main asset must be a TextAsset holding a JSON object of string keys
				// and values.
				var textAsset = mainContext.assetBundle.mainAsset as TextAsset;
				result.textDic = JsonHelper.Deserialize<Dictionary<string, string>>(textAsset.text);
				if (callback != null)
				{
					callback(result, mainErr);
				}
			}
			else
			{
				if (callback != null)
				{
					callback(result, mainErr);
				}
			}
		});
	}

	protected string MakeDownloadURL(GameLanguage.Language lang){
		string url = null;
		if(GARRIREXRacing.service.assetBundlePath != null){
			url = GARRIREXRacing.service.assetBundlePath.GetAssetBundleURL(GetFilename(lang));
		}
		return url;
	}

	public static string GetPostfix(GameLanguage.Language lang)
	{
		string postfix = "-" + GameLanguage.GetISO639alpha2Code(lang);
		return postfix;

	}

	/// <summary>
	/// A language whose code is "en" gives "unity-en.unity3d".
	/// </summary>
	public static string GetFilename(GameLanguage.Language lang)
	{
		string langComment = "-" + GameLanguage.GetISO639alpha2Code(lang);
		return "unity" + langComment + ".unity3d";
	}

}
