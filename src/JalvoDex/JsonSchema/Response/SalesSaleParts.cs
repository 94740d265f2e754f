using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツ売却のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class SalesSaleParts
	{
		/// <summary>
		/// ゲーム内通貨所持量
		/// </summary>
		public int coin;

		/// <summary>
		/// パーツ情報
		/// </summary>
		public Car.PartsSlot.Parts[] parts;
	}
}
