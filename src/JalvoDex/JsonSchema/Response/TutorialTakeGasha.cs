using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 遷移準備進捗保存(ガシャ引けた)のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialTakeGasha
	{
		/// <summary>
		/// チュートリアルフェイズ番号
		/// 90が返却される
		/// </summary>
		public int tutorial_phase;
	}
}
