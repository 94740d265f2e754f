using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// プレゼントボックスプレゼント受取のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPresentsReceive
	{
		/// <summary>
		/// 受け取るプレゼントNo
		/// </summary>
		public int[] present_no;
	}
}
