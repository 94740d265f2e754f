using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 商品購入のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsBuyItem
	{
		/// <summary>
		/// ゲーム内通貨での購入処理リクエストID
		/// </summary>
		public string request_id;
	}
}
