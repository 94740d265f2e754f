using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// ゴールドチケット商品情報取得のレスポンスに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsGetGoldsInfo
	{
		/// <summary>
		/// ゴールドチケット情報
		/// </summary>
		public Gold[] golds;

		/// <summary>
		/// ゴールドチケット月間限度額
		/// </summary>
		public int monthly_limit;

		/// <summary>
		/// クレジットカードで購入されているdocomo決済金額
		/// </summary>
		public int payment;

		/// <summary>
		/// ゴールドチケットの詳細
		/// </summary>
		public class Gold
		{
			/// <summary>
			/// 決済処理商品ID
			/// </summary>
			public string product_id;

			/// <summary>
			/// 付与するゴールドチケットの数
			/// </summary>
			public int gold;

			/// <summary>
			/// 購入に必要な課金額
			/// </summary>
			public int jpy;

			/// <summary>
			/// 購入可能フラグ
			/// </summary>
			public bool can_buy;
		}
	}
}
