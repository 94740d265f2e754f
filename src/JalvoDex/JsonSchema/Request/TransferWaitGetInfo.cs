namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// データ引き継ぎ発行待ちリクエストのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferWaitGetInfo
	{
		/// <summary>
		/// データ引き継ぎリクエストID
		/// </summary>
		public string request_id;
	}
}
