using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツパワーアップのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsPowerUp
	{
		/// <summary>
		/// 所持コイン
		/// </summary>
		public int coin;

		/// <summary>
		/// パワーアップに使用したパーツの値段
		/// </summary>
		public int parts_cost;

		/// <summary>
		/// 所持しているパーツ
		/// </summary>
		public Car.PartsSlot.Parts[] parts;

		/// <summary>
		/// パーツ取り付け対象の自分車
		/// </summary>
		public Car mycar;
	}
}
