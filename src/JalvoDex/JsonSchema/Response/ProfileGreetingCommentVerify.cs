namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 挨拶コメント変更最終確認リクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class ProfileGreetingCommentVerify
	{
		/// <summary>
		/// 結果ステータス
		/// 成功ステータス（Success:0）
		/// 失敗ステータス（Failed:1）
		/// NGワードステータス（NG:2）
		/// </summary>
		public int status;

		/// <summary>
		/// 変更に成功した、もしくはNGワードで失敗したコメント
		/// </summary>
		public string comment;
	}
}
