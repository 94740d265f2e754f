namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// データ引き継ぎ検証リクエスト(かんたん番号からデータ情報)のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferWaitVerify
	{
		/// <summary>
		/// ステータス
		/// Success:0, Failed:1, NoData:2, Miss:3
		/// </summary>
		public int result;

		/// <summary>
		/// ユーザーID
		/// </summary>
		public string user_id;

		/// <summary>
		/// パスフレーズ
		/// </summary>
		public string passphrase;
	}
}
