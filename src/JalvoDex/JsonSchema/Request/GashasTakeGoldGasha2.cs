using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ゴールドガシャを引くのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class GashasTakeGoldGasha2
	{
		/// <summary>
		/// 購入対象ガシャ種別
		/// </summary>
		public int gasha_id;

		/// <summary>
		/// 決済情報ID
		/// </summary>
		public int payment_no;

		/// <summary>
		/// 引いたガシャ情報
		/// </summary>
		public int take_num;
	}
}
