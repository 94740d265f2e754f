namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 挨拶コメント変更最終確認リクエストのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class ProfileGreetingCommentVerify
	{
		/// <summary>
		/// サーバから受け取った一時チャットID
		/// </summary>
		public string temp_message_id;
	}
}
