using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// アイテム排出率情報取得のリクエストに用いる、アイテム排出率情報取得のリクエストに用いられます。
	/// </summary>
	[Serializable]
	public class GashasGetObjectsRateInfo
	{
		/// <summary>
		/// ガシャ種別
		/// </summary>
		public int gasha_id;
	}
}
