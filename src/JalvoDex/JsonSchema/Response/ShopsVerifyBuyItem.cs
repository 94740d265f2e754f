using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 商品購入の最終処理レスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsVerifyBuyItem
	{
		/// <summary>
		/// ゲーム内通貨での購入結果
		/// </summary>
		public int result;

		/// <summary>
		/// DBから返却する、処理実行後の状態を示すリクエストID
		/// </summary>
		public string after_request_id;
	}
}
