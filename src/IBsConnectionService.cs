using System;
using UnityEngine;


/// <summary>
/// Client side of every server call. Each method sends one request and reports the response only
/// through its callback. The mission, battle and race groups follow a ready, start, result order,
/// and several comments require start to succeed before the real start.
/// </summary>
public interface IBsConnectionService
{
    /// <summary>
    /// The last login time as a UTC string; its format is set by the implementing class.
    /// </summary>
    string lastLoginDateUtc { get; }

    /// <summary>
    /// top.get_api_urlを送信し、レスポンスの接続サーバのURLを取得する
    /// 運営で使用する環境を切り替えるため、アプリ毎に違うURLが応答される
    /// </summary>
	/// <param name="req">top.get_api_urlのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TopGetApiUrl(JalvoDex.Protocol.TopGetApiUrl.Request req, AsyncCallback<JalvoDex.Protocol.TopGetApiUrl.Response> callback);

	/// <summary>
	/// プレイヤーの登録
	/// </summary>
	/// <param name="req">users.registerのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	[System.ObsoleteAttribute("UsersRegisterを使用してください")]
	void Registeruser(JalvoDex.Protocol.RegisterUser.Request req, AsyncCallback<JalvoDex.Protocol.RegisterUser.Response> callback);
	/// <summary>
	/// プレイヤーの登録
	/// </summary>
	/// <param name="req">users.registerのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UsersRegister(JalvoDex.Protocol.UsersRegister.Request req, AsyncCallback<JalvoDex.Protocol.UsersRegister.Response> callback);

	/// <summary>
	/// プレイヤー情報の確認を送信し、レスポンスを受信する
	/// </summary>
	///<param name="req">users.verifyのリクエスト情報</param>
	///<param name="callback">レスポンス受信後のコールバック</param>
	void UsersVerify(JalvoDex.Protocol.UsersVerify.Request req, AsyncCallback<JalvoDex.Protocol.UsersVerify.Response> callback);

	/// <summary>
	/// login命令を送信し、レスポンスを受信する
	/// </summary>
	///<param name="req">loginのリクエスト情報</param>
	///<param name="callback">レスポンス受信後のコールバック</param>
	void Login(JalvoDex.Protocol.Login.Request req, AsyncCallback<JalvoDex.Protocol.Login.Response> callback);

	/// <summary>
	/// プレイヤー基本情報取得
	/// </summary>
	/// <param name="req">base.getのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void GetBase(JalvoDex.Protocol.GetBase.Request req, AsyncCallback<JalvoDex.Protocol.GetBase.Response> callback);

	/// <summary>
	/// ガソリン情報取得
	/// </summary>
	/// <param name="req">users_items.gasoline_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserItemsGetGasolinesInfo(JalvoDex.Protocol.UserItemsGetGasolinesInfo.Request req, AsyncCallback<JalvoDex.Protocol.UserItemsGetGasolinesInfo.Response> callback);

	/// <summary>
	/// ガソリン使用
	/// </summary>
	/// <param name="req">users_items.useのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserItemsUseGasoline(JalvoDex.Protocol.UserItemsUseGasoline.Request req, AsyncCallback<JalvoDex.Protocol.UserItemsUseGasoline.Response> callback);

	/// <summary>
	/// 半分だけのガソリンを使用
	/// </summary>
	/// <param name="req">users_items.use_half</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserItemsUseGasolineHalf(JalvoDex.Protocol.UserItemsUseGasolineHalf.Request req, AsyncCallback<JalvoDex.Protocol.UserItemsUseGasolineHalf.Response> callback);

	/// <summary>
	/// ゲーム仲間からのガソリン補充
	/// </summary>
	/// <param name="req">users_items.sns_contributionのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserItemsSnsContribution(JalvoDex.Protocol.UserItemsSnsContribution.Request req, AsyncCallback<JalvoDex.Protocol.UserItemsSnsContribution.Response> callback);

	/// <summary>
	/// パーツ1Pガチャチケットの個数を取得
	/// </summary>
	/// <param name="req">user_items.get_parts_activate_ticket_numのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserItemsGetPartsActivateTicketNum(JalvoDex.Protocol.UserItemsGetPartsActivateTicketNum.Request req, AsyncCallback<JalvoDex.Protocol.UserItemsGetPartsActivateTicketNum.Response> callback);

