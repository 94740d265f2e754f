/*
 * Downloads every bundle of the version table, or only those not yet in Unity's cache, one after
 * another, and exposes counters and progress for a caller to poll. StartInstall resets this state
 * and runs the version check; only on success does the Install coroutine read the table. Each path
 * ends in Finish, which sets lastError before isFinished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads the bundles of the version table into the cache, one at a time, with progress.
/// InstallStart fetches only bundles not cached yet; InstallStartInitial (the first-run download)
/// fetches every bundle.
/// </summary>
public class AssetBundleInstaller : MonoBehaviour
{
	public bool isFinished;
	public int downloadedFileCount;
	public int willDownloadFileCount;
	/// <summary>Progress of the current file, 0 to 1.</summary>
	public float progressNow;
	/// <summary>Progress over all files, 0 to 1.</summary>
	public float progressAll;
	public float installTimeSeconds;
	/// <summary>Estimated seconds left.</summary>
	public float remaingTime;
	/// <summary>None while installing, then Success or the error that stopped it.</summary>
	public AsyncRequestError lastError = AsyncRequestError.None;

	private float startTime;

	public void InstallStart()
	{
		StartInstall(false);
	}

	public void InstallStartInitial()
	{
		StartInstall(true);
	}

	public void ClearCache()
	{
		Caching.CleanCache();
	}

	private void StartInstall(bool all)
	{
		isFinished = false;
		downloadedFileCount = 0;
		willDownloadFileCount = 0;
		progressNow = 0f;
		progressAll = 0f;
		installTimeSeconds = 0f;
		remaingTime = 0f;
		lastError = AsyncRequestError.None;
		startTime = Time.time;
		// A failed check goes straight to Finish with its error, so Install never runs and
		// willDownloadFileCount stays 0.
		GARRIREXRacing.service.assetBundleVersionCheck.Request(null, (object o, AsyncRequestError err) =>
		{
			if (err == AsyncRequestError.Success)
			{
				StartCoroutine(Install(all));
			}
			else
			{
				Finish(err);
			}
		});
	}

	private IEnumerator Install(bool all)
	{
		var pathService = GARRIREXRacing.service.assetBundlePath;
		var table = GARRIREXRacing.service.assetBundleVersionCheck.version.table;
		var files = new List<string>();
		foreach (var pair in table)
		{
			// The URL and version here match the LoadFromCacheOrDownload call below, so "cached"
			// means that call would not download.
			if (all || !Caching.IsVersionCached(pathService.GetAssetBundleURL(pair.Key), pair.Value.version))
			{
				files.Add(pair.Key);
			}
		}
		willDownloadFileCount = files.Count;

		// Cache calls are not usable until Caching.ready.
		while (!Caching.ready)
		{
			yield return null;
		}
		foreach (var file in files)
		{
			var entry = table[file];
			uint crc;
			// An unparsable crc leaves crc at 0, which skips the CRC check.
			uint.TryParse(entry.crc, out crc);
			var www = WWW.LoadFromCacheOrDownload(pathService.GetAssetBundleURL(file), entry.version, crc);
			while (!www.isDone)
			{
				UpdateProgress(www.progress);
				yield return null;
			}
			bool failed = !string.IsNullOrEmpty(www.error);
			// Unload(false) frees the loaded bundle while its file stays in the cache.
			if (!failed && www.assetBundle != null)
			{
				www.assetBundle.Unload(false);
			}
			www.Dispose();
			if (failed)
			{
				Finish(AsyncRequestError.AssetBundleLoadFaild);
				yield break;
			}
			downloadedFileCount++;
			UpdateProgress(0f);
		}
		Finish(AsyncRequestError.Success);
	}

	private void UpdateProgress(float now)
	{
		progressNow = now;
		// With 4 files, 1 done and the current one at 0.5, (1 + 0.5) / 4 gives 0.375; with no
		// files it is 1.
		progressAll = (willDownloadFileCount == 0) ? 1f : (downloadedFileCount + now) / willDownloadFileCount;
		installTimeSeconds = Time.time - startTime;
		// Extrapolates from the elapsed time: after 30 s at 0.375, 30 * 0.625 / 0.375 gives 50 s
		// left.
		remaingTime = (progressAll > 0f) ? installTimeSeconds * (1f - progressAll) / progressAll : 0f;
	}

	private void Finish(AsyncRequestError err)
	{
		installTimeSeconds = Time.time - startTime;
		// On an error the progress fields keep their last values.
		if (err == AsyncRequestError.Success)
		{
			progressNow = 1f;
			progressAll = 1f;
			remaingTime = 0f;
		}
		lastError = err;
		isFinished = true;
	}
}
