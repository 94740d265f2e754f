namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// シリアルコード入力のリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	public class TopInputSerialCode
	{
		/// <summary>
		/// キャンペーンID
		/// </summary>
		public int campaign_id;

		/// <summary>
		/// シリアルコード
		/// </summary>
		public string serial_code;
	}
}
