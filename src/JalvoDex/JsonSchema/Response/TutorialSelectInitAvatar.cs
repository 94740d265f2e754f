using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 遷移準備進捗保存(アバター)のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialSelectInitAvatar
	{
		/// <summary>
		/// チュートリアルフェイズ番号
		/// 50が返却される
		/// </summary>
		public int tutorial_phase;
	}
}
