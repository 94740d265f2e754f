namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// データ引き継ぎ検証リクエスト(かんたん番号からデータ情報)のリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferWaitTransfer
	{
		/// <summary>
		/// ユーザーID(UUID)
		/// </summary>
		public string user_id;

		/// <summary>
		/// データ引き継ぎリクエストID
		/// </summary>
		public string request_id;
	}
}
