/*
 * Implements the advertising interface with empty methods, so every initialization and event call
 * does nothing.
 */
using UnityEngine;

public class AdvertiseServiceDummy : MonoBehaviour, IAdvertiseService{
	public void Initialize()
	{
	}

	public void SendFinishTutorial(){}

	public void SentPayment(string item_name, int item_num, string item_price_currency, double item_price, int buy_jpy){}

	public void SendLogin(){}

	public void SendShareSocialNetwork(){}
}
