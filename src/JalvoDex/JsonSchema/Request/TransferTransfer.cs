namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// データ引き継ぎ実行リクエストのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferTransfer
	{
		/// <summary>
		/// ユーザーID(UUID)
		/// </summary>
		public string user_id;

		/// <summary>
		/// パスフレーズ
		/// </summary>
		public string passphrase;
	}
}
