/*
 * iOS counterpart of AndroidInfo, holding only the model and OS version strings.
 */
namespace JalvoDex.JsonSchema.Request
{
	public class iOSDeviceInfo
	{
		public string model;				// UnityEngine.iOS.Device.generation.ToString()
		public string os_version;			// UnityEngine.iOS.Device.systemVersion
	}
}
