using System;


namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 差し色設定リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class CarDressUpsSetColor
	{
		/// 差し色番号
		public int color_index;
	};
}
