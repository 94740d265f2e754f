using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ゴールドチケット商品情報取得のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ShopsGetGoldsInfo
	{
		/// <summary>
		/// 誕生日（誕生日月特典表示に用いる）
		/// </summary>
		public string birthday;
	}
}
