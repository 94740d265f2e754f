using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// ゴールドチケット購入最終処理のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsVerifyBuyGold
	{
		/// <summary>
		/// ゴールドチケット購入処理結果
		/// </summary>
		public int result;

		/// <summary>
		/// エラーコード
		/// </summary>
		public int error_code;

		/// <summary>
		/// エラーメッセージ
		/// </summary>
		public string message;

		/// <summary>
		/// ゴールドチケット残高
		/// </summary>
		public int gold;

		/// <summary>
		/// ゴールドチケット購入数
		/// </summary>
		public int buy_gold;

		/// <summary>
		/// 購入金額
		/// </summary>
		public int buy_jpy;

		/// <summary>
		/// DBから返却する、処理実行後の状態を示すリクエストID
		/// </summary>
		public string after_request_id;
	}
}
