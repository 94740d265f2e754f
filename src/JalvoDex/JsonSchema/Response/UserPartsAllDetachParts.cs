using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツ一括全外しのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsAllDetachParts
	{
		/// <summary>
		/// 車
		/// </summary>
		public Car car;
	}
}
