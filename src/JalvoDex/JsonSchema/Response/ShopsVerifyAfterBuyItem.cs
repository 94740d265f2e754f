using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 商品購入のDB更新処理レスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsVerifyAfterBuyItem
	{
		/// <summary>
		/// ゲーム内通貨購入後のDB更新処理の結果
		/// Success:0, LogicErr:101～
		/// </summary>
		public int result;
	}
}
