/*
 * Builds hashed download URLs for asset bundles and loads the bundles as coroutines. The
 * constructor records the running platform in shared static state. It then derives a base URL
 * whose last segment is a SHA1-based name of the version, platform and subfolder. Each bundle name
 * is hashed the same way and appended to that base URL. The loaders download through the cache,
 * call a pre-load callback, pass the bundle to a completion callback and then unload it; the
 * texture helpers assign the results to materials.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Collections;
using UnityEngine;
public class AssetBundleProxy
{
	public delegate void CallbackLoadCompleted(string name,UnityEngine.Object obj,AssetBundle bundle);
	public delegate void CallbackPreLoad(UnityEngine.Object obj);
	public delegate void CallbackLoadCompletedArray(string[] name,UnityEngine.Object[] obj,AssetBundle bundle);
	public delegate void CallbackPreLoadArray(UnityEngine.Object[] obj);
	private const string TARGET_STR_WEBPLAYER="WebPlayer";
	private const string TARGET_STR_IOS="iOS";
	private const string TARGET_STR_ANDROID="Android";
	private const string TARGET_STR_WINDOWS="Windows";
	private const string TARGET_STR_MAC="OSX";
	/// <summary>
	/// Shared by all instances. It stays UNKNOWN until CheckPlatformType matches a runtime, so in
	/// the editor folder names use the WebPlayer target string.
	/// </summary>
	static private PlatformType platformtype = PlatformType.UNKNOWN;
	private string baseurl;
	/// <summary>
	/// App string plus version, put in front of every name before hashing, so changing either one
	/// changes every URL.
	/// </summary>
	private string hashheader;
	private string lasterror;
    public enum PlatformType
	{
		WINDOWS,
		MAC,
		IPHONE,
		ANDROID,
		WEBPLAYER,
		UNKNOWN,
	};

	public AssetBundleProxy(string domain,string bucketname,string version,string appstr,string subfolder)
	{
		this.baseurl = string.Empty;
		this.hashheader = string.Empty;
		// Must run before SetBaseURL, which reads the static platform to build the folder name.
		CheckPlatformType();
		SetBaseURL(domain,bucketname,version,appstr,subfolder);
	}

	private static PlatformType CheckPlatformType()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			platformtype = PlatformType.IPHONE;
		}else if(Application.platform == RuntimePlatform.Android){
			platformtype = PlatformType.ANDROID;
		}else if(Application.platform == RuntimePlatform.WindowsPlayer){
			platformtype = PlatformType.WINDOWS;
		}else if(Application.platform == RuntimePlatform.OSXPlayer){
			platformtype = PlatformType.MAC;
		}else{
			if(Application.platform == RuntimePlatform.OSXWebPlayer ||
			   Application.platform == RuntimePlatform.WindowsWebPlayer){
				platformtype = PlatformType.WEBPLAYER;
			}
		}
		return platformtype;
	}
	
	public static PlatformType GetPlatformType()
	{
		// Re-detects only while no platform has matched; once one is found it is kept for the rest
		// of the process.
		if( platformtype == PlatformType.UNKNOWN ){
			CheckPlatformType();
		}
		return platformtype;
	}

	public string GetAssetBundleURL(string name)
	{
		string encodeurl = GetHashName(this.hashheader,name);
		return GetBaseURL()+"/"+encodeurl;
	}
	
	public IEnumerator LoadAssetBundle(string assetbudlename,CallbackPreLoad prefunc,CallbackLoadCompleted compfunc,UnityEngine.Object obj)
	{
		return LoadAssetBundle(assetbudlename,assetbudlename,1,prefunc,compfunc,obj);
	}

	public IEnumerator LoadAssetBundle(string assetbudlename,int resversion,CallbackPreLoad prefunc,CallbackLoadCompleted compfunc,UnityEngine.Object obj)
	{
		return LoadAssetBundle(assetbudlename,assetbudlename,resversion,prefunc,compfunc,obj);
	}

	public IEnumerator LoadAssetBundle(string assetbudlename,string resname,int resversion,CallbackPreLoad prefunc,CallbackLoadCompleted compfunc,UnityEngine.Object obj)
	{
		// resversion is the cache version: the same URL with a different number is downloaded
		// again instead of read from the cache.
		using( WWW www = WWW.LoadFromCacheOrDownload(GetAssetBundleURL(assetbudlename),resversion) ) {
			// Called before waiting, so callers can show a placeholder while the download runs.
			if( prefunc != null ) {
				prefunc(obj);
			}
			yield return www;
			if(www.error != null){
				this.lasterror = www.error;
                if ( compfunc != null ) {
                    // On failure the callback still runs, with a null bundle, and the message is
                    // kept for GetLastError.
                    compfunc( resname, obj,null );
                }
			}else{
				AssetBundle bundle = www.assetBundle;
		        if ( compfunc != null ) {
		            compfunc( resname, obj, bundle );
				}
				// Unload(false) frees the bundle but keeps objects already loaded from it, so the
				// callback must load everything it needs before returning.
				bundle.Unload(false);
			}
		}
	}
	
	public string GetLastError()
	{
		return this.lasterror;
	}

	public IEnumerator LoadAssetBundleTexture(string assetbudlename,Material material,Texture deftex)
	{
		return LoadAssetBundle(assetbudlename,assetbudlename,1,null,LoadTexture,material);
	}

	public IEnumerator LoadAssetBundleTexture(string assetbudlename,string resname,int resversion,Material material,Texture deftex)
	{
		// The default texture stays in place if the download fails, because LoadTexture returns
		// early on a null bundle.
		if( material != null ) {
			material.mainTexture = deftex;
		}
		return LoadAssetBundle(assetbudlename,resname,resversion,null,LoadTexture,material);
	}

	private void LoadTexture(string name,UnityEngine.Object obj,AssetBundle bundle)
	{
		if ( bundle == null ) {
			return;
		}
		Material material = (Material)obj;
		UnityEngine.Object loaded = bundle.Load(name);
		UnityEngine.Object texobj = (loaded == null) ? null : UnityEngine.Object.Instantiate(loaded);
		// A name missing from the bundle clears the texture rather than keeping the default.
		if ( texobj == null ) {
			material.mainTexture = null;
		}else{
			material.mainTexture = (Texture)texobj;
		}
	}

	public IEnumerator LoadAssetBundle(string assetbudlename,string[] resname,int resversion,CallbackPreLoadArray prefunc,CallbackLoadCompletedArray compfunc,UnityEngine.Object[] obj)
	{
		using( WWW www = WWW.LoadFromCacheOrDownload(GetAssetBundleURL(assetbudlename),resversion) ) {
			if( prefunc != null ) {
				prefunc(obj);
			}
			yield return www;
			if(www.error != null){
				this.lasterror = www.error;
				if ( compfunc != null ) {
					compfunc( resname, obj,null );
				}
			}else{
				AssetBundle bundle = www.assetBundle;
				if ( compfunc != null ) {
					compfunc( resname, obj, bundle );
				}
				bundle.Unload(false);
			}
		}
	}

	public IEnumerator LoadAssetBundleTexture(string assetbudlename,string[] resname,int resversion,Material[] material,Texture[] deftex)
	{
		if( material != null ) {
			for ( int i = 0; i < material.Length; i++ ) {
				// A material with no matching default gets no texture until the bundle loads, for
				// example index 2 when deftex has two entries.
				if( deftex == null ) {
					material[i].mainTexture = null;
				}else{
					if( i < deftex.Length ) {
						material[i].mainTexture = deftex[i];
					}else{
						material[i].mainTexture = null;
					}
				}
			}
		}
		return LoadAssetBundle(assetbudlename,resname,resversion,null,LoadTextures,material);
	}
	
	private void LoadTextures(string[] names,UnityEngine.Object[] obj,AssetBundle bundle)
	{
		if ( bundle == null ) {
			return;
		}
		Material[] materials = (Material[])obj;
		if( materials != null ) {
			for ( int i = 0; i < materials.Length; i++ ) {
				if( names == null ) {
					materials[i].mainTexture = null;
				}else{
					// Names pair with materials by index. Materials beyond names.Length are
					// cleared, and extra names are ignored.
					if( i < names.Length ) {
						UnityEngine.Object loaded = bundle.Load(names[i]);
						UnityEngine.Object texobj = (loaded == null) ? null : UnityEngine.Object.Instantiate(loaded);
						if ( texobj == null ) {
							materials[i].mainTexture = null;
						}else{
							materials[i].mainTexture = (Texture)texobj;
						}
					}else{
						materials[i].mainTexture = null;
					}
				}
			}
		}
	}

	public string GetBaseURL()
	{
		return (this.baseurl);
	}

	private void SetBaseURL(string domain,string bucketname,string version,string appstr,string subfolder)
	{
		// Every "[bucketname]" in the domain template is replaced.
		this.baseurl = domain.Replace("[bucketname]",bucketname);
		
		this.hashheader = MakeHashHeader(appstr,version);
	
		if( subfolder == null ) {	
			subfolder = string.Empty;
		}
		// For version "2", WINDOWS and subfolder "ui", the string that gets hashed is
		// "2/Windows/ui". A null subfolder gives "2/Windows/" with a trailing slash.
		this.baseurl = this.baseurl+"/"+GetFolderName(this.hashheader,version,platformtype,subfolder);
	}
	
	public static string GetTargetString(PlatformType target)
	{
		switch( target ){
		case PlatformType.ANDROID:
			return TARGET_STR_ANDROID;
		case PlatformType.IPHONE:
			return TARGET_STR_IOS;
		case PlatformType.WINDOWS:
			return TARGET_STR_WINDOWS;
		case PlatformType.MAC:
			return TARGET_STR_MAC;
		default:
			// Covers both WEBPLAYER and UNKNOWN.
			return TARGET_STR_WEBPLAYER;
		}
	}

	public static string MakeHashHeader(string appstr,string verstr)
	{
		return (appstr+verstr);
	}
			
	public static string GetHashName(string header,string src)
	{
		byte[] src66;
		byte[] crt = Encoding.ASCII.GetBytes( header+src );
		// idx is the offset, within src, of the byte before the last dot, but it is used to index
		// crt, which starts with the header. For header "ab" and src "tex.png" the dot is at 3, so
		// crt[0] and crt[2] ('a' and 't') are swapped. With no dot, or with a dot at offset 0 or
		// 1, the last byte is used instead.
		int idx = src.LastIndexOf('.');
		idx--;
		if( idx <= 0 ) {
			idx = crt.Length-1;
		}
		byte temp = crt[0];
		crt[0] = crt[idx];
		crt[idx] = temp;
		src66 = SHA1.Create().ComputeHash(crt);
		// The first and last of the 20 digest bytes are swapped before hex encoding.
		temp = src66[0];
		src66[0] = src66[src66.Length-1];
		src66[src66.Length-1] = temp;
		
 		return ByteArrayToString(src66);
	}
 
	private static string ByteArrayToString(byte[] array)
	{
		// Each byte becomes two lowercase hex digits, so a 20-byte digest gives a 40-character
		// name.
		StringBuilder builder = new StringBuilder(array.Length);
		foreach (byte b in array) {
			builder.Append(b.ToString("x2"));
		}
		return (builder.ToString());
	}
	
	public static string MakeOriginalFolderName(string version,PlatformType target,string subfolder)
	{
		string separator = "/";
		string orgname = version;
		orgname += separator+GetTargetString(target);
		orgname += separator+subfolder;
		return orgname;
	}

	private static string GetFolderName(string header,string version,PlatformType target,string subfolder)
	{
		string orgfoldername = MakeOriginalFolderName(version,target,subfolder);
		return GetHashName(header,orgfoldername);
	}
}
