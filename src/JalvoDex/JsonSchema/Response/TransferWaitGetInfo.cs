namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// データ引き継ぎコード発行待ちリクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class TransferWaitGetInfo
	{
		/// <summary>
		/// ステータス
		/// Success:0, Failed:1, NoData:2
		/// </summary>
		public int result;

		/// <summary>
		/// supergroupID
		/// </summary>
		public string player_id;

		/// <summary>
		/// ユーザー名
		/// </summary>
		public string name;

		/// <summary>
		/// かんたん番号
		/// </summary>
		public string kantan_number;

		/// <summary>
		/// 新規データの有無（surveyカウント用に返却する）
		/// </summary>
		public bool can_new;
	}
}
