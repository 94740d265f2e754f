namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// カスタマイズ画面情報取得のレスポンスに用いるJSONスキーマファイルです。
	/// </summary>
	public class CarDressUpsGetDressUpInfo
	{
		/// <summary>
		/// 自身の差し色ID
		/// </summary>
		public int[] color_ids;

		/// <summary>
		/// ホイール情報
		/// </summary>
		public WheelInfo[] wheels;

		/// <summary>
		/// ネオン情報
		/// </summary>
		public NeonInfo[] neons;

		/// <summary>
		/// ホイール情報
		/// </summary>
		public class WheelInfo
		{
			/// <summary>
			/// ホイールID
			/// </summary>
			public int wheel_id;

			/// <summary>
			/// メーカーアイコンのパス
			/// </summary>
			public string maker_icon_path;

			/// <summary>
			/// ホイールロゴのパス
			/// </summary>
			public string wheel_logo_path;

			/// <summary>
			/// ホイールアイコンのパス
			/// </summary>
			public string wheel_icon_path;
		}

		/// <summary>
		/// ネオン情報
		/// </summary>
		public class NeonInfo
		{
			/// <summary>
			/// ネオンロゴのパス
			/// </summary>
			public string logo_path;

			/// <summary>
			/// ネオンアイコンのパス
			/// </summary>
			public string icon_path;

			/// <summary>
			/// ネオンID
			/// </summary>
			public int id;
		}
	}
}
