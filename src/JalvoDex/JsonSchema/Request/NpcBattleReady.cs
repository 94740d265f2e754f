using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// NPCバトルレディ情報取得のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class NpcBattleReady
	{
		/// <summary>
		/// 対戦相手のNPC ID
		/// </summary>
		public string npc_id;

		//NPCは車の情報はサーバで確定するから渡さない
		//RPはリベンジ時に変動する可能性があるが、変動はサーバ側で処理するので渡さない

		/// <summary>
		/// リベンジ回数
		/// </summary>
		public int revenge_num;
	}
}
