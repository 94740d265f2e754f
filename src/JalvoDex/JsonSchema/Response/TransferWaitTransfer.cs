namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// データ引き継ぎ実行リクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferWaitTransfer
	{
		/// <summary>
		/// ステータス
		/// Success:0, Miss:1
		/// </summary>
		public int result;

		/// <summary>
		/// DBから返却する、処理実行後の状態を示すリクエストID
		/// </summary>
		public string request_id;
	}
}
