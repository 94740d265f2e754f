/*
 * Sends launch, tutorial-completion and revenue events through the Adjust SDK. Initialize must run
 * first, because it adds the Adjust component and starts the session. Login and social-share calls
 * send nothing.
 */
using UnityEngine;

public class AdvertiseServiceEnglish : MonoBehaviour, IAdvertiseService{
	public void Initialize(){
		Adjust adjust = gameObject.AddComponent<Adjust>();
		adjust.appToken = "YOUR_ADJUST_APP_TOKEN";
		adjust.environment = com.adjust.sdk.AdjustUtil.AdjustEnvironment.Production;
		Adjust.appDidLaunch(adjust.appToken, adjust.environment, adjust.logLevel, adjust.eventBuffering);
	}

	public void SendFinishTutorial(){
		Adjust.trackEvent("YOUR_TUTORIAL_EVENT_TOKEN", null);
	}
	
	public void SentPayment(string item_name, int item_num, string item_price_currency, double item_price, int buy_jpy){
		// Only buy_jpy is used, multiplied by 100. For example, 120 becomes 12000.0; the item
		// name, count, currency and price are ignored.
		Adjust.trackRevenue(buy_jpy * 100.0, "YOUR_REVENUE_EVENT_TOKEN", null);	//for Production
	}

	public void SendLogin(){
		
	}

	public void SendShareSocialNetwork(){}
}
