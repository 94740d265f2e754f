using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ゴールドチケット購入最終処理リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsVerifyBuyGold
	{
		/// <summary>
		/// 決済処理商品ID(シリアル番号に当たる)
		/// </summary>
		public string product_id;

		/// <summary>
		/// sbsd特有のID
		/// </summary>
		public string verify_id;

		/// <summary>
		/// sbsd特有のKEY
		/// </summary>
		public string verify_key;

		/// <summary>
		/// 通貨・国別記号(jpy, krw, tw, us, eur, etc)
		/// </summary>
		public string currency;

		/// <summary>
		/// sbsd処理事に記録する、商品単価[ロケール依存]
		/// </summary>
		public float unit_price;

		/// <summary>
		/// ゴールドチケット購入処理リクエストID
		/// </summary>
		public string request_id;
	}
}
