namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// データ引き継ぎ検証リクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferTransfer
	{
		/// <summary>
		/// データ引き継ぎ処理リクエストID
		/// </summary>
		public string request_id;
	}
}
