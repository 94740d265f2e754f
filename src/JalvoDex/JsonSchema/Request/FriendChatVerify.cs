namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// フレンドチャット確認リクエストのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class FriendChatVerify
	{
		/// <summary>
		/// 相手のユーザーID
		/// </summary>
		public string target_user_id;

		/// <summary>
		/// サーバから受け取った一時チャットID
		/// </summary>
		public string temp_message_id;
	}
}
