namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// SNS貢献宣言のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	public class UserItemsSnsContribution
	{
		/// <summary>
		/// 宣言種別
		/// Twitter:0, Facebook:1
		/// </summary>
		public int type;
	}
}
