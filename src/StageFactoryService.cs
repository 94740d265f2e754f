using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ステージファクトリサービス。
/// Builds a stage from its bundle ("Stage{id}.unity3d"): every GameObject in it is instantiated
/// under its own name, and every text asset in it is MonoBehaviourJsonSerializer JSON that puts the
/// stage scripts (StageScript, PathScript, ...) on the objects of the same names.
/// </summary>
[RequireComponent(typeof(AssetBundleLoadService))]
public class StageFactoryService : MonoBehaviour, IAsyncRequest<StageFactoryService.RequestContext, StageFactoryService.ResultContext>
{
	public class RequestContext
	{
		/// ステージ番号
		public int id;
	}

	public class ResultContext
	{
		public GameObject[] stageObjects;
	}

	public void Request(RequestContext req, AsyncCallback<ResultContext> callback)
	{
		var result = new ResultContext();
		var loadRequest = new AssetBundleLoadService.RequestContext();
		var err = CarFactoryService.MakeLoadRequest(gameObject, MakeFileName(req.id), loadRequest);
		if (err != AsyncRequestError.Success) {
			if (callback != null) {
				callback(result, err);
			}
			return;
		}

		GetComponent<AssetBundleLoadService>().Request(loadRequest, (ret, loadErr) => {
			if (loadErr == AsyncRequestError.Success) {
				result.stageObjects = InstantiateAll(ret.assetBundle);
			}
			if (callback != null) {
				callback(result, loadErr);
			}
		});
	}

	private GameObject[] InstantiateAll(AssetBundle bundle)
	{
		var stages = new List<GameObject>();
		foreach (var prefab in bundle.LoadAll(typeof(GameObject))) {
			var stage = (GameObject)Instantiate(prefab);
			// StageScriptはモデルを名前で探す
			stage.name = prefab.name;
			stages.Add(stage);
		}
		foreach (var asset in bundle.LoadAll(typeof(TextAsset))) {
			foreach (var stage in stages) {
				MonoBehaviourJsonSerializer.Deserialize(stage, ((TextAsset)asset).text);
			}
		}
		return stages.ToArray();
	}

	/// アセットバンドルのファイル名
	public static string MakeFileName(int stageId)
	{
		return "Stage" + stageId + ".unity3d";
	}
}
