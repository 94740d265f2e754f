namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// 車グレードアップのリクエストに用いられるJSONスキーマファイルです。
	/// </summary>
	public class UserCarsGradeUpCar
	{
		/// <summary>
		/// 対象車
		/// </summary>
		public int base_car_have_id;

		/// <summary>
		/// 素材車
		/// </summary>
		public int material_car_have_id;
	}
}
