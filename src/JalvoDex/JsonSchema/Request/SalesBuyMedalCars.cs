namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// メダルで車を買うのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class SalesBuyMedalCars
	{
		/// <summary>
		/// 買う車のIDリスト
		/// </summary>
		public int[] car_ids;
	}
}
