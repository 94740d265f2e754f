namespace JalvoDex.JsonSchema.Response
{
	/// <summary>
	/// 決済処理結果通知のレスポンスに用いられるJSONスキーマファイルです。
	/// </summary>
	public class ShopsBuyItem2
	{
	}
}
