using System;


namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// ウイング・エアロ設定リクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class CarDressUpsSetWingAero
	{
		/// ウイング・エアロ番号
		public int wing_aero_index;
	};
}
