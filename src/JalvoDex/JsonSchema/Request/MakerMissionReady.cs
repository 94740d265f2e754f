/*
 * Request body naming one maker mission by its IDs, plus how many times the player has retried it.
 */
using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// MAKERミッションレディ情報取得のリクエストに用いるJSONスキーマファイルです。
	/// *基本的に材料が足りなければリベンジ連打等しない限りは不正確定(当たり車をリベンジ連打してドロップしたパーツで当たりを追加すればドロップというチート可能)
	/// </summary>
	[Serializable]
	public class MakerMissionReady
	{
		public int maker_id; // サーバMAST準拠、CSと逆
		public int mission_id; // サーバMAST準拠、CSと逆
		public int revenge_num;
	}
}
