namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// フレンドチャット登録リクエストのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class FriendChatRegister
	{
		/// <summary>
		/// 相手のユーザーID
		/// </summary>
		public string target_user_id;

		/// <summary>
		/// 送信メッセージ
		/// </summary>
		public string comment;
	}
}
