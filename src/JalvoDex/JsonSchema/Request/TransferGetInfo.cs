namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// データ引き継ぎコード発行リクエストのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferGetInfo
	{
		/// <summary>
		/// 引き継ぎトライ回数を省略されたらカウントしない
		/// </summary>
		public bool is_new;
	}
}
