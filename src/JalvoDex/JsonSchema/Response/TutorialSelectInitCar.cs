using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 遷移準備進捗保存(車)のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialSelectInitCar
	{
		/// <summary>
		/// チュートリアルフェイズ番号
		/// 30-33が返却される
		/// </summary>
		public int tutorial_phase;
	}
}
