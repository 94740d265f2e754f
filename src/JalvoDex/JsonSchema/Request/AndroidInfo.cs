/*
 * Holds Android build properties as plain public fields so a request can carry them to the server;
 * Login and TopGetApiUrl each keep one in android_infos beside an iOSDeviceInfo. Every value is a
 * string except sdk_int, and the OS version values sit in the nested Version object rather than at
 * the top level.
 */
namespace JalvoDex.JsonSchema.Request
{
	public class AndroidInfo
	{
		public class Version
		{
			public string codename;			// UnityEngine.AndroidJavaClass("android.os.Build$VERSION").codename
			public string incremental;		// UnityEngine.AndroidJavaClass("android.os.Build$VERSION").incremental
			public string release;			// UnityEngine.AndroidJavaClass("android.os.Build$VERSION").release
			public string sdk;				// UnityEngine.AndroidJavaClass("android.os.Build$VERSION").sdk
			/// <summary>
			/// Unlike the string sdk above, this holds the API level as a number, so it can be
			/// compared directly.
			/// </summary>
			public int sdk_int;				// UnityEngine.AndroidJavaClass("android.os.Build$VERSION").sdk_int
		};
		/// <summary>
		/// Created together with the outer object, so code filling in the version values can write
		/// into version without a null check first.
		/// </summary>
		public Version version = new Version();

		public string unknown;
		public string board;				// UnityEngine.AndroidJavaClass("android.os.Build").board;
		public string bootloader;			// UnityEngine.AndroidJavaClass("android.os.Build").bootloader
		public string brand;				// UnityEngine.AndroidJavaClass("android.os.Build").brand
		public string cpu_abi;				// UnityEngine.AndroidJavaClass("android.os.Build").cpu_abi
		public string cpu_abi2;				// UnityEngine.AndroidJavaClass("android.os.Build").cpu_abi2
		public string device;				// UnityEngine.AndroidJavaClass("android.os.Build").device
		public string display;				// UnityEngine.AndroidJavaClass("android.os.Build").display
		public string fingerprint;			// UnityEngine.AndroidJavaClass("android.os.Build").fingerprint
		public string hardware;				// UnityEngine.AndroidJavaClass("android.os.Build").hardware
		public string host;					// UnityEngine.AndroidJavaClass("android.os.Build").host
		public string id;					// UnityEngine.AndroidJavaClass("android.os.Build").id
		public string manufacturer;			// UnityEngine.AndroidJavaClass("android.os.Build").manufacturer
		public string model;				// UnityEngine.AndroidJavaClass("android.os.Build").model
		public string product;				// UnityEngine.AndroidJavaClass("android.os.Build").product
		public string serial;				// UnityEngine.AndroidJavaClass("android.os.Build").serial
		public string tags;					// UnityEngine.AndroidJavaClass("android.os.Build").tags
		public string time;					// UnityEngine.AndroidJavaClass("android.os.Build").time
		public string type;					// UnityEngine.AndroidJavaClass("android.os.Build").type
		public string user;					// UnityEngine.AndroidJavaClass("android.os.Build").user
	}
}
