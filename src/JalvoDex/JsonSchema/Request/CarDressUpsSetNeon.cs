using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ネオン設定リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class CarDressUpsSetNeon
	{
		/// ネオン番号
		public int id;
	};
}
