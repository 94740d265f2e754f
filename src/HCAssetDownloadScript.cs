/*
 * Starts or clears asset bundle downloads when the web page asks and reports progress back to the
 * page through JavaScript calls. The two event handlers are registered only while the component is
 * enabled. Starting a download sets nowDownloading, which Update polls every frame. Update sends
 * progress until the installer finishes, then closes the download window with a success or failure
 * result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class HCAssetDownloadScript : htmlControllerBase
{
	//--------------------------------------
	private const string eventIDStartDownload = "OnStartDownloadAssetBundle";
	private const string eventIDClearCache = "OnClearAssetBundleCache";

	//--------------------------------------
	private AssetBundleInstaller abInstaller;
	private bool nowDownloading;

	//--------------------------------------
	private void OnStartDownload(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase( args );

		// The installer is created in Start, so an event that arrives before Start skips the
		// download but still moves the page on.
		if(this.abInstaller != null)
		{
			bool isFirstTime;
			// A missing or unreadable first_time argument counts as false, which selects the
			// regular install.
			this.TryParseBool (args, "first_time", false, out isFirstTime);
			if (isFirstTime) {
				this.abInstaller.InstallStartInitial ();
			} else {
				this.abInstaller.InstallStart ();
			}
			this.nowDownloading = true;
		}

		// 次のページ
		webController.NextPage(null);
	}

	//--------------------------------------
	private void OnClearCache(IDictionary<string, object> args)
	{

		this.OnUIEventHandlerBase( args );

		if(this.abInstaller != null)
		{
			this.abInstaller.ClearCache();
		}

		// 次のページ
		webController.NextPage(null);
	}

	//--------------------------------------
	void Start()
	{
		if(this.abInstaller == null)
		{
			this.abInstaller = this.gameObject.AddComponent<AssetBundleInstaller>();
		}
	}

	//--------------------------------------
	void Update()
	{
		if(this.nowDownloading) {
			// While the installer is unfinished, progress is sent every frame; once it finishes,
			// the result is handled only once because nowDownloading is cleared below.
			if(!this.abInstaller.isFinished) {
				this.updateProgressBar(this.abInstaller.downloadedFileCount,
				                       this.abInstaller.willDownloadFileCount,
				                       this.abInstaller.progressNow,
				                       this.abInstaller.progressAll);
			} else {
				if(this.abInstaller.lastError == AsyncRequestError.Success) {
					// Only a successful download clears the initial-download flag; after a failure
					// the flag is left unchanged.
					OutGamePlayerPrefs.needInitialDownload = false;

					this.closeDownloadWindow(true);
				} else {
					// On failure the dialog offers only a cancel button, and the window is closed
					// as failed once the dialog is dismissed.
					webController.ShowAsyncRequestErrorDialogCancelButton(this.abInstaller.lastError,
												                               () => {
						this.closeDownloadWindow(false);
					});
				}
				this.nowDownloading = false;
			}
		}
	}

	//--------------------------------------
	private void updateProgressBar(int file_num, int file_total, float file_progress, float total_progress)
	{
		// For file 3 of 10, total progress 0.30 and file progress 0.456 this builds
		// System.setProgressValues(3,10,30,45); each fraction becomes a truncated whole
		// percentage, and the total comes before the per-file value.
		System.Text.StringBuilder builder = new System.Text.StringBuilder(128);

		builder.Append("System.setProgressValues(");
		builder.Append(file_num).Append(",");
		builder.Append(file_total).Append(",");
		builder.Append((int)((float)100 * total_progress)).Append(",");
		builder.Append((int)((float)100 * file_progress));
		builder.Append(");");

		webController.callJavaScript(builder.ToString());
	}

	//--------------------------------------
	private void closeDownloadWindow(bool success)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder(128);

		builder.Append("System.closeDownloadingWindow();");
		builder.Append("System.setupResultWindow(");
		builder.Append(success ? "1" : "3");
		builder.Append(");");

		webController.callJavaScript(builder.ToString());
	}

	//--------------------------------------
	void OnEnable()
	{
		UIManagerScript uiScript = UIManagerScript.Instance;

		uiScript.AddEventHandler(eventIDStartDownload, this.OnStartDownload);
		uiScript.AddEventHandler(eventIDClearCache, this.OnClearCache);
	}

	//--------------------------------------
	void OnDisable()
	{
		UIManagerScript uiScript = UIManagerScript.Instance;

		uiScript.RemoveEventHandler(eventIDStartDownload, this.OnStartDownload);
		uiScript.RemoveEventHandler(eventIDClearCache, this.OnClearCache);
	}
}
