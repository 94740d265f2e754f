using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// パーツ売却のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class SalesSaleParts
	{
		/// <summary>
		/// 売却するパーツの所持IDの配列
		/// </summary>
		public int[] parts_have_ids;
	}
}
