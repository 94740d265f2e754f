/*
 * Login request body: stored credentials, jailbreak and crack flags, crash report texts, and
 * either platform's device details.
 */
using System;

namespace JalvoDex.JsonSchema.Request
{
	[Serializable]
	public class Login
	{
		public string user_id;
		public string passphrase;
		public bool jailbreak;
		public bool crack;
		public string[] crash_reports;
		public AndroidInfo android_infos;
		public iOSDeviceInfo ios_device_infos;
		public string country;
		public string bank_id;
	}
}
