using System.Collections.Generic;
using UnityEngine;

public class ValvanorFacebookEventTest : MonoBehaviour {
	// イベント名の定数
	public class FBAppEventName {
		public const string AchievedLevel = "fb_mobile_level_achieved";	// アプリ内でレベルに到達
		public const string ActivatedApp = "fb_mobile_activate_app";	// モバイルでアプリが起動
		public const string AddedPaymentInfo = "fb_mobile_add_payment_info";	// 支払方法を追加
		public const string AddedToCart = "fb_mobile_add_to_cart";	// カートに追加
		public const string AddedToWishlist = "fb_mobile_add_to_wishlist";	// ウィッシュリストに追加
		public const string CompletedRegistration = "fb_mobile_complete_registration";	// アプリ内で登録を完了
		public const string CompletedTutorial = "fb_mobile_tutorial_completion";	// アプリ内でチュートリアルを完了
		public const string InitiatedCheckout = "fb_mobile_initiated_checkout";	// アプリ内で支払い情報を入力
		public const string Purchased = "fb_mobile_purchase";	// アプリ内でのお買い物
		public const string Rated = "fb_mobile_rate";	// アプリ内でコンテンツを評価
		public const string Searched = "fb_mobile_search";	// アプリ内で検索
		public const string SpentCredits = "fb_mobile_spent_credits";	// アプリ内通貨を消費
		public const string UnlockedAchievement = "fb_mobile_achievement_unlocked";	// アプリ内でアチーブメントを獲得
		public const string ViewedContent = "fb_mobile_content_view";	// アプリ内でのコンテンツ閲覧
	}

	// パラメータ名の定数
	public class FBAppEventParameterName {
		public const string ContentID = "fb_content_id";	// コンテンツの識別子
		public const string ContentType = "fb_content_type";	// コンテンツの種別
		public const string Currency = "fb_currency";	// 通貨
		public const string Description = "fb_description";	// コンテンツの詳細
		public const string Level = "fb_level";	// 到達したレベル
		public const string MaxRatingValue = "fb_max_rating_value";	// 評価の最高値
		public const string NumItems = "fb_num_items";	// 商品の個数
		public const string PaymentInfoAvailable = "fb_payment_info_available";	// 支払い情報は使用可能か
		public const string RegistrationMethod = "fb_registration_method";	// 完了した登録の方法
		public const string SearchString = "fb_search_string";	// 検索で使用される文字列
		public const string Success = "fb_success";	// アチーブメントの獲得、ゲームのレベルクリアなどに成功したか
	}

	// Use this for initialization
	void Start () {
		
	}
	
	void LogEvent(string eventName, Dictionary<string, object> parameters = null) {
		#if UNITY_ANDROID
		FacebookAndroid.logEvent(eventName, parameters);
		#else
		FacebookiOS.logEvent(eventName, parameters);
		#endif
	}
	void LogEvent(string eventName, double valueToSum, Dictionary<string, object> parameters = null) {
		#if UNITY_ANDROID
		FacebookAndroid.logEvent(eventName, valueToSum, parameters);
		#else
		FacebookiOS.logEvent(eventName, valueToSum, parameters);
		#endif
	}

	void OnGUI () {
		GUILayoutOption[] buttonOptions = {
			GUILayout.MinHeight(100.0f)
			,GUILayout.MinWidth(200.0f)
			,GUILayout.MaxWidth(200.0f)
		};

		if (GUILayout.Button("ActivatedApp", buttonOptions)) {
			LogEvent(FBAppEventName.ActivatedApp);
		}
		if (GUILayout.Button("AchievedLevel", buttonOptions)) {
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(FBAppEventParameterName.Level, 1);
			LogEvent(FBAppEventName.AchievedLevel, param);
		}
		if (GUILayout.Button("CompletedTutorial", buttonOptions)) {
			LogEvent(FBAppEventName.CompletedTutorial);
		}
		if (GUILayout.Button("Purchased", buttonOptions)) {
			Dictionary<string, object> param = new Dictionary<string, object>();
			param.Add(FBAppEventParameterName.Currency, "USD");
			LogEvent(FBAppEventName.Purchased, 1.01, param);
			LogEvent("hoge", 1.01, param);
		}
	}
}
