namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 挨拶コメント変更リクエストのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class ProfileGreetingCommentRegister
	{
		/// <summary>
		/// 変更コメント
		/// </summary>
		public string comment;
	}
}
