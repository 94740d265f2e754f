namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// メダルで車を買うのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class SalesBuyMedalCars
	{
		/// <summary>
		/// メダル所持量
		/// </summary>
		public int medal;

		/// <summary>
		/// 所持している車のトータル数
		/// </summary>
		public int have_cars_num;

		/// <summary>
		/// 所持可能な所持品数(車）
		/// </summary>
		public int have_cars_limit;

		/// <summary>
		/// 購入した車
		/// </summary>
		public Car[] cars;
	}
}
