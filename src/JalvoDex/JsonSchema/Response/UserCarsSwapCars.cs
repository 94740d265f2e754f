namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 引き出しから取り出し、入れるのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class UserCarsSwapCars
	{
		/// <summary>
		/// 車引き出しの車
		/// </summary>
		public Car[] car_box_cars;
	}
}
