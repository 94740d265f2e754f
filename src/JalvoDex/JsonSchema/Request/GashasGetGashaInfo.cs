using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ガシャ情報取得のリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class GashasGetGashaInfo
	{
		/// <summary>
		/// 購入対象ガシャ種別
		/// </summary>
		public int gasha_id;
	}
}
