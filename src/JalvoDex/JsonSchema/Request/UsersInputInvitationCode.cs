namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 招待コード入力のリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class UsersInputInvitationCode
	{
		/// <summary>
		/// 招待コード
		/// </summary>
		public string invitation_code;
	}
}
