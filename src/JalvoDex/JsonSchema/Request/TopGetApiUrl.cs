/*
 * URL lookup request that carries only the Android or iOS device details.
 */
using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// URL取得のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TopGetApiUrl
	{
		public AndroidInfo android_infos;
		public iOSDeviceInfo ios_device_infos;
	}
}
