using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツ起動チケット数取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsGetPartsActivateTicketNum
	{
		/// <summary>
		/// パーツ起動チケット数
		/// </summary>
		public int ticket_num;
	}
}
