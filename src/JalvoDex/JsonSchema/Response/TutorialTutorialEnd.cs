using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 遷移準備進捗保存(チュートリアル終了)のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialTutorialEnd
	{
		/// <summary>
		/// チュートリアルフェイズ番号
		/// 100が返却される
		/// </summary>
		public int tutorial_phase;
	}
}
