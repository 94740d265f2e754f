using System;
using System.ComponentModel;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// チャレンジバトル対戦相手一覧取得のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class ChallengeBattleReady
	{
		/// <summary>
		/// 対戦相手のユーザーID
		/// </summary>
		public string target_user_id;

		/// <summary>
		/// 対戦相手の車(-1は固有車)
		/// </summary>
		[DefaultValue(0)]
		public int target_mst_car_id;

		/// <summary>
		/// 対戦相手の(担ぐ車用の)RP (プレイヤーの場合はサーバを信用するが担ぐ車の場合は不正が入るのでここで。
		/// </summary>
		[DefaultValue(0)]
		public int target_rp;

		/// <summary>
		/// リベンジ回数
		/// </summary>
		public int revenge_num;
	}
}
