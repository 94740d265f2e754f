using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// プレゼントボックスプレゼント一覧取得のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserPresentsGetPresentsInfo
	{
		/// <summary>
		/// プレゼント個数
		/// </summary>
		public int present_num;

		/// <summary>
		/// プレゼント一覧
		/// </summary>
		public Present[] presents;

		/// <summary>
		/// プレゼント一覧
		/// </summary>
		public class Present
		{
			/// <summary>
			/// プレゼントNo
			/// </summary>
			public int present_no;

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
		}
	}
}
