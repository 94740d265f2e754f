using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 決済処理結果通知リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsBuyItem2
	{
		/// <summary>
		/// 決済情報ID
		/// </summary>
		public int payment_no;

		/// <summary>
		/// 購入商品ID
		/// </summary>
		public int shop_item_pack_id;
	}
}
