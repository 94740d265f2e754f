using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 遷移準備進捗保存(ROOKIE卒業)のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialRookieEnd 
	{
		/// <summary>
		/// チュートリアルフェイズ番号
		/// 110が返却される
		/// </summary>
		public int tutorial_phase;
	}
}
