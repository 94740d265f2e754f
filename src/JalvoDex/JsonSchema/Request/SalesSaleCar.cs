using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 車売却のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class SalesSaleCar
	{
		/// <summary>
		/// 売却する車の所持IDの配列
		/// </summary>
		public int[] car_have_ids;
	}
}
