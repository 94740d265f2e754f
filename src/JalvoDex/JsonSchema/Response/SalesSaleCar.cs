using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 車売却のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class SalesSaleCar
	{
		/// <summary>
		/// ゲーム内通貨所持量
		/// </summary>
		public int coin;

		/// <summary>
		/// 車情報
		/// </summary>
		public Car[] cars;
	}
}
