using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// パーツ起動チケット使用のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPartsUsePartsActivateTicket
	{
		/// <summary>
		/// 0→何も変化なし
		/// 1→使用しました
		/// 2→チケット数がありません。
		/// 3→使用してください。(巳速通信対象のみ)
		/// </summary>
		public int status;

		/// <summary>
		/// パーツ取り付け対象の自分車
		/// </summary>
		public Car mycar;
	}
}
