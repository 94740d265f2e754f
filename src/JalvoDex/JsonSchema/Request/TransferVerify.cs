namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// データ引き継ぎ検証リクエスト(かんたん番号からデータ情報)のリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferVerify
	{
		/// <summary>
		/// プレイヤーID
		/// </summary>
		public string player_id;

		/// <summary>
		/// かんたん番号
		/// </summary>
		public string kantan_number;
	}
}
