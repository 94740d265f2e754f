using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// パーツパワーアップのリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsPowerUp
	{
		/// <summary>
		/// パワーアップさせる対象のパーツの所持ID
		/// </summary>
		public int base_parts_have_id;

		/// <summary>
		/// パワーアップ素材になるパーツの所持ID
		/// </summary>
		public int[] material_parts_have_ids;
	}
}
