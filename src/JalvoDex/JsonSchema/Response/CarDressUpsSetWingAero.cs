using System;

namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// ウイング・エアロ着せ替えのレスポンスに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class CarDressUpsSetWingAero
	{
		/// <summary>
		/// ウイング番号
		/// </summary>
		public int wing_index;

		/// <summary>
		/// エアロ番号
		/// </summary>
		public int aero_index;
	}
}
