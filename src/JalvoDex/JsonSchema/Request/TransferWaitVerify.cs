namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// データ引き継ぎ検証リクエスト(かんたん番号からデータ情報)のリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferWaitVerify
	{
		/// <summary>
		/// 処理したいプレイヤーID
		/// </summary>
		public string player_id;

		/// <summary>
		/// データ引き継ぎリクエストID
		/// </summary>
		public string request_id;
	}
}
