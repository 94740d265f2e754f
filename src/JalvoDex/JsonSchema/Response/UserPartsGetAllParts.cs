using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツ全取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsGetAllParts
	{
		/// <summary>
		/// 所持コイン
		/// </summary>
		public int coin;

		/// <summary>
		/// パーツ強化費用
		/// </summary>
		public int parts_cost;

		/// <summary>
		/// 所持しているパーツ
		/// </summary>
		public Car.PartsSlot.Parts[] parts;
	}
}
