using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツ装着のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsAttachParts
	{
		/// <summary>
		/// 所持している車
		/// </summary>
		public Car[] cars;
	}
}
