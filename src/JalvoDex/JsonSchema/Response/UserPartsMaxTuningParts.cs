using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツ一括Maxチューニングのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsMaxTuningParts
	{
		/// <summary>
		/// 所持している車
		/// </summary>
		public Car[] cars;
	}
}
