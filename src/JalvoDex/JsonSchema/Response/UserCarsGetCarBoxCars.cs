namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 車引出し所の車群取得のレスポンスに用いるJSONスキーマファイルです。
	/// </summary>
	public class UserCarsGetCarBoxCars
	{
		/// <summary>
		/// 所持している車のトータル数
		/// </summary>
		public int have_cars_num;

		/// <summary>
		/// 所持可能な所持品数
		/// </summary>
		public int have_cars_limit;

		/// <summary>
		/// 車引出し所の車のトータル数
		/// </summary>
		public int car_box_cars_num;

		/// <summary>
		/// 車引き出しの枠数
		/// </summary>
		public int car_box_cars_limit;

		/// <summary>
		/// ガレージの車
		/// </summary>
		public Car[] _PLAYER_CARS;

		/// <summary>
		/// 車引き出しの車
		/// </summary>
		public Car[] car_box_cars;
	}
}
