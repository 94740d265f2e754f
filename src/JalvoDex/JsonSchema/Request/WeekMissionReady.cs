using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// WEEKミッションレディ情報取得のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class WeekMissionReady
	{
		/// <summary>
		/// 週(0-3)
		/// </summary>
		public int week_index;

		/// <summary>
		/// 日（月-金）
		/// </summary>
		public int day_of_week;

		/// <summary>
		/// 難易度
		/// </summary>
		public int difficulty;

		/// <summary>
		/// ミッションID
		/// </summary>
		public int mission_id;

		/// <summary>
		/// リベンジ回数
		/// </summary>
		public int revenge_num;
	}
}
