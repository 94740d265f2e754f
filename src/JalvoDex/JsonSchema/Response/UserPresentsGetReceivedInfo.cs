using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// プレゼントボックス受取済みプレゼント一覧取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPresentsGetReceivedInfo
	{
		/// <summary>
		/// 受取済みプレゼント一覧
		/// </summary>
		public Receive[] receives;

		/// <summary>
		/// 受取済みプレゼント情報
		/// </summary>
		public class Receive
		{
			/// <summary>
			/// プレゼントオブジェクト種別
			/// </summary>
			public int object_type;

			/// <summary>
			/// 名前ID(スプレッドシート参照)(一位キー:ネームID)
			/// </summary>
			public string name_id;

			/// <summary>
			/// 説明ID(スプレッドシート参照)(一位キー:ネームID)
			/// </summary>
			public string setumei_id;

			/// <summary>
			/// アイコンのパス
			/// </summary>
			public string icon_path;

			/// <summary>
			/// 個数
			/// </summary>
			public int num;

			/// <summary>
			/// 取得日
			/// </summary>
			public string obtained_date;

			/// <summary>
			/// プレゼント受取日
			/// </summary>
			public string received_date;
		}
	}
}
