namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// メダルで車を買うのレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class SalesGetBuyMedalCarInfo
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
		/// 買える車のリスト
		/// </summary>
		public Car[] cars;
	}
}
