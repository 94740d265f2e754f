namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// メダルで車を売るのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class SalesSaleMedalCars
	{
		/// <summary>
		/// メダル所持量
		/// </summary>
		public int medal;

		/// <summary>
		/// 売却した車
		/// </summary>
		public Car[] cars;
	}
}
