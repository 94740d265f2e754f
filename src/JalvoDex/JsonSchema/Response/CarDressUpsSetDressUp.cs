using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// カスタマイズ設定のレスポンスに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class CarDressUpsSetDressUp
	{
		/// <summary>
		/// 自身の差し色ID
		/// </summary>
		public int[] color_ids;
	}
}
