using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// ゴールドチケット購入後処理のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsAfterVerifyBuyGold
	{
		/// <summary>
		/// ゴールドチケット購入後処理結果
		/// Success:0, LogicErr:101～
		/// </summary>
		public int result;
	}
}
