using System;
using static GARRIREXRacing;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// レース開始宣言のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class RaceStart
	{
		/// <summary>
		/// race_id
		/// </summary>
		public string race_id;

		/// <summary>
		/// 壊れたゴーストの情報を投げた場合にtrue
		/// </summary>
		public bool broken_ghost_data;
	}
}
