using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// プレゼントボックスプレゼント一覧取得のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPresentsGetPresentsInfo
	{
		/// <summary>
		/// プレゼントの種類
		/// Item : 0, Car : 1
		/// </summary>
		public int category;
	}
}
