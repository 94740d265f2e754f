/*
 * Downloads asset bundles one request at a time. Request only enqueues a WorkContext. Each Update
 * looks at the head: an Idle entry starts LoadCoroutine, a Process entry is left running, and a
 * Finished entry is removed. LoadCoroutine fetches the bundle through WWW, optionally from Unity's
 * version cache, maps the outcome to an AsyncRequestError and invokes the callback. It then
 * unloads the bundle, so the bundle is usable only inside the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AssetBundleLoadService : MonoBehaviour, IAsyncRequest<AssetBundleLoadService.RequestContext, AssetBundleLoadService.ResultContext>
{
	public class RequestContext{
		public string url;
		public int assetVersion;
		public uint crc;
		/// <summary>
		/// When true, loading waits for Caching.ready and goes through LoadFromCacheOrDownload
		/// unless the URL is treated as local.
		/// </summary>
		public bool isCaching = true;
	}

	public class ResultContext{
		public AssetBundle assetBundle;
	}

	protected class WorkContext
	{
		public enum State{
			Idle,
			Process,
			Finished,
		}
		public RequestContext requestContext = new RequestContext();
		public string error;
		public WWW	www;
		public AsyncCallback<ResultContext> complateFunc;
		public State state;
		/// <summary>
		/// Set only by the timeout coroutine; read when a download ended without isDone.
		/// </summary>
		public AsyncRequestError timeOutCheckError;
		/// <summary>
		/// Kept so Cancel can stop the running coroutine.
		/// </summary>
		public IEnumerator coroutine;
	}
	
	protected List<WorkContext>	requestList = new List<WorkContext>();
	protected Dictionary<string,AssetBundle>	loadedAssetBundle = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// The elapsed-time check compares against this, so a stalled download effectively never times
	/// out; even a full day, 86400 s, stays far below it.
	/// </summary>
	private const int timeoutSeconds = System.Int32.MaxValue;

	public AssetBundleLoadService()
	{

	}

	/// <summary>
	/// Nothing starts until the next Update. The RequestContext object itself, compared by
	/// reference, is the handle for Cancel and GetProgress.
	/// </summary>
	public void Request(RequestContext request, AsyncCallback<ResultContext> callback)
	{
		var work = new WorkContext();
		work.requestContext = request;
		work.complateFunc = callback;
		requestList.Add(work);
	}

	/// <summary>
	/// Matches by reference; if the same object was queued twice, the last match is removed. The
	/// coroutine and WWW are stopped only if loading has begun. The callback is not invoked, and
	/// the method returns true even when nothing matched.
	/// </summary>
	public bool Cancel(RequestContext request)
	{
		WorkContext cancelWork = null;
		foreach(var work in this.requestList)
		{
			if (work.requestContext == request)
			{
				cancelWork = work;
			}
		}
		
		if (cancelWork != null)
		{
			// チェック引数をキャンセルできる場合は、
			// キャンセル処理する
			if (cancelWork.state == WorkContext.State.Process)
			{
				// コルーチン終了
				if (cancelWork.coroutine != null)
				{
					StopCoroutine(cancelWork.coroutine);
					cancelWork.coroutine = null;
				}
				
				// 処理作業終了
				if (cancelWork.www != null)
				{
					cancelWork.www.Dispose();
					cancelWork.www = null;
				}
			}			
			
			requestList.Remove(cancelWork);
		}
		
		return true;
	}

	/// <summary>
	/// Returns 0 while the request is queued without a WWW, the WWW's progress while downloading,
	/// and 1 when the request is no longer in the list.
	/// </summary>
	public float GetProgress(RequestContext request)
	{
		foreach(var work in this.requestList){
			if(work.requestContext == request){
				if(work.www != null){
					return work.www.progress;
				}
				return 0.0f;
			}
		}
		return 1.0f;
	}

	public float GetProgressCurrent()
	{
		float progress = 0f;
		int count = 0;
		foreach(var work in this.requestList)
		{
			if (work.www != null)
			{
				progress += work.www.progress;
				count += 1;
			}
		}
		if (count > 0)
		{
			return progress / count;
		}
		return 1.0f;
	}

	private void UnloadLoadedAssetBundle(bool unloadAllLoadedObjects){
		foreach(var kwp in this.loadedAssetBundle){
			kwp.Value.Unload(unloadAllLoadedObjects);
		}
		this.loadedAssetBundle.Clear();
	}

	/// <summary>
	/// Drops the first dictionary entry holding this bundle, then unloads the bundle even if it was
	/// not in the dictionary.
	/// </summary>
	private void UnloadLoadedAssetBundle(AssetBundle assetBundle, bool unloadAllLoadedObjects){
		foreach(var kwp in this.loadedAssetBundle){
			if(kwp.Value == assetBundle){
				this.loadedAssetBundle.Remove(kwp.Key);
				break;
			}
		}
		if(assetBundle != null){
			assetBundle.Unload(unloadAllLoadedObjects);
		}
	}
	
	void Update()
	{
		UpdateRequestLoad();
	}

	/// <summary>
	/// Only the head entry moves, one state step per frame. A Finished entry is removed one frame
	/// and its successor starts on the next.
	/// </summary>
	private void UpdateRequestLoad()
	{
		if(this.requestList.Count == 0)
		{
			return;
		}
		
		WorkContext target = this.requestList[0];
		if (null != target)
		{
			switch(target.state)
			{
			case WorkContext.State.Idle:
				
				target.state = WorkContext.State.Process;
				target.coroutine = LoadCoroutine(target);
				StartCoroutine(target.coroutine);
				
				break;
			case WorkContext.State.Process:
				
				// 処理中
				
				break;
			default:
				
				// 作業リストから削除
				requestList.Remove(target);
				
				break;
			}
		}
	}
	
	private IEnumerator LoadCoroutine(WorkContext context)
	{
		AsyncRequestError error = AsyncRequestError.Success;
		var result = new ResultContext();
		
		var isUseCacheSystem = true;		// ファイルのバージョン管理システムを使うか
		// IndexOf must be exactly 0, so a URL that merely contains "http" later on is also treated
		// as local.
		if( Application.platform == RuntimePlatform.Android &&
		   context.requestContext.url.IndexOf("http") != 0)	// HTTPでない場合はダウンロードではないので
		{
			isUseCacheSystem = false;
		}
		if(this.loadedAssetBundle.ContainsKey(context.requestContext.url)){
			result.assetBundle = this.loadedAssetBundle[context.requestContext.url];
		}
		else{
			// Always false, so the download is awaited by yielding the WWW directly.
			var checkTimeoutAndPause = false;	// タイムアウトチェック処理とポーズ機能を行う場合はtrue
			var isCached = false;
			if(context.requestContext.isCaching)
			{
				while (!Caching.ready)
				{
					yield return null;
				}
				if(isUseCacheSystem)
				{
					context.www = WWW.LoadFromCacheOrDownload(context.requestContext.url, context.requestContext.assetVersion, context.requestContext.crc);
				}
				else
				{
					context.www = new WWW(context.requestContext.url);
				}
				// Checked after the load starts; it decides which failure code is reported.
				if (Caching.IsVersionCached(context.requestContext.url, context.requestContext.assetVersion))
				{
					isCached = true;
				}
			}
			else
			{
				// ※非同期処理
				context.www = new WWW(context.requestContext.url);
			}
			
			if (checkTimeoutAndPause)
			{
				yield return StartCoroutine(CheckTimeoutAndPauseCotoutine(context));
			}
			else			
			{
				// ダウンロード終了まで待つ
				yield return context.www;
			}
			
			// Completed with no error but no bundle gives NotAssetBundle. Completed with an error
			// gives FaildFromCache if the version was cached, otherwise Faild. Not completed gives
			// the timeout error if one was set, else the same cached-or-not split.
			if (context.www != null)
			{						
				context.error = context.www.error;		
				if (context.www.isDone)
				{
					if(string.IsNullOrEmpty(context.error))
					{
						if (context.www.assetBundle == null)
						{
							error = AsyncRequestError.AssetBundleLoadDownloadNotAssetBundle;
						}
						if(error == AsyncRequestError.Success){
							result.assetBundle = context.www.assetBundle;
						}
					}
					else
					{
						if (isCached)
						{
							error = AsyncRequestError.AssetBundleLoadFaildFromCache;
						}
						else
						{
							error = AsyncRequestError.AssetBundleLoadFaild;
						}
					}
				}
				else
				{
					context.www.Dispose();
					context.www = null;
					if(context.timeOutCheckError != AsyncRequestError.Success){
						error = context.timeOutCheckError;
					}
					else if (isCached)
					{
						error = AsyncRequestError.AssetBundleLoadFaildFromCache;
						// CleanCache empties Unity's whole bundle cache, not just this URL.
						UnityEngine.Caching.CleanCache();
					}
					else
					{
						error = AsyncRequestError.AssetBundleLoadFaild;
					}
				}
			}
			// Marked Finished before the callback, so Update removes the entry on a later frame
			// even if the callback queues more work.
			context.state = WorkContext.State.Finished;
			if (context.complateFunc != null)
			{
				context.complateFunc.Invoke(result, error);
			}
			
			// After the callback the result is cleared and the bundle unloaded with false, so
			// objects already loaded from it stay alive but the bundle cannot be used again.
			result.assetBundle = null;
			if (context.www != null && context.www.assetBundle != null)
			{
				context.www.assetBundle.Unload(false);
			}
		}
	}

	/// <summary>
	/// Restarts the timer whenever download or upload progress grows, and stops with
	/// AssetBundleLoadTimeout once progress has stalled for timeoutSeconds.
	/// </summary>
	private IEnumerator CheckTimeoutAndPauseCotoutine(WorkContext work)
	{
		float t = Time.time;
		float lastProgress = work.www.progress;
		float lastUploadProgress = work.www.uploadProgress;
		while (!work.www.isDone)
		{
			if (lastProgress < work.www.progress)
			{
				t = Time.time;
				lastProgress = work.www.progress;
			}
			if (lastUploadProgress < work.www.uploadProgress)
			{
				t = Time.time;
				lastUploadProgress = work.www.uploadProgress;
			}

			if ((Time.time - t) < timeoutSeconds)
			{
				yield return null;
			}
			else
			{
				work.timeOutCheckError = AsyncRequestError.AssetBundleLoadTimeout;
			}
			if (work.timeOutCheckError != AsyncRequestError.Success)
			{
				break;
			}
		}
		yield return null;
	}
}
