using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// レース開始宣言のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class RaceStart
	{
		/// <summary>
		/// 0→そのまま遷移
		/// 1→エラー
		/// 2→ガソリン不足
		/// 3→ガソリンを補充してください。
		/// </summary>
		public int status;

		/// <summary>
		/// ガソリン残量
		/// </summary>
		public int gasoline;
	}
}
