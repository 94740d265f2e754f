using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// TUTORIAL画面 使用可能なアバター取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialGetInitAvatar
	{
		/// <summary>
		/// チュートリアルフェイズ番号
		/// 50が返却される
		/// </summary>
		public int tutorial_phase;

		/// <summary>
		/// アバター情報リスト
		/// </summary>
		public Avatar[] avatars;

		/// <summary>
		/// アバター情報リスト
		/// </summary>
		public class Avatar
		{
			/// <summary>
			/// アバターID
			/// </summary>
			public int avatar_id;

			/// <summary>
			/// サムネ画像
			/// </summary>
			public string icon_path;
		}
	}
}
