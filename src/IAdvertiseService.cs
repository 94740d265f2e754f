/// <summary>
/// Ad attribution events.
/// </summary>
public interface IAdvertiseService
{
	void Initialize();
	void SendFinishTutorial();
	/// <summary>
	/// item_price comes with its currency code in item_price_currency; buy_jpy is passed as a
	/// separate int.
	/// </summary>
	void SentPayment(string item_name, int item_num, string item_price_currency, double item_price, int buy_jpy);
	void SendLogin();
	void SendShareSocialNetwork();
}
