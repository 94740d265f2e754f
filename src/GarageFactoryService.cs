/*
 * Builds a garage object by loading the garage asset bundle through the AssetBundleLoadService on
 * the same GameObject and cloning that bundle's main asset. Request checks its inputs, records a
 * WorkContext in requestList, fills a load request whose URL comes from MakeDownloadURL, and hands
 * it to the loader. The loader's callback instantiates the garage on success, removes the work
 * entry, and passes the result and error code to the caller's callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// マイガレージファクトリサービス。
[RequireComponent(typeof(AssetBundleLoadService))]
public class GarageFactoryService : MonoBehaviour, IAsyncRequest<GarageFactoryService.RequestContext, GarageFactoryService.ResultContext>
{
	// アセットバンドルのファイル名.
	public const string assetBundleName = "Garage.unity3d";

	/// リクエストリスト.
	private List<WorkContext>	requestList =  new List<WorkContext>();

	/// リクエストコンテキスト.
	public class RequestContext
	{}

	/// レスポンスコンテキスト.
	public class ResultContext
	{
		/// ガレージ.
		public GameObject garage;
	}

	/// ガレージ製造のリクエスト.
	public void Request (RequestContext req, AsyncCallback<ResultContext> callback)
	{
		var loadservice = GetComponent<AssetBundleLoadService>();

		var pathService = GetComponent<AssetBundlePathService>();

		var res = new ResultContext();

		int assetVersion = 0;

		// A null request is reported through the caller's callback before anything is added to
		// requestList.
		if (req == null && callback != null) {
			callback.Invoke(res, AsyncRequestError.CarFactoryRequestNull);
			return;
		}

		if (pathService == null && callback != null) {
			callback.Invoke(res, AsyncRequestError.AssetBundlePathServiceNotFound);
			return;
		}

		// 処理中リストに登録.
		var work = new WorkContext();
		requestList.Add(work);

		work.request = req;
		work.assetBundleRequest = new AssetBundleLoadService.RequestContext();

		var loadReq = work.assetBundleRequest;
		// The URL is null when the global asset bundle path service is not set, because
		// MakeDownloadURL then skips building it.
		loadReq.url = MakeDownloadURL();
		loadReq.assetVersion = assetVersion;
		// Version 0 with caching off asks the loader for the bundle without using a cached copy.
		loadReq.isCaching = false;

		loadservice.Request(loadReq, (ret, error) => {

			if (error == AsyncRequestError.AssetBundleNoError) {

				res.garage = Instantiate(ret.assetBundle);

				if (callback != null) {
					// 処理中リストから外す.
					requestList.Remove(work);
					callback.Invoke(res, error);
				}
			}else
				if (callback != null) {
					// 処理中リストから外す.
					requestList.Remove(work);
					callback.Invoke(res, error);
				}
		});
	}

	// アセットバンドルから生成.
	GameObject Instantiate (AssetBundle mainAsset)
	{
		// The cast throws if the bundle's main asset is not a GameObject.
		var garage = (GameObject)UnityEngine.Object.Instantiate( mainAsset.mainAsset );

		return garage;
	}

	// アセットバンドルに変換.
	static public UnityEngine.Object[] Disassemble (GameObject garage)
	{
		// Wraps the single garage object in a one-element array.
		var assets = new UnityEngine.Object[1];
		assets[0] = garage;
		return assets;
	}

	/// DL用URLの生成.
	protected string MakeDownloadURL ()
	{
		// パスインスタンスが設定されていなかったら諦める.
		string assetBundleURL = null;
		if (GARRIREXRacing.service.assetBundlePath != null) {
			assetBundleURL = GARRIREXRacing.service.assetBundlePath.GetAssetBundleURL (MakeFileName (), true);
		}

		return	assetBundleURL;
	}

	/// ファイルネームの生成.
	protected string MakeFileName ()
	{
		return	assetBundleName;
	}

	/// 作業用コンテキスト.
	protected class WorkContext
	{
		/// リクエスト.
		public RequestContext request;

		/// AssetBundle読み込みのリクエスト.
		public AssetBundleLoadService.RequestContext	assetBundleRequest;
	}
}
