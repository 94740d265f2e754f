/*
 * Gathers integrity data for the running Android package. Start launches a coroutine that first
 * asks the Android package manager for the app's signing signatures, then reads three entries out
 * of the APK through jar:file URLs and stores each one's SHA-256 as an uppercase hex string. The
 * signature step and each hash step fail independently: an exception or a load error just leaves
 * that field null. isReady becomes true only after all three loads have finished, whatever their
 * outcome, so callers should poll it before reading ss, c, a or af.
 */
using System;
using JsonFx.Json;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class PackageInfomationService : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Set once, at the end of CollectAndroid, and never set back to false.
	/// </summary>
	private bool _isReady;

	/// <summary>
	/// Signatures。
	/// </summary>
	private string[] _ss;

	/// <summary>
	/// classes.dexのSHA-256。
	/// </summary>
	private string _c;
	
	/// <summary>
	/// Assembly-CSharp.dllのSHA-256。
	/// </summary>
	private string _a;

	/// <summary>
	/// Assembly-CSharp-firstpass.dllのSHA-256。
	/// </summary>
	private string _af;
	
	public bool isReady { get { return _isReady; } }

	/// <summary>
	/// Signaturesを取得する。
	/// </summary>
	public String[] ss { get { return _ss; } }

	/// <summary>
	/// classes.dexを取得する。
	/// </summary>
	public String c { get { return _c; } }
	
	/// <summary>
	/// Assembly-CSharp.dllを取得する。
	/// </summary>
	public String a { get { return _a; } }

	/// <summary>
	/// Assembly-CSharp-firstpass.dllを取得する。
	/// </summary>
	public String af { get { return _af; } }

	
	private void StartCllect()
	{
		StartCoroutine(CollectAndroid());
	}

	IEnumerator CollectAndroid()
	{
		try
		{
			var unity = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
			Log("unity:" + unity);
			var activity = unity.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
			Log("activity:" + activity);
			var manager = activity.Call<UnityEngine.AndroidJavaObject>("getPackageManager");
			Log("manager:" + manager);
			var name = activity.Call<string>("getPackageName");
			Log("name:" + name);
			// Android's PackageManager flag that makes getPackageInfo fill in the signatures
			// array.
			int GET_SIGNATURES = 64;
			var packageInfo = manager.Call<UnityEngine.AndroidJavaObject>("getPackageInfo", new object[] { name, GET_SIGNATURES });
			Log("packageInfo:" + packageInfo);
			var signatures = packageInfo.Get<UnityEngine.AndroidJavaObject[]>("signatures");
			Log("signatures:" + signatures);
			Log("signatures.Length:" + signatures.Length);

			// One entry per signature, each holding its toCharsString text; if any Java call above
			// throws, _ss stays null.
			_ss = new string[signatures.Length];
			for (var i = 0; i < signatures.Length; ++i)
			{
				var signature = signatures[i];
				_ss[i] = signature.Call<string>("toCharsString");
				Log("_packageSignatures[i]:" + _ss[i]);
			}

		}
		catch (Exception e)
		{
			// A failure in the Java calls is swallowed here, so the hashing below still runs.
			Log(e.ToString());
		}

		// One hasher serves all three entries; each ComputeHash call starts a fresh digest.
		var crypto = System.Security.Cryptography.SHA256.Create();

		// with jar:file://
		var urlScheme = "jar:file://";
		// with ${Application.datapath} Path
		var apkPath = UnityEngine.Application.dataPath;
		// ! /assets は、WWW や AssetBundle によるデータ取得で使われる区切り文字列です。
		var separator = "!/";
		// with ZIPファイル or  JARファイルの中のファイルパス
		var entry = "classes.dex";
		// 全体を連結する
		var url = urlScheme + apkPath + separator + entry;
		 
		var www = new UnityEngine.WWW(url);
		// Yielding the WWW suspends the coroutine until the load finishes.
		yield return www;
		 
		if (string.IsNullOrEmpty(www.error) == true)
		{
			// cryptToString
			var values = crypto.ComputeHash(www.bytes);
			var builder = new System.Text.StringBuilder();
			for (var i = 0; i < values.Length; ++i)
			{
				// Each byte becomes two uppercase hex digits, so the 32-byte digest gives a
				// 64-character string.
				builder.AppendFormat("{0:X2}", values[i]);
			}
			_c = builder.ToString();
			Log("_classesSHA256:" + _c);
		}
		
		// Disposed whether or not the load failed; on error _c keeps its previous value.
		www.Dispose();
		www = null;

		// Managed assemblies sit under assets/bin/Data/Managed inside the APK; the same load, hash
		// and dispose steps follow.
		entry = "assets/bin/Data/Managed/Assembly-CSharp.dll";
		url = urlScheme + apkPath + separator + entry;
		 
		www = new UnityEngine.WWW(url);
		yield return www;
		 
		if (string.IsNullOrEmpty(www.error) == true)
		{
			var values = crypto.ComputeHash(www.bytes);
			var builder = new System.Text.StringBuilder();
			for (var i = 0; i < values.Length; ++i)
			{
				builder.AppendFormat("{0:X2}", values[i]);
			}
			_a = builder.ToString();
			Log("_assemblyCSharpSHA256:" + _a);
		}
		
		www.Dispose();
		www = null;

		
		entry = "assets/bin/Data/Managed/Assembly-CSharp-firstpass.dll";
		url = urlScheme + apkPath + separator + entry;
		 
		www = new UnityEngine.WWW(url);
		yield return www;
		 
		if (string.IsNullOrEmpty(www.error) == true)
		{
			
			var values = crypto.ComputeHash(www.bytes);
			var builder = new System.Text.StringBuilder();
			for (var i = 0; i < values.Length; ++i)
			{
				builder.AppendFormat("{0:X2}", values[i]);
			}
			_af = builder.ToString();
			Log("_assemblyCSharpFirstpassSHA256:" + _af);
		}
		
		www.Dispose();
		www = null;

		// Set after all three loads regardless of errors, so readiness does not mean every hash is
		// present.
		_isReady = true;

		yield return null;
		Log("PackageInfomationService is Ready!!");
	}

	/// <summary>
	/// Has an empty body, so every Log call discards its message.
	/// </summary>
	void Log(object message)
	{
	}

	/// <summary>
	/// Starts the collection coroutine once when the component starts.
	/// </summary>
	public void Start()
	{
		StartCllect();
	}
}
