namespace JalvoDex.JsonSchema.Request
{
	/// <summary>
	/// メダルで車を売却するのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class SalesSaleMedalCars
	{
		/// <summary>
		/// 売却する車のIDリスト
		/// </summary>
		public int[] car_have_ids;
	}
}
