namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// データ引き継ぎコード発行リクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferGetInfo
	{
		/// <summary>
		/// データ引き継ぎ処理リクエストID
		/// </summary>
		public string request_id;
	}
}
