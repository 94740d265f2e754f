namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 挨拶コメント変更リクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class ProfileGreetingCommentRegister
	{
		/// <summary>
		/// 一時メッセージIDを返却する
		/// </summary>
		public string temp_message_id;
	}
}
