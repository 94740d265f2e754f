/*
 * Manual test screen for the asset-bundle installer. Start requests the asset-bundle path, and
 * OnGUI offers an install button, then shows the installer's progress until it finishes. The
 * updateFunction delegate doubles as the screen state: OnGUI compares it with StateIdle and
 * StateInstalling to pick what to draw. Their empty bodies make Update do nothing. Cache
 * information and a cache-clear button are drawn in every state.
 */
using System.IO;
using UnityEngine;
using MiniJSON;

public class ValvanorAssetBundleInstallTest : MonoBehaviour {
	private	delegate	void	StateUpdate();
	private	StateUpdate updateFunction = null;

	private AssetBundleInstaller installer = null;

	// Use this for initialization
	void Start () {
		updateFunction = StateIdle;
		GARRIREXRacing.service.assetBundlePath.Request(null, (object o,AsyncRequestError err) => {
		});
	}
	void OnEnable() {
	}
	void OnDisable() {
		
	}

	void Update () {
		if (updateFunction != null) {
			updateFunction();
		}
	}

	void StateIdle() {

	}
	void StateInstalling() {

	}

	void OnGUI() {
		GUILayoutOption[] buttonOptions =  {
			GUILayout.MinHeight(100.0f)
			,GUILayout.MinWidth(100.0f)
		};

		if (updateFunction == StateIdle) {
				if (GUILayout.Button("InstallStart", buttonOptions)) {
				// A previous run's component is destroyed so the next install works with a fresh
				// AssetBundleInstaller.
				if (installer != null) {
					Destroy(installer);
					installer = null;
				}

				installer = gameObject.AddComponent<AssetBundleInstaller>();
				installer.InstallStart();

				updateFunction = StateInstalling;
			}
		}
		// This is checked right after the idle branch, so the press that switches to installing
		// already draws progress in the same OnGUI pass.
		if (updateFunction == StateInstalling) {
			GUILayout.Label("ProgressALL  :" + installer.progressAll);
			GUILayout.Label("ProgressNOW  :" + installer.progressNow);
			GUILayout.Label("InstallTime  :" + installer.installTimeSeconds);
			GUILayout.Label("InstallRemain:" + installer.remaingTime);
			GUILayout.Label("Error        :" + installer.lastError);
			if (installer.isFinished) {
				if (GUILayout.Button("Return", buttonOptions)) {
					updateFunction = StateIdle;
				}
			}
		}
		GUILayout.Label("CacheInfo");
		GUILayout.Label("    Path:" + Application.temporaryCachePath);
		// Byte counts are divided twice by 1024 using integer division, so 3,500,000 bytes shows
		// as 3 MB.
		GUILayout.Label("    SpaceFree:" + Caching.spaceFree.ToString("X") + "(" + Caching.spaceFree / 1024 / 1024 + " MB)");
		GUILayout.Label("    SpaceOccupied:" + Caching.spaceOccupied + "(" + Caching.spaceOccupied / 1024 / 1024 + " MB)");
		GUILayout.Label("    MaximumAvailableDiskSpace:" + Caching.maximumAvailableDiskSpace + "(" + Caching.maximumAvailableDiskSpace / 1024 / 1024 + " MB)");
		GUILayout.Label("    ExpirationDelay:" + Caching.expirationDelay);
		GUILayout.Label("    Enabled:" + Caching.enabled);
		GUILayout.Label("    Ready:" + Caching.ready);
		if (GUILayout.Button("CacheClear", buttonOptions)) {
			Caching.CleanCache();
		}
	}


}
