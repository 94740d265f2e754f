using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 不要パーツ一括売却情報取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class SalesGetPartsInfo
	{
		/// <summary>
		/// ゲーム内通貨所持量
		/// </summary>
		public int coin;

		/// <summary>
		/// 所持しているパーツ
		/// </summary>
		public Car.PartsSlot.Parts[] parts;
	}
}
