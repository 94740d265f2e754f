using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// パーツ取り外しのリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsDetachParts
	{
		/// <summary>
		/// パーツの所持ID
		/// </summary>
		public int have_id;
	}
}
