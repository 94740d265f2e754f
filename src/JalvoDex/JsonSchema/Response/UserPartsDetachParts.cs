using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツ取り外しのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsDetachParts
	{
		/// <summary>
		/// 車
		/// </summary>
		public Car car;
	}
}
