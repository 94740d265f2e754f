using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 不要車一括売却情報取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class SalesGetCarInfo
	{
		/// <summary>
		/// ゲーム内通貨所持量
		/// </summary>
		public int coin;

		/// <summary>
		/// メダル所持量
		/// </summary>
		public int medal;

		/// <summary>
		/// 売却対象の車
		/// </summary>
		public Car[] cars;
	}
}