	/// <summary>
	/// ガシャ1Pを1個使用
	/// </summary>
	/// <param name="req">user_items.parts_activate_ticketのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserItemsPartsActivateTicket(JalvoDex.Protocol.UserPartsUsePartsActivateTicket.Request req, AsyncCallback<JalvoDex.Protocol.UserPartsUsePartsActivateTicket.Response> callback);

	/// <summary>
	/// 紹介コードを入力、紹介者のニックネームを応答する
	/// </summary>
	/// <param name="req">users.input_invitation_codeのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UsersInputInvitationCode(JalvoDex.Protocol.UsersInputInvitationCode.Request req, AsyncCallback<JalvoDex.Protocol.UsersInputInvitationCode.Response> callback);

	/// <summary>
	/// 特殊なコードのチェックを行う
	/// </summary>
	/// <param name="req">top.input_serial_codeのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TopInputSerialCode(JalvoDex.Protocol.TopInputSerialCode.Request req, AsyncCallback<JalvoDex.Protocol.TopInputSerialCode.Response> callback);

	/// <summary>
	/// 車庫内車両情報取得
	/// </summary>
	/// <param name="req">user_cars.get_garage_carsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserCarsGetGarageCars(JalvoDex.Protocol.UserCarsGetGarageCars.Request req, AsyncCallback<JalvoDex.Protocol.UserCarsGetGarageCars.Response> callback);

	/// <summary>
	/// マイカーを設定する
	/// </summary>
	/// <param name="req">user_cars.set_my_carのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserCarsSetMyCar(JalvoDex.Protocol.UserCarsSetMyCar.Request req, AsyncCallback<JalvoDex.Protocol.UserCarsSetMyCar.Response> callback);

	/// <summary>
	/// 車のグレードアップ情報取得
	/// </summary>
	/// <param name="req">user_cars.get_grade_up_carのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserCarsGetGradeUpCarInfo(JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Request req, AsyncCallback<JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Response> callback);

	/// <summary>
	/// 車のグレードアップ
	/// </summary>
	/// <param name="req">user_cars.grade_up_carのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserCarsGradeUpCar(JalvoDex.Protocol.UserCarsGradeUpCar.Request req, AsyncCallback<JalvoDex.Protocol.UserCarsGradeUpCar.Response> callback);

	/// <summary>
	/// カードボックス内車両情報取得
	/// </summary>
	/// <param name="req">user_cars.get_car_box_carsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserCarsGetCarBoxCars(JalvoDex.Protocol.UserCarsGetCarBoxCars.Request req, AsyncCallback<JalvoDex.Protocol.UserCarsGetCarBoxCars.Response> callback);

	/// <summary>
	/// 車を車庫とカードボックスの間を移動させる
	/// </summary>
	/// <param name="req">user_cars.swap_carsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserCarsSwapCars(JalvoDex.Protocol.UserCarsSwapCars.Request req, AsyncCallback<JalvoDex.Protocol.UserCarsSwapCars.Response> callback);

	/// <summary>
	/// 1chドレスアップ情報を取得する
	/// </summary>
	/// <param name="req">car_dress_up.get_dress_up_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void CarDressUpsGetDressUpInfo(JalvoDex.Protocol.CarDressUpsGetDressUpInfo.Request req, AsyncCallback<JalvoDex.Protocol.CarDressUpsGetDressUpInfo.Response> callback);

	/// <summary>
	/// ドレスアップをする
	/// </summary>
	/// <param name="req">car_dress_up.set_dress_upのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void CarDressUpsSetDressUp(JalvoDex.Protocol.CarDressUpsSetDressUp.Request req, AsyncCallback<JalvoDex.Protocol.CarDressUpsSetDressUp.Response> callback);

	/// <summary>
	/// ボディの色を変更する
	/// </summary>
	/// <param name="req">car_dress_ups.set_colorのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void CarDressUpsSetColor(JalvoDex.Protocol.CarDressUpsSetColor.Request req, AsyncCallback<JalvoDex.Protocol.CarDressUpsSetColor.Response> callback);

	/// <summary>
	/// ドレスアップウィングをセットする
	/// </summary>
	/// <param name="req">car_dress_ups.set_wingのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void CarDressUpsSetWing(JalvoDex.Protocol.CarDressUpsSetWing.Request req, AsyncCallback<JalvoDex.Protocol.CarDressUpsSetWing.Response> callback);

	/// <summary>
	/// ドレスアップエアロをセットする
	/// </summary>
	/// <param name="req">car_dress_ups.set_aeroのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void CarDressUpsSetAero(JalvoDex.Protocol.CarDressUpsSetAero.Request req, AsyncCallback<JalvoDex.Protocol.CarDressUpsSetAero.Response> callback);

