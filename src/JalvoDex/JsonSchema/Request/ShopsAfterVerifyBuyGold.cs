using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ゴールドチケット購入後処理リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsAfterVerifyBuyGold
	{
		/// <summary>
		/// DBから返却した処理実行後の状態を示すリクエストID
		/// </summary>
		public string request_id;
	}
}
