/*
 * Loads the single effect asset bundle and instantiates every prefab whose name contains any
 * requested effect name. Request first checks the path service. Unless debug paths are used, it
 * also takes the bundle's version and CRC from the version-check table, and a missing service or
 * entry ends the request at once with a specific error. Otherwise it records a WorkContext in
 * requestList and asks AssetBundleLoadService to load. The load callback acts only if that entry
 * is still listed, so Cancel, which removes the entry and cancels the load, suppresses the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectFactoryService : MonoBehaviour, IAsyncRequest<EffectFactoryService.RequestContext, EffectFactoryService.ResultContext> {

	public class RequestContext {
		public string[] instanceEffectNames;
	}
	
	public class ResultContext {
		public GameObject[] effectObjects;
	}
	
	protected class WorkContext {
		public RequestContext request;
		public AssetBundleLoadService.RequestContext assetBundleRequest;
	};
	
	public const string assetBundleName = "Effect.unity3d"; 
	
	private List<WorkContext> requestList = new List<WorkContext>();
	
	/// <summary>
	/// Returns true whether or not anything matched. If the same request object was queued more
	/// than once, the last match is cancelled.
	/// </summary>
	public bool Cancel( RequestContext req ) {
		AssetBundleLoadService assetBundle = GetComponent<AssetBundleLoadService>();
		
		WorkContext workToCancel = null;
		foreach( var work in requestList ) {
			if(work.request == req) {
				workToCancel = work;
			}
		}
		
		if(workToCancel != null) {
			if(assetBundle != null) {
				assetBundle.Cancel(workToCancel.assetBundleRequest);
			}
			requestList.Remove(workToCancel);
		}
		return true;
	}
	
	public void Request( RequestContext requestContext, AsyncCallback<ResultContext> callback) {
		AssetBundleLoadService loadService = GetComponent<AssetBundleLoadService>();
		AssetBundleVersionCheckService versionCheck = GetComponent<AssetBundleVersionCheckService>();
		AssetBundlePathService pathService = GetComponent<AssetBundlePathService>();
		
		ResultContext result = new ResultContext();
		// In debug-path mode, version and CRC stay zero and are sent as such.
		int assetVersion = 0;		// アセットバンドルのバージョン
		uint crc = 0;				// CRCのチェック
		string assetKey = null;
		
		// パスサービスが無ければエラーを返す
		if(pathService == null) {
			if(callback != null) {
				callback(result, AsyncRequestError.AssetBundlePathServiceNotFound);
			}
			return;
		}
		
		// デバッグでなければ
		if( !pathService.isDebugPathUsed )
		{
			assetKey = assetBundleName;
			
			// バージョンチェックサービスが無い場合は
			if(versionCheck == null) {
				if(callback != null) {
					callback(result, AsyncRequestError.AssetBundleVersionCheckServiceNotFound);
				}
				return;
			}

			// バージョンチェックしていなかったら
			if(versionCheck.version == null) {
				// ネットワークエラーで死んだとかそんな
				if(callback != null) {
					callback(result, AsyncRequestError.AssetBundleVersionCheckFaild);
				}
				return;
			}
			
			if(!versionCheck.version.table.ContainsKey(assetKey)) {
				versionCheck.version.PrintVersion();
				if(callback != null) {
					callback(result, AsyncRequestError.AssetBundleVersionCheckNotFound);
				}
				return;
			}
	
			assetVersion = versionCheck.version.table[assetKey].version;
			// uint.TryParse leaves crc at 0 when the table string is not a valid unsigned number.
			uint.TryParse( versionCheck.version.table[assetKey].crc, out crc );
		}

		// AssetBundleのロード処理
		AssetBundleLoadService.RequestContext mainRequest = new AssetBundleLoadService.RequestContext();
		mainRequest.url		 	= MakeDownloadURL();
		mainRequest.assetVersion= assetVersion;
		mainRequest.crc		 	= crc;
		
		WorkContext work = new WorkContext();
		work.request = requestContext;
		work.assetBundleRequest = mainRequest;
		requestList.Add(work);
		
		loadService.Request( mainRequest, (AssetBundleLoadService.ResultContext mainContext, AsyncRequestError mainErr) => {
			if(requestList.Contains(work)) {
				// OkでもNGでも
				if(mainErr == AsyncRequestError.Success) {
					result.effectObjects = InstantiateAll(requestContext, mainContext);
					if(callback != null) {
						requestList.Remove(work);
						callback(result, mainErr);
					}
				}
				else {
					// 終了
					if(callback != null) {
						requestList.Remove(work);
						callback(result, mainErr);
					}
				}
			}
		});
	}

	/// <summary>
	/// Matching is by substring inside nested loops, so a prefab is instantiated once per matching
	/// name. For example, names ["Fire","FireBig"] and a prefab "FireBig" give two instances. An
	/// empty name matches every prefab, because IndexOf("") is 0. Each instance is renamed to its
	/// prefab's exact name.
	/// </summary>
	private GameObject[] InstantiateAll(RequestContext request, AssetBundleLoadService.ResultContext result) {
		List<GameObject> effectsList = new List<GameObject>();
		Object[] list = result.assetBundle.LoadAll(typeof(GameObject));
		foreach( var prefab in list ) {
			foreach( var instance in request.instanceEffectNames ) {
				if( prefab.name.IndexOf(instance) >= 0 ) {
					GameObject effect = (GameObject)Instantiate(prefab);
					effect.name = prefab.name;
					effectsList.Add(effect);
				}
			}
		}
		
		return effectsList.ToArray();
	}
	
	/// <summary>
	/// Returns null when no asset bundle path service is available.
	/// </summary>
	protected string MakeDownloadURL() {
		string url = null;
		if( GARRIREXRacing.service.assetBundlePath != null ) {
			url = GARRIREXRacing.service.assetBundlePath.GetAssetBundleURL(
				assetBundleName,
				false
			);
		}
		return url;
	}
}
