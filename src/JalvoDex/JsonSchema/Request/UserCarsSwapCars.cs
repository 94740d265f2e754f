using System;

namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 引き出しから取り出し、入れるのリクエストに用いるJSONスキーマファイルです。
	/// </summary>
	[Serializable]
	public class UserCarsSwapCars
	{
		/// <summary>
		/// ガレージに入れる車の所持ID群
		/// </summary>
		public int[] garage_car_ids;

		/// <summary>
		/// 引き出しに入れる車の所持ID群
		/// </summary>
		public int[] car_box_car_ids;
	}
}
