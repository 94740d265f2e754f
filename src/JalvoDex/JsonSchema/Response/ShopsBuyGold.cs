using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// ゴールドチケット商品購入リクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsBuyGold
	{
		/// <summary>
		/// sbsd特有のID
		/// </summary>
		public string verify_id;

		/// <summary>
		/// sbsd特有のKEY
		/// </summary>
		public string verify_key;

		/// <summary>
		/// ゴールドチケット購入処理リクエストID
		/// </summary>
		public string request_id;
	}
}
