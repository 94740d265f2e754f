using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ゴールドチケット商品購入リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsBuyGold
	{
		/// <summary>
		/// 決済処理商品ID(シリアル番号に当たる)
		/// </summary>
		public string product_id;

		/// <summary>
		/// applestore受領データ(base64エンコード済み)(無料配送時は""でOK)
		/// </summary>
		public string receipt_data;

		/// <summary>
		/// android用(端末)受領データ(無料配送時は""でOK)
		/// </summary>
		public string receipt_data2;

		/// <summary>
		/// 通貨・国別記号(jpy, krw, tw, us, eur, etc)
		/// </summary>
		public string currency;

		/// <summary>
		/// sbsd処理事に記録する、商品単価[ロケール依存]
		/// </summary>
		public float unit_price;
	}
}