	/// <summary>
	/// ドレスアップホイールをセットする
	/// </summary>
	/// <param name="req">car_dress_ups.set_wheelのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void CarDressUpsSetWheel(JalvoDex.Protocol.CarDressUpsSetWheel.Request req, AsyncCallback<JalvoDex.Protocol.CarDressUpsSetWheel.Response> callback);

	/// <summary>
	/// ドレスアップネオンをセットする
	/// </summary>
	/// <param name="req">car_dress_ups.set_neonのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void CarDressUpsSetNeon(JalvoDex.Protocol.CarDressUpsSetNeon.Request req, AsyncCallback<JalvoDex.Protocol.CarDressUpsSetNeon.Response> callback);

	/// <summary>
	/// ドレスアップステッカーをセットする
	/// </summary>
	/// <param name="req">car_dress_ups.set_stickerのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void CarDressUpsSetSticker(JalvoDex.Protocol.CarDressUpsSetSticker.Request req, AsyncCallback<JalvoDex.Protocol.CarDressUpsSetSticker.Response> callback);

	/// <summary>
	/// スロットパーツ情報取得
	/// </summary>
	/// <param name="req">user_parts.slot_partsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPartsGetSlotParts(JalvoDex.Protocol.UserPartsGetSlotParts.Request req, AsyncCallback<JalvoDex.Protocol.UserPartsGetSlotParts.Response> callback);

	/// <summary>
	/// 全パーツ情報取得
	/// </summary>
	/// <param name="req">user_parts.get_all_partsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPartsGetAllParts(JalvoDex.Protocol.UserPartsGetAllParts.Request req, AsyncCallback<JalvoDex.Protocol.UserPartsGetAllParts.Response> callback);

	/// <summary>
	/// 車にパーツを載せる
	/// </summary>
	/// <param name="req">user_parts.attach_partsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPartsAttachParts(JalvoDex.Protocol.UserPartsAttachParts.Request req, AsyncCallback<JalvoDex.Protocol.UserPartsAttachParts.Response> callback);

	/// <summary>
	/// 車からパーツを外す
	/// </summary>
	/// <param name="req">user_parts.detach_partsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPartsDetachParts(JalvoDex.Protocol.UserPartsDetachParts.Request req, AsyncCallback<JalvoDex.Protocol.UserPartsDetachParts.Response> callback);

	/// <summary>
	/// パーツストック数を上げる
	/// </summary>
	/// <param name="req">user_parts.power_upのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPartsPowerUp(JalvoDex.Protocol.UserPartsPowerUp.Request req, AsyncCallback<JalvoDex.Protocol.UserPartsPowerUp.Response> callback);

	/// <summary>
	/// パーツを最大までチューニングする
	/// </summary>
	/// <param name="req">user_parts.max_tuning_partsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPartsMaxTuningParts(JalvoDex.Protocol.UserPartsMaxTuningParts.Request req, AsyncCallback<JalvoDex.Protocol.UserPartsMaxTuningParts.Response> callback);

	/// <summary>
	/// 車から全パーツを外す
	/// </summary>
	/// <param name="req">user_parts.all_detach_partsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPartsAllDetachParts(JalvoDex.Protocol.UserPartsAllDetachParts.Request req, AsyncCallback<JalvoDex.Protocol.UserPartsAllDetachParts.Response> callback);

	/// <summary>
	/// パーツ売却情報を取得する
	/// </summary>
	/// <param name="req">sales.get_parts_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SalesGetPartsInfo(JalvoDex.Protocol.SalesGetPartsInfo.Request req, AsyncCallback<JalvoDex.Protocol.SalesGetPartsInfo.Response> callback);

	/// <summary>
	/// 車売却情報取得
	/// </summary>
	/// <param name="req">sales.get_car_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SalesGetCarInfo(JalvoDex.Protocol.SalesGetCarInfo.Request req, AsyncCallback<JalvoDex.Protocol.SalesGetCarInfo.Response> callback);

	/// <summary>
	/// パーツを売却する
	/// </summary>
	/// <param name="req">sales.sale_partsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SalesSaleParts(JalvoDex.Protocol.SalesSaleParts.Request req, AsyncCallback<JalvoDex.Protocol.SalesSaleParts.Response> callback);

