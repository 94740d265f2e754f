namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// プッシュ通知登録
	/// プッシュ通知を受けるために端末の登録を行います。
	/// </summary>
	public class PushNotificationRegister
	{
		/// <summary>
		/// Push token the platform issued to this device, sent as text.
		/// </summary>
		public string device_token;
	}
}
