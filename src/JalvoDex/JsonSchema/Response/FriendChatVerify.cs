namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// フレンドチャット確認リクエストのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class FriendChatVerify
	{
		/// <summary>
		/// 結果ステータス
		/// 成功ステータス（Success:0）
		/// 失敗ステータス（Failed:1）
		/// NGワードステータス（NG:2）
		/// </summary>
		public int status;

		/// <summary>
		/// 変更に成功した、もしくはNGワードで失敗したチャットメッセージ
		/// </summary>
		public string comment;
	}
}
