using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// パーツ装着のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsAttachParts
	{
		/// <summary>
		/// 車のパーツスロット種別
		/// </summary>
		public int car_slot_type;

		/// <summary>
		/// パーツID(所持品ID)
		/// </summary>
		public int have_id;
	}
}
