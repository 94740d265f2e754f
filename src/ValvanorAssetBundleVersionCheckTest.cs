/*
 * Test case that chains two requests: the asset-bundle path first, then the version check, started
 * only from the path callback. An error at either step calls Fail. Success is called after walking
 * the version table.
 */
using System;
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

public class ValvanorAssetBundleVersionCheckTest : ValvanorTestCase {
	private	void	AssetBundlePathCallback(object o, AsyncRequestError err) {
		if (err != AsyncRequestError.NoError) {
			Fail();
		}
		else {
			// AssetBundlePath取得完了
			GARRIREXRacing.service.assetBundleVersionCheck.Request(null, (object c, AsyncRequestError checkErr) => {
				if (AsyncRequestError.NoError == checkErr) {
					// The table is read from the service object, not from the callback argument c.
					Dictionary<string, AssetBundleVersionScript.Version> e = GARRIREXRacing.service.assetBundleVersionCheck.version.table;	// 中身の確認用
					foreach (KeyValuePair<string, AssetBundleVersionScript.Version> pair in e) {
						string key = pair.Key;
						AssetBundleVersionScript.Version v = pair.Value;
					}
					Success();
				}
				else {
					Fail();
				}
			});
		}
	}
	private	void	Start() {
		GARRIREXRacing.service.assetBundlePath.Request(null, AssetBundlePathCallback);
	}
	private	void	Update() {
	}

}