	/// <summary>
	/// 車を売却する
	/// </summary>
	/// <param name="req">sales.sale_carのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SalesSaleCar(JalvoDex.Protocol.SalesSaleCar.Request req, AsyncCallback<JalvoDex.Protocol.SalesSaleCar.Response> callback);

	/// <summary>
	/// メダル車売却
	/// </summary>
	/// <param name="req">sales.sale_medal_carsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SalesSaleMedalCars(JalvoDex.Protocol.SalesSaleMedalCars.Request req, AsyncCallback<JalvoDex.Protocol.SalesSaleMedalCars.Response> callback);

	/// <summary>
	/// メダル車買い取り情報を取得する
	/// </summary>
	/// <param name="req">sales.get_buy_medal_car_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SalesGetBuyMedalCarInfo(JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Request req, AsyncCallback<JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Response> callback);

	/// <summary>
	/// 全購入希望のメダル車を買い取る
	/// </summary>
	/// <param name="req">sales.buy_medal_carsのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SalesBuyMedalCars(JalvoDex.Protocol.SalesBuyMedalCars.Request req, AsyncCallback<JalvoDex.Protocol.SalesBuyMedalCars.Response> callback);

	/// <summary>
	/// ガシャの一覧を取得する
	/// </summary>
	/// <param name="req">gashas.get_gashas_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void GashasGetGashasInfo(JalvoDex.Protocol.GashasGetGashasInfo.Request req, AsyncCallback<JalvoDex.Protocol.GashasGetGashasInfo.Response> callback);

	/// <summary>
	/// ガシャの詳細情報を取得する
	/// </summary>
	/// <param name="req">gashas.get_gasha_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void GashasGetGashaInfo(JalvoDex.Protocol.GashasGetGashaInfo.Request req, AsyncCallback<JalvoDex.Protocol.GashasGetGashaInfo.Response> callback);

	/// <summary>
	/// ガシャを引く
	/// </summary>
	/// <param name="req">gashas.take_gashaのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void GashasTakeGasha(JalvoDex.Protocol.GashasTakeGasha.Request req, AsyncCallback<JalvoDex.Protocol.GashasTakeGasha.Response> callback);

	/// <summary>
	/// ガシャの排出率情報を取得する
	/// </summary>
	/// <param name="req">gashas.get_objects_rate_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void GashasGetObjectsRateInfo(JalvoDex.Protocol.GashasGetObjectsRateInfo.Request req, AsyncCallback<JalvoDex.Protocol.GashasGetObjectsRateInfo.Response> callback);

	/// <summary>
	/// 金ガシャasync2用
	/// </summary>
	/// <param name="req">gashas.take_gold_gasha2のリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void GashasTakeGoldGasha2(JalvoDex.Protocol.GashasTakeGoldGasha2.Request req, AsyncCallback<JalvoDex.Protocol.GashasTakeGoldGasha2.Response> callback);

	/// <summary>
	/// アイテム一覧情報取得する
	/// </summary>
	/// <param name="req">shops.items_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ShopsItemsInfo(JalvoDex.Protocol.ShopsItemsInfo.Request req, AsyncCallback<JalvoDex.Protocol.ShopsItemsInfo.Response> callback);

	/// <summary>
	/// アイテムを購入する
	/// </summary>
	/// <param name="req">shops.buy_item2のリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ShopsItemBuy2(JalvoDex.Protocol.ShopsBuyItem2.Request req, AsyncCallback<JalvoDex.Protocol.ShopsBuyItem2.Response> callback);

	/// <summary>
	/// Gold購入情報取得する
	/// </summary>
	/// <param name="req">shops.get_golds_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ShopsGetGoldsInfo(JalvoDex.Protocol.ShopsGetGoldsInfo.Request req, AsyncCallback<JalvoDex.Protocol.ShopsGetGoldsInfo.Response> callback);

	/// <summary>
	/// Gold購入開始を通知
	/// </summary>
	/// <param name="req">shops.before_buy_goldのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ShopsBeforeBuyGold(JalvoDex.Protocol.ShopsBeforeBuyGold.Request req, AsyncCallback<JalvoDex.Protocol.ShopsBeforeBuyGold.Response> callback);

	/// <summary>
	/// gold購入処理を行う
	/// </summary>
	/// <param name="req">shops.buy_goldのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ShopsBuyGold(JalvoDex.Protocol.ShopsBuyGold.Request req, AsyncCallback<JalvoDex.Protocol.ShopsBuyGold.Response> callback);

