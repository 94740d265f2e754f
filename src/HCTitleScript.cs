using System.IO;
using UnityEngine;

/// <summary>
/// Title section: logs the saved user in, and the device checks that go with the login request.
/// </summary>
public class HCTitleScript : htmlControllerBase
{
	// root化の痕跡 (su, Superuser)
	private static readonly string[] androidRootPaths = {
		"/system/bin/su", "/system/xbin/su", "/sbin/su", "/system/sd/xbin/su",
		"/data/local/su", "/data/local/bin/su", "/data/local/xbin/su", "/system/app/Superuser.apk",
	};
	// 課金・ライセンス改ざんツールのデータフォルダ
	private static readonly string[] androidCrackPaths = {
		"/data/data/com.chelpus.lackypatch", "/data/data/com.dimonvideo.luckypatcher",
		"/data/data/com.forpda.lp", "/data/data/cc.madkite.freedom",
	};
	private static readonly string[] iosJailbreakPaths = {
		"/Applications/Cydia.app", "/Library/MobileSubstrate/MobileSubstrate.dylib",
		"/bin/bash", "/usr/sbin/sshd", "/etc/apt", "/private/var/lib/apt",
	};

	// A saved user logs in when the section starts, through the registration's login (same
	// request, answer and error handling); the page then moves on as after registration.
	private void Start()
	{
		LocalSaveDataService.Data data = GARRIREXRacing.service.localSaveData.data;
		if (data.userID != null)
		{
			GetComponent<HCUserRegistScript>().requestSavedUserLogin(data.userID, data.passPhrase);
		}
	}

	public static void setupCrackStatus(ref JalvoDex.Protocol.Login.Request req)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			req.jailbreak = anyExists(androidRootPaths) || isTestKeysBuild();
			req.crack = anyExists(androidCrackPaths);
			break;
		case RuntimePlatform.IPhonePlayer:
			req.jailbreak = anyExists(iosJailbreakPaths);
			// ストア版のアプリには SC_Info がある
			req.crack = !Directory.Exists(Path.Combine(Path.GetDirectoryName(Application.dataPath), "SC_Info"));
			break;
		default:
			req.jailbreak = false;
			req.crack = false;
			break;
		}
	}

	private static bool anyExists(string[] paths)
	{
		foreach (string path in paths)
		{
			if (File.Exists(path) || Directory.Exists(path))
			{
				return true;
			}
		}
		return false;
	}

	// 署名が test-keys のビルド (カスタムROM)
	private static bool isTestKeysBuild()
	{
		try
		{
			foreach (string line in File.ReadAllLines("/system/build.prop"))
			{
				if (line.StartsWith("ro.build.tags=") && line.Contains("test-keys"))
				{
					return true;
				}
			}
		}
		catch (System.Exception)
		{
		}
		return false;
	}
}
