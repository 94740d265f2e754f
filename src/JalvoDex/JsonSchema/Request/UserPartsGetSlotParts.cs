using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// スロット別パーツ情報取得のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsGetSlotParts
	{
		/// <summary>
		/// パーツスロット種別
		/// </summary>
		public int parts_slot_type;
	}
}