	/// <summary>
	/// Gold購入確認処理を行う
	/// </summary>
	/// <param name="req">shops.verify_buy_goldのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ShopsVerifyBuyGold(JalvoDex.Protocol.ShopsVerifyBuyGold.Request req, AsyncCallback<JalvoDex.Protocol.ShopsVerifyBuyGold.Response> callback);

	/// <summary>
	/// Gold購入Goldを加算する
	/// </summary>
	/// <param name="req">shops.after_verify_buy_goldのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ShopsAfterVerifyBuyGold(JalvoDex.Protocol.ShopsAfterVerifyBuyGold.Request req, AsyncCallback<JalvoDex.Protocol.ShopsAfterVerifyBuyGold.Response> callback);

	/// <summary>
	/// プレゼント一覧取得する
	/// </summary>
	/// <param name="req">users_presents.get_presents_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPresentsGetPresentsInfo(JalvoDex.Protocol.UserPresentsGetPresentsInfo.Request req, AsyncCallback<JalvoDex.Protocol.UserPresentsGetPresentsInfo.Response> callback);

	/// <summary>
	/// プレゼント受取処理を行う
	/// </summary>
	/// <param name="req">users_presents.receiveのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPresentsReceive(JalvoDex.Protocol.UserPresentsReceive.Request req, AsyncCallback<JalvoDex.Protocol.UserPresentsReceive.Response> callback);

	/// <summary>
	/// プレゼント受取履歴取得する
	/// </summary>
	/// <param name="req">users_presents.get_received_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void UserPresentsGetReceivedInfo(JalvoDex.Protocol.UserPresentsGetReceivedInfo.Request req, AsyncCallback<JalvoDex.Protocol.UserPresentsGetReceivedInfo.Response> callback);

	/// <summary>
	/// ステージ情報を取得する
	/// </summary>
	/// <param name="req">story_missions.get_stages_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void StoryMissionsGetStagesInfo(JalvoDex.Protocol.GetStoryMissionStagesInfo.Request req, AsyncCallback<JalvoDex.Protocol.GetStoryMissionStagesInfo.Response> callback);

	/// <summary>
	/// ミッション情報を取得する
	/// </summary>
	/// <param name="req">story_missions.get_missions_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void StoryMissionsGetMissionsInfo(JalvoDex.Protocol.GetStoryMissionMissionsInfo.Request req, AsyncCallback<JalvoDex.Protocol.GetStoryMissionMissionsInfo.Response> callback);

	/// <summary>
	/// ストーリーミッションの準備を行う
	/// </summary>
	/// <param name="req">story_mission.readyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void StoryMissionsReady(JalvoDex.Protocol.StoryMissionReady.Request req, AsyncCallback<JalvoDex.Protocol.StoryMissionReady.Response> callback);

	/// <summary>
	/// ストーリーミッションの開始処理を行う（必ず本処理が成功してから、実開始する）
	/// </summary>
	/// <param name="req">story_mission.startのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void StoryMissionsStart(JalvoDex.Protocol.StoryMissionsStart.Request req, AsyncCallback<JalvoDex.Protocol.StoryMissionsStart.Response> callback);

	/// <summary>
	/// ストーリーミッションの結果処理を行い、報酬を計算して返す
	/// </summary>
	/// <param name="req">story_mission.resultのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void StoryMissionsResult(JalvoDex.Protocol.StoryMissionsResult.Request req, AsyncCallback<JalvoDex.Protocol.StoryMissionsResult.Response> callback);

	/// <summary>
	/// ウィークミッションの準備を行う
	/// </summary>
	/// <param name="req">week_mission.readyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void WeekMissionReady(JalvoDex.Protocol.WeekMissionReady.Request req, AsyncCallback<JalvoDex.Protocol.WeekMissionReady.Response> callback);

	/// <summary>
	/// ウィークミッションの開始処理を行う（必ず本処理が成功してから、実開始する）
	/// </summary>
	/// <param name="req">week_mission.startのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void WeekMissionStart(JalvoDex.Protocol.WeekMissionStart.Request req, AsyncCallback<JalvoDex.Protocol.WeekMissionStart.Response> callback);

	/// <summary>
	/// ウィークミッションの結果処理を行い、報酬を計算して返す
	/// </summary>
	/// <param name="req">week_mission.resultのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void WeekMissionResult(JalvoDex.Protocol.WeekMissionResult.Request req, AsyncCallback<JalvoDex.Protocol.WeekMissionResult.Response> callback);

