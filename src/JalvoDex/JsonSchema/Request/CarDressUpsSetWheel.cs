using System;


namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ホイール設定リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class CarDressUpsSetWheel
	{
		/// ホイール番号
		public int wheel_id;
	};
}
