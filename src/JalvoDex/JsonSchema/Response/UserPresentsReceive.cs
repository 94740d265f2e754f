using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// プレゼントボックスプレゼント受取のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPresentsReceive
	{
		/// <summary>
		/// 残りガシャチケット総数
		/// </summary>
		public int gasha_point;

		/// <summary>
		/// ゲーム内通貨所持量
		/// </summary>
		public int coin;

		/// <summary>
		/// 受け取ろうとしたプレゼントの結果
		/// </summary>
		public Result[] results;

		/// <summary>
		/// 受け取ろうとしたプレゼントの結果
		/// </summary>
		public class Result
		{
			/// <summary>
			/// プレゼントNo
			/// </summary>
			public int present_no;

			/// <summary>
			/// 戻り値
			/// 0:正常, 100以上:エラー
			/// </summary>
			public int result;
		}
	}
}