	/// <summary>
	/// マーカーミッションの準備を行う
	/// </summary>
	/// <param name="req">marker_missions.readyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void MakerMissionReady(JalvoDex.Protocol.MakerMissionReady.Request req, AsyncCallback<JalvoDex.Protocol.MakerMissionReady.Response> callback);

	/// <summary>
	/// マーカーミッションの開始処理を行う（必ず本処理が成功してから、実開始する）
	/// </summary>
	/// <param name="req">marker_missions.startのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void MakerMissionStart(JalvoDex.Protocol.MakerMissionStart.Request req, AsyncCallback<JalvoDex.Protocol.MakerMissionStart.Response> callback);

	/// <summary>
	/// マーカーミッションの結果処理を行い、報酬を計算して返す
	/// </summary>
	/// <param name="req">marker_missions.resultのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void MakerMissionResult(JalvoDex.Protocol.MakerMissionResult.Request req, AsyncCallback<JalvoDex.Protocol.MakerMissionResult.Response> callback);

	/// <summary>
	/// システムイベントミッションの準備を行う
	/// </summary>
	/// <param name="req">system_missions.readyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SystemMissionReady(JalvoDex.Protocol.SystemMissionReady.Request req, AsyncCallback<JalvoDex.Protocol.SystemMissionReady.Response> callback);

	/// <summary>
	/// システムイベントミッションの開始処理を行う（必ず本処理が成功してから、実開始する）
	/// </summary>
	/// <param name="req">system_missions.startのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SystemMissionStart(JalvoDex.Protocol.SystemMissionStart.Request req, AsyncCallback<JalvoDex.Protocol.SystemMissionStart.Response> callback);

	/// <summary>
	/// システムイベントミッションの結果処理を行い、報酬を計算して返す
	/// </summary>
	/// <param name="req">system_missions.resultのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void SystemMissionResult(JalvoDex.Protocol.SystemMissionResult.Request req, AsyncCallback<JalvoDex.Protocol.SystemMissionResult.Response> callback);

	/// <summary>
	/// プレイヤー対戦の相手を選択する
	/// </summary>
	/// <param name="req">vs_battles.selectのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void VsBattleSelect(JalvoDex.Protocol.VsBattleSelect.Request req, AsyncCallback<JalvoDex.Protocol.VsBattleSelect.Response> callback);

	/// <summary>
	/// 	プレイヤー対戦の準備を行う
	/// </summary>
	/// <param name="req">vs_battles.readyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void VsBattleReady(JalvoDex.Protocol.VsBattleReady.Request req, AsyncCallback<JalvoDex.Protocol.VsBattleReady.Response> callback);

	/// <summary>
	/// 	プレイヤー対戦の開始処理を行う
	/// </summary>
	/// <param name="req">vs_battles.startのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void VsBattleStart(JalvoDex.Protocol.VsBattleStart.Request req, AsyncCallback<JalvoDex.Protocol.VsBattleStart.Response> callback);

	/// <summary>
	/// プレイヤー対戦の結果処理を行う
	/// </summary>
	/// <param name="req">vs_battles.resultのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void VsBattleResult(JalvoDex.Protocol.VsBattleResult.Request req, AsyncCallback<JalvoDex.Protocol.VsBattleResult.Response> callback);

	/// <summary>
	/// チャレンジバトルの準備を行う
	/// </summary>
	/// <param name="req">challenge_battles.readyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ChallengeBattleReady(JalvoDex.Protocol.ChallengeBattleReady.Request req, AsyncCallback<JalvoDex.Protocol.ChallengeBattleReady.Response> callback);

	/// <summary>
	/// 	チャレンジバトルの開始処理を行う
	/// </summary>
	/// <param name="req">challenge_battles.startのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ChallengeBattleStart(JalvoDex.Protocol.ChallengeBattleStart.Request req, AsyncCallback<JalvoDex.Protocol.ChallengeBattleStart.Response> callback);

	/// <summary>
	/// 	チャレンジバトルの結果処理を行う
	/// </summary>
	/// <param name="req">challenge_battles.resultのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ChallengeBattleResult(JalvoDex.Protocol.ChallengeBattleResult.Request req, AsyncCallback<JalvoDex.Protocol.ChallengeBattleResult.Response> callback);

	/// <summary>
	/// npcバトルの準備を行う
	/// </summary>
	/// <param name="req">npc_battles.readyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void NpcBattleReady(JalvoDex.Protocol.NpcBattleReady.Request req, AsyncCallback<JalvoDex.Protocol.NpcBattleReady.Response> callback);

