/*
 * Loads a wheel's asset bundle through the AssetBundleLoadService on the same object and hands the
 * caller a new instance of the bundle's main asset. Request first builds the load request with
 * CarFactoryService.MakeLoadRequest; if that fails, the callback runs at once with an empty
 * result. Otherwise the work waits in requestList until the load callback arrives. Cancel takes
 * the work out of the list, so when the late callback fails to remove it, the callback returns
 * without doing anything. The result's wheel stays null when the load fails.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ホイールファクトリサービス。
/// Builds a wheel from its bundle ("Wheel{wheelId}.unity3d", main asset the wheel). The caller
/// copies it onto the cars with CarFactoryService.SetupWheel and destroys it.
/// </summary>
[RequireComponent(typeof(AssetBundleLoadService))]
public class WheelFactoryService : MonoBehaviour, IAsyncRequest<WheelFactoryService.RequestContext, WheelFactoryService.ResultContext>
{
	public class RequestContext
	{
		public int wheelId;
	}

	public class ResultContext
	{
		public GameObject wheel;
	}

	protected class WorkContext
	{
		public RequestContext request;
		public AssetBundleLoadService.RequestContext assetBundleRequest;
	}

	private List<WorkContext> requestList = new List<WorkContext>();

	public void Request(RequestContext req, AsyncCallback<ResultContext> callback)
	{
		var result = new ResultContext();
		var work = new WorkContext();
		work.request = req;
		work.assetBundleRequest = new AssetBundleLoadService.RequestContext();
		var err = CarFactoryService.MakeLoadRequest(gameObject, MakeFileName(req.wheelId), work.assetBundleRequest);
		if (err != AsyncRequestError.Success) {
			if (callback != null) {
				callback(result, err);
			}
			return;
		}

		requestList.Add(work);
		GetComponent<AssetBundleLoadService>().Request(work.assetBundleRequest, (ret, loadErr) => {
			// キャンセル済み
			if (!requestList.Remove(work)) {
				return;
			}
			if (loadErr == AsyncRequestError.Success) {
				var prefab = ret.assetBundle.mainAsset;
				// Unity appends "(Clone)" to an instantiated object's name, so the name is reset
				// to the prefab's name.
				result.wheel = (GameObject)Instantiate(prefab);
				result.wheel.name = prefab.name;
			}
			if (callback != null) {
				callback(result, loadErr);
			}
		});
	}

	/// Always true; a cancelled request never calls back.
	public bool Cancel(RequestContext req)
	{
		// Matches by reference, so Cancel must be given the same RequestContext object that was
		// passed to Request.
		WorkContext workToCancel = requestList.Find(w => w.request == req);
		if (workToCancel != null) {
			GetComponent<AssetBundleLoadService>().Cancel(workToCancel.assetBundleRequest);
			requestList.Remove(workToCancel);
		}
		return true;
	}

	/// アセットバンドルのファイル名
	public static string MakeFileName(int wheelId)
	{
		return "Wheel" + wheelId + ".unity3d";
	}
}
