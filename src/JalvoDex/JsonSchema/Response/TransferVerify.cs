namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// データ引き継ぎ検証リクエスト(かんたん番号からデータ情報)のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferVerify
	{
		/// <summary>
		/// データ引き継ぎ処理リクエストID
		/// </summary>
		public string request_id;
	}
}