	/// <summary>
	/// npcバトルの開始処理を行う
	/// </summary>
	/// <param name="req">npc_battles.startのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void NpcBattleStart(JalvoDex.Protocol.NpcBattleStart.Request req, AsyncCallback<JalvoDex.Protocol.NpcBattleStart.Response> callback);

	/// <summary>
	/// npcバトルの結果処理を行う
	/// </summary>
	/// <param name="req">npc_battles.resultのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void NpcBattleResult(JalvoDex.Protocol.NpcBattleResult.Request req, AsyncCallback<JalvoDex.Protocol.NpcBattleResult.Response> callback);

	/// <summary>
	/// APIコールの確認を行う
	/// </summary>
	/// <param name="req">view.api_callのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ViewApiCall(JalvoDex.Protocol.ViewApiCall.Request req, AsyncCallback<JalvoDex.Protocol.ViewApiCall.Response> callback);

	/// <summary>
	/// アバター選択肢一覧取得
	/// </summary>
	/// <param name="req">tutorial.get_init_avatarのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialGetInitAvatar(JalvoDex.Protocol.TutorialGetInitAvatar.Request req, AsyncCallback<JalvoDex.Protocol.TutorialGetInitAvatar.Response> callback);

	/// <summary>
	/// アバター選択
	/// </summary>
	/// <param name="req">tutorial.select_init_avatarのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialSelectInitAvatar(JalvoDex.Protocol.TutorialSelectInitAvatar.Request req, AsyncCallback<JalvoDex.Protocol.TutorialSelectInitAvatar.Response> callback);

	/// <summary>
	/// 初期購入車候補情報を取得する
	/// </summary>
	/// <param name="req">tutorial.get_init_carのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialGetInitCar(JalvoDex.Protocol.TutorialGetInitCar.Request req, AsyncCallback<JalvoDex.Protocol.TutorialGetInitCar.Response> callback);

	/// <summary>
	/// 初期購入車を選択する
	/// </summary>
	/// <param name="req">tutorial.select_init_carのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialSelectInitCar(JalvoDex.Protocol.TutorialSelectInitCar.Request req, AsyncCallback<JalvoDex.Protocol.TutorialSelectInitCar.Response> callback);

	/// <summary>
	/// チュートリアルレース終了
	/// </summary>
	/// <param name="req">tutorial.race_endのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialRaceEnd(JalvoDex.Protocol.TutorialRaceEnd.Request req, AsyncCallback<JalvoDex.Protocol.TutorialRaceEnd.Response> callback);

	/// <summary>
	/// チュートリアルガシャ１回
	/// </summary>
	/// <param name="req">tutorial.take_gashaのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialTakeGasha(JalvoDex.Protocol.TutorialTakeGasha.Request req, AsyncCallback<JalvoDex.Protocol.TutorialTakeGasha.Response> callback);

	/// <summary>
	/// チュートリアルガシャ結果
	/// </summary>
	/// <param name="req">tutorial.get_gasha_obtain_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialGetGashaObtainInfo(JalvoDex.Protocol.TutorialGetGashaObtainInfo.Request req, AsyncCallback<JalvoDex.Protocol.TutorialGetGashaObtainInfo.Response> callback);

	/// <summary>
	/// チュートリアル終了
	/// </summary>
	/// <param name="req">tutorial.tutorial_endのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialTutorialEnd(JalvoDex.Protocol.TutorialTutorialEnd.Request req, AsyncCallback<JalvoDex.Protocol.TutorialTutorialEnd.Response> callback);

	/// <summary>
	/// 	ルーキー終了
	/// </summary>
	/// <param name="req">tutorial.rookie_endのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TutorialRookieEnd(JalvoDex.Protocol.TutorialRookieEnd.Request req, AsyncCallback<JalvoDex.Protocol.TutorialRookieEnd.Response> callback);

	/// <summary>
	/// アバター選択
	/// </summary>
	/// <param name="req">avatars.select_avatarのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void AvatarsSelectAvatar(JalvoDex.Protocol.AvatarsSelectAvatar.Request req, AsyncCallback<JalvoDex.Protocol.AvatarsSelectAvatar.Response> callback);

