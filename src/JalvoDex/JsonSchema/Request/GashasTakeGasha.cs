using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ガシャを引くのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class GashasTakeGasha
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

		/// <summary>
		/// ①有償ガシャ特典宝くじで使う②単発特別ガシャの無料お試し
		/// </summary>
		public bool free_flag;
	}
}
