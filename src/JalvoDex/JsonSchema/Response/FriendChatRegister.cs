namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// フレンドチャット登録リクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class FriendChatRegister
	{
		/// <summary>
		/// 一時メッセージIDを返却する
		/// </summary>
		public string temp_message_id;
	}
}