	/// <summary>
	/// 	レースの準備を行う
	/// </summary>
	/// <param name="req">race.readyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void RaceReady(JalvoDex.Protocol.RaceReady.Request req, AsyncCallback<JalvoDex.Protocol.RaceReady.Response> callback);

	/// <summary>
	/// 	レースの開始処理を行う（必ず本処理が成功してから、実開始する）
	/// </summary>
	/// <param name="req">race.startのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void RaceStart(JalvoDex.Protocol.RaceStart.Request req, AsyncCallback<JalvoDex.Protocol.RaceStart.Response> callback);

	/// <summary>
	/// 	レースの結果処理を行う
	/// </summary>
	/// <param name="req">race.resultのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void RaceResult(JalvoDex.Protocol.RaceResult.Request req, AsyncCallback<JalvoDex.Protocol.RaceResult.Response> callback);

	/// <summary>
	/// あいさつ文への登録と登録ID取得を要求する
	/// </summary>
	/// <param name="req">profile.greeting_comment_registerのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ProfileGreetingCommentRegister(JalvoDex.Protocol.ProfileGreetingCommentRegister.Request req, AsyncCallback<JalvoDex.Protocol.ProfileGreetingCommentRegister.Response> callback);

	/// <summary>
	/// あいさつ文への登録が完了していることを確認する
	/// </summary>
	/// <param name="req">profile.greeting_comment_verifyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void ProfileGreetingCommentVerify(JalvoDex.Protocol.ProfileGreetingCommentVerify.Request req, AsyncCallback<JalvoDex.Protocol.ProfileGreetingCommentVerify.Response> callback);

	/// <summary>
	/// チャットメッセージへの登録と登録ID取得を要求する
	/// </summary>
	/// <param name="req">friends.chat_registerのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void FriendChatRegister(JalvoDex.Protocol.FriendChatRegister.Request req, AsyncCallback<JalvoDex.Protocol.FriendChatRegister.Response> callback);

	/// <summary>
	/// チャットメッセージへの登録が完了していることを確認する
	/// </summary>
	/// <param name="req">friends.chat_verifyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void FriendChatVerify(JalvoDex.Protocol.FriendChatVerify.Request req, AsyncCallback<JalvoDex.Protocol.FriendChatVerify.Response> callback);

	/// <summary>
	/// 引継ぎ申請情報取得
	/// </summary>
	/// <param name="req">transfers.get_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TransferGetInfo(JalvoDex.Protocol.TransferGetInfo.Request req, AsyncCallback<JalvoDex.Protocol.TransferGetInfo.Response> callback);

	/// <summary>
	/// 引継ぎ受付情報取得
	/// </summary>
	/// <param name="req">transfers.wait_get_infoのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TransferWaitGetInfo(JalvoDex.Protocol.TransferWaitGetInfo.Request req, AsyncCallback<JalvoDex.Protocol.TransferWaitGetInfo.Response> callback);

	/// <summary>
	/// 旧端末引継ぎ実行リクエスト
	/// </summary>
	/// <param name="req">transfers.verifyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TransferVerify(JalvoDex.Protocol.TransferVerify.Request req, AsyncCallback<JalvoDex.Protocol.TransferVerify.Response> callback);

	/// <summary>
	/// 新端末引継ぎ実行リクエスト
	/// </summary>
	/// <param name="req">transfers.wait_verifyのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TransferWaitVerify(JalvoDex.Protocol.TransferWaitVerify.Request req, AsyncCallback<JalvoDex.Protocol.TransferWaitVerify.Response> callback);

	/// <summary>
	/// 	旧端末引継情報登録
	/// </summary>
	/// <param name="req">transfers.transferのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TransferTransfer(JalvoDex.Protocol.TransferTransfer.Request req, AsyncCallback<JalvoDex.Protocol.TransferTransfer.Response> callback);

	/// <summary>
	/// 	新端末引継情報登録
	/// </summary>
	/// <param name="req">transfers.wait_transferのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void TransferWaitTransfer(JalvoDex.Protocol.TransferWaitTransfer.Request req, AsyncCallback<JalvoDex.Protocol.TransferWaitTransfer.Response> callback);

	/// <summary>
	/// プッシュ通知をキックサーバーに通知する
	/// </summary>
	/// <param name="req">push_notification.registerのリクエスト情報</param>
	/// <param name="callback">レスポンス受信後のコールバック</param>
	void PushNotificationRegister(JalvoDex.Protocol.PushNotificationRegister.Request req, AsyncCallback<JalvoDex.Protocol.PushNotificationRegister.Response> callback);

}
