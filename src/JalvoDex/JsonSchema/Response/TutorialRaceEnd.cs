using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 遷移準備進捗保存(TUTORIALレース完了)のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialRaceEnd
	{
		/// <summary>
		/// チュートリアルフェイズ番号
		/// 40が返却される
		/// </summary>
		public int tutorial_phase;
	}
}
