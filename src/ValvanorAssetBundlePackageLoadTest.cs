/*
 * Test case that clears Unity's cache and switches the asset-bundle path service to its debug
 * path. It starts a full install once the path request succeeds. A failed path request calls Fail.
 */
using UnityEngine;
using MiniJSON;

public class ValvanorAssetBundlePackageLoadTest : ValvanorTestCase {
	AssetBundleInstaller installer;
	float	deltaTime;

	// Use this for initialization
	void Start () {
		Caching.CleanCache();
		GARRIREXRacing.service.assetBundlePath.isDebugPathUsed = true;
		GARRIREXRacing.service.assetBundlePath.Request(null, (object o,AsyncRequestError err) => {
			if (err != AsyncRequestError.NoError) {
				this.Fail();
			}
			else {
				installer = gameObject.AddComponent<AssetBundleInstaller>();
				installer.InstallStart();
			}
		});
	}
	/// <summary>
	/// deltaTime sums frame times only while the installer exists and is unfinished, so it stops at
	/// roughly the install duration shown in OnGUI.
	/// </summary>
	void Update () {
		if (installer != null && !installer.isFinished) {
			deltaTime += Time.deltaTime;
		}
	}
	void OnGUI() {
		if (installer != null) {
			GUILayout.Label("ProgressALL:" + installer.progressAll);
			GUILayout.Label("ProgressNOW:" + installer.progressNow);
			GUILayout.Label("DeltaTime  :" + deltaTime);
		}
	}

}
