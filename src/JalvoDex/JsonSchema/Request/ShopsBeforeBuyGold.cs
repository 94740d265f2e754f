using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ゴールドチケット商品購入前処理リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsBeforeBuyGold
	{
		/// <summary>
		/// 決済処理商品ID(シリアル番号に当たる)
		/// </summary>
		public string product_id;
	}
}
