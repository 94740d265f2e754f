using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 遷移準備進捗保存(アバター確定)のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class TutorialSelectInitAvatar
	{
		/// <summary>
		/// アバターID
		/// </summary>
		public int avatar_id;
	}
}
