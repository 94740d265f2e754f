/*
 * Handles the car tuning screen's web-view events. Each handler passes its arguments to
 * OnUIEventHandlerBase and parses the fields it needs. If parsing throws, it stops there.
 * Otherwise it either builds a page at once or starts a server call. Server calls go request →
 * openSendPacket (given the matching send method) → bsConnection → callback. On success the
 * callback calls closeSendPacket and moves to the next page; otherwise it calls
 * handleRequestError. The parts list is cached in slotPartsResponse for the slot in carSlotType,
 * and a coroutine waits for it to be filled. Each equipment change clears that cache and refreshes
 * the waiting-car registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using JalvoDex.Protocol;
using Car = JalvoDex.JsonSchema.Response.Car;
using ViewJson.Schema;
using System.Linq;

public class HCTuneUpScript : htmlSortControllerBase
{
	// mycar パーツ装着・取り外し ハンドラ -------------------
	const string eventIDTuneUp = "OnTuneUp";							// チューンアップ画面へ遷移
	/// <summary>
	/// Each ID below is used both in AddEventHandler and in RemoveEventHandler, so changing a
	/// string here moves both the binding and the unbinding.
	/// </summary>
	const string eventIDSlotPartsList = "OnTuneUpPartsList";			// スロットパーツリストへ遷移
	const string eventIDAttachParts = "OnSetParts";						// スロットにパーツを装着する
	const string eventIDDetachParts = "OnRemoveParts";					// スロットからパーツを取り外す
	const string eventIDOpenPartsTicketWindow = "OnPartsActivateRightNowWindow";		// パーツ即時有効化チケット使用確認モーダルを開く
	const string eventIDUsePartsTicket = "OnUsePartsActivateTicket";						// パーツ即時有効化チケットを使用する
	const string eventIDMaxTuneUp = "OnSetMaxTuningParts";				// 全スロット 装着&強化
	const string eventIDDetachAllParts = "OnRemoveAllParts";		    // 全パーツを取りはずし
	
	// アイテム詳細時のタイマー作動位置
	[SerializeField]
	private HCMyCarActivateTimeScript mycarActivateTimeScript = null;
	
	// APIから受け取ったデータ
	private UserPartsGetSlotParts.Response slotPartsResponse = null;
	/// <summary>
	/// Slot whose parts list is held in slotPartsResponse. When a request arrives for a different
	/// slot, the cached list is treated as stale. It starts as Engine, but the cache also starts
	/// null, so the first list request always fetches.
	/// </summary>
	private CarSlotType carSlotType = CarSlotType.Engine;
	/// <summary>
	/// Handle to the single pending wait for the parts list, kept so a newer request can stop the
	/// older one.
	/// </summary>
	private Coroutine waitGetSlotPartsListCoroutine = null;

	private void OnTuneUp (IDictionary<string,object> args)
	{
		// Goes straight to the top page built from current player data, with no server request.
		OnUIEventHandlerBase(args, true);

		htmlControllerBase.webController.NextPage(getTopPageJSON());
	}
	
	/// <summary>
	/// Shows the parts list for a slot. It reuses the cached list when only the sort changed and
	/// fetches a new one otherwise, then navigates once the list is present.
	/// </summary>
	private void OnTuneUpSlotPartsList (IDictionary<string,object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		// 取得したパーツリストをソートと絞り込みする
		PartsSortSet sort;
		CarSlotType slot;
		try
		{
			// スロットパーツリストの情報を取得・ｃｈｅｃｋ
			ParseEnumErrorCodes slotTypeErrorCodes;
			slotTypeErrorCodes.KeyNotFound = WebViewErrorCode.TuneUpPartsListTypeNotFound;
			slotTypeErrorCodes.InvalidCast = WebViewErrorCode.TuneUpPartsListTypeInvalidCast;
			slotTypeErrorCodes.Argument = WebViewErrorCode.TuneUpPartsListTypeArgument;
			// A missing or bad slot_type makes this throw, and the catch below returns without
			// requesting or navigating.
			slot = ParseEnum<CarSlotType>(args, "slot_type", slotTypeErrorCodes);
			// スロットが変わったら、前のパーツデータを削除して再度取得
			if (carSlotType != slot)
			{
				// 前のパーツデータを削除
				carSlotType = slot;
				slotPartsResponse = null;
			}
			// ソート引数が無い場合は、パーツデータを再取得する
			if (!ContainsPartsSortArguments(args))
			{
				// No sort arguments means the list is being opened rather than re-sorted, so it is
				// fetched again. For example, re-sorting the Tire list (same slot, sort arguments
				// present) keeps the cache. Switching from Engine to Tire clears it.
				slotPartsResponse = null;
			}
			// Starts from the saved sort and order, then overrides them with whatever sort
			// arguments are present.
			sort = GetPartsSort(args);
		} catch (Exception) {
			return;
		}
		// パーツデータを取得していなかった場合、データ取得要求
		if (slotPartsResponse == null)
		{
			// The callback fills slotPartsResponse only on success. On failure the cache stays
			// null and the wait below keeps waiting.
			requestGetSlotPartsList(slot);
		}
		// パーツデータを取得し終わったら、画面を遷移する
		if (waitGetSlotPartsListCoroutine != null)
		{
			// Stopping the earlier wait keeps an older tap, with its older sort, from also
			// navigating when the data arrives.
			StopCoroutine(waitGetSlotPartsListCoroutine);
		}
		// If the list is already cached, the coroutine's loop is skipped. The action then runs
		// during this StartCoroutine call, before it returns.
		waitGetSlotPartsListCoroutine = StartCoroutine(waitGetSlotPartsList
		(
			action: () =>
			{
				// The sort is saved only when the list page is actually shown.
				SavePartsSort(sort);
				// パーツリストを画面表示用JSONへ変換する
				string json = ViewJson.Converter.ToPartsList(GARRIREXRacing.instance.playerData, slotPartsResponse, sort.Sort, sort.Order);
				htmlControllerBase.webController.NextPage(json);
			}
		));
	}
	
	private void OnAttachParts (IDictionary<string,object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		CarSlotType slot;
		int have_id;
		try
		{
			ParseEnumErrorCodes slotTypeErrorCodes;
			slotTypeErrorCodes.KeyNotFound = WebViewErrorCode.TuneUpAttachTypeNotFound;
			slotTypeErrorCodes.InvalidCast = WebViewErrorCode.TuneUpAttachTypeInvalidCast;
			slotTypeErrorCodes.Argument = WebViewErrorCode.TuneUpAttachTypeArgument;
			slot = ParseEnum<CarSlotType>(args, "slot_type", slotTypeErrorCodes);
			ParseIntErrorCodes haveIdErrorCodes;
			haveIdErrorCodes.KeyNotFound = WebViewErrorCode.TuneUpAttachHaveIdNotFound;
			haveIdErrorCodes.InvalidCast = WebViewErrorCode.TuneUpAttachHaveIdInvalidCast;
			haveIdErrorCodes.Overflow = WebViewErrorCode.TuneUpAttachHaveIdOverflow;
			// Both slot_type and have_id must parse before anything else happens. A failure in
			// either returns before the sound effect and the request.
			have_id = ParseInt(args, "have_id", haveIdErrorCodes);
		} catch (Exception) {
			return;
		}
		// SE
		PlayAttachSE(slot);
		// データ取得要求
		requestAttachParts(slot, have_id);
	}
	
	private void OnDetachParts (IDictionary<string,object> args)
	{
		// Detaching needs only the held part's have_id, not the slot.
		OnUIEventHandlerBase(args, true);
		
		int have_id;
		try
		{
			ParseIntErrorCodes haveIdErrorCodes;
			haveIdErrorCodes.KeyNotFound = WebViewErrorCode.TuneUpDetachHaveIdNotFound;
			haveIdErrorCodes.InvalidCast = WebViewErrorCode.TuneUpDetachHaveIdInvalidCast;
			haveIdErrorCodes.Overflow =  WebViewErrorCode.TuneUpDetachHaveIdOverflow;
			have_id = ParseInt(args, "have_id", haveIdErrorCodes);
		} catch (Exception) {
			return;
		}
		// データ取得要求
		requestDetachParts(have_id);
	}

	private void OnOpenPartsTicketWindow (IDictionary<string,object> args)
	{
		OnUIEventHandlerBase(args, true);

		// Fetches the ticket count first. The confirmation page is shown from the callback, using
		// that response.
		this.requestGetPartsActivateTicketNum();
	}

	private void OnUsePartsTicket(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		// The sound plays before the request is sent, so it plays whatever the result.
		htmlControllerBase.webController.PlaySE(WebController.SE.UsePartsTicket);
		
		this.requestUsePartsActivateTicket();
	}

	private void OnMaxTuneUp (IDictionary<string,object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		requestMaxTuningParts();
	}

	private void OnDetachAllParts (IDictionary<string,object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		requestDetachAllParts();
	}
	
	private void OnDisable ()
	{
		// Clearing the cache here makes the next parts-list request fetch fresh data.
		slotPartsResponse = null;
	}
	
	// 以下 TuneUp TOP画面用関数 --------------------------------------------

	// マイカーTOP画面のpage.jsonを生成
	private string getTopPageJSON()
	{
		// Built from current player data. Besides returning the page JSON, this updates the
		// activation timers, so every caller that shows the top page also refreshes them.
		CarTuningTop carTuningTop = ViewJson.Converter.GetCarTuningTop(GARRIREXRacing.instance.playerData);
		
		// パーツの有効化タイマーを更新
		this.controlPartsSlotActivate(carTuningTop.parts_slot);
		
		// CarTuningTopを画面表示用JSONへ変換する
		return ViewJson.Converter.ToCarTuningTop(carTuningTop);
	}
	
	// 引数のスロットごとにパーツの有効時間を設定する
	private void controlPartsSlotActivate(CarTuningTop.PartsSlot[] partsSlots)
	{
		// k is passed as the slot position. A slot with no part gets an activation time of 0.
		for (int k = 0, v = partsSlots.Length; k < v; k++)
		{
			CarTuningTop.PartsSlot slot = partsSlots[k];
			int activateTime = 0;
			if (slot.parts != null)
			{
				activateTime = slot.parts.activate_time;
			}
			
			mycarActivateTimeScript.updatePartsSlot(slot.type, k, activateTime);
		}
	}

	private void requestGetSlotPartsList(CarSlotType slot)
	{
		UserPartsGetSlotParts.Request request = new UserPartsGetSlotParts.Request();
		request.carSlotType = slot;
		// The request and sendGetSlotPartsListPacket are handed to openSendPacket, which the
		// send-and-callback chain below relies on.
		openSendPacket(request, sendGetSlotPartsListPacket);
	}
	
	private void sendGetSlotPartsListPacket(UserPartsGetSlotParts.Request request)
	{
		GARRIREXRacing.service.bsConnection.UserPartsGetSlotParts(request, callbackGetSlotPartsListPacket);
	}

	/// <summary>
	/// On success, storing the response is what lets waitGetSlotPartsList run its action on a later
	/// frame.
	/// </summary>
	private void callbackGetSlotPartsListPacket(UserPartsGetSlotParts.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Success)
		{
			closeSendPacket();
			slotPartsResponse = response;
		}
		else
		{
			handleRequestError(err);
		}
	}

	// パーツリストを取得し終わるまで待機
	private IEnumerator waitGetSlotPartsList(Action action)
	{
		// Polls once per frame until the callback fills the cache. OnDisable or a new request
		// clears it.
		while (slotPartsResponse == null) {
			yield return null;
		}
		action();
	}

	// パーツリストのソート条件を取得
	private PartsSortSet GetPartsSort (IDictionary<string,object> args)
	{
		// Every field is set before use. Category is always All here unless
		// ParsePartsSortArguments changes it.
		PartsSortSet result;
		
		// 現状の並び順
		result.Sort = OutGamePlayerPrefs.slotPartsSort;
		result.Order = OutGamePlayerPrefs.slotPartsSortOrder;
		result.Category = PlayerDataScript.PartsPowerUpCategory.All;
		
		// 更新
		return ParsePartsSortArguments(args, result);
	}

	// OutGamePlayerPrefsにPartsSortを保存する
	private void SavePartsSort (PartsSortSet sort)
	{
		// Each preference is written only when it differs from the saved value.
		if (sort.Sort != OutGamePlayerPrefs.slotPartsSort)
		{
			OutGamePlayerPrefs.slotPartsSort = sort.Sort;
		}
		if (sort.Order != OutGamePlayerPrefs.slotPartsSortOrder)
		{
			OutGamePlayerPrefs.slotPartsSortOrder = sort.Order;
		}
	}

	// スロット・パーツを選択して装着
	private void requestAttachParts(CarSlotType slot, int have_id)
	{
		UserPartsAttachParts.Request request = new UserPartsAttachParts.Request();
		request.carSlotType = slot;
		request.partsHaveId = have_id;
		request.reference = GARRIREXRacing.instance.playerData;
		openSendPacket(request, sendAttachPartsPacket);
	}
	
	private void sendAttachPartsPacket(UserPartsAttachParts.Request request)
	{
		GARRIREXRacing.service.bsConnection.UserPartsAttachParts(request, callbackAttachPartsPacket);
	}

	/// <summary>
	/// The top page is built before the waiting-car registry is updated. The cache is then cleared
	/// so the next list request fetches again.
	/// </summary>
	private void callbackAttachPartsPacket(UserPartsAttachParts.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Success)
		{
			/* next */
			closeSendPacket();
			
			// 続けてマイカー >> TOP へ遷移
			htmlControllerBase.webController.NextPage(getTopPageJSON());
			
			// 待機中の車の登録を更新
			updateWaitingCarsAfterAttach(response.raw.cars);
			
			// 車をまたがなかったとき用
			slotPartsResponse = null;
		}
		else
		{
			handleRequestError(err);
		}
	}
	
	/// <summary>
	/// For each returned car: the player's own car is always registered with the completion time
	/// from CalcPartsActivateTimeAll. Any other car with no attached parts is force-removed. Other
	/// cars with parts are left as they are. Example: for [own car, A with 0 parts, B with 2
	/// parts], the own car is registered, A is removed and B is untouched.
	/// </summary>
	private void updateWaitingCarsAfterAttach(Car[] cars)
	{
		int myCarHaveId = GARRIREXRacing.instance.playerData.myCarHaveId;

		foreach (Car car in cars)
		{
			int car_have_id = car.possession.have_id;
			if (myCarHaveId == car_have_id)
			{
				// マイカーの場合は、携帯パーツ画面のタイマーを動かすため必ず登録
				int completeTimestampInSec1970 = ViewJson.Converter.CalcPartsActivateTimeAll(car);
				GARRIREXRacing.service.waitingCars.Register(car_have_id, completeTimestampInSec1970);
				continue;
			}

			if (GetAttachPartsSlotNum(car) == 0)
			{
				// 装着パーツが無ければ掃除
				GARRIREXRacing.service.waitingCars.ForceRemove(car_have_id);
			}
			
			// NOTE: 強化完了してるかどうかの判定は、ここでしちゃだめなのでやらない
		}
	}
	
	// 車への装着パーツ数カウント
	private int GetAttachPartsSlotNum(Car car)
	{
		// Counts slots whose parts are non-null. A car with no slots gives 0, which callers treat
		// as "nothing attached".
		int total = 0;

		foreach (Car.PartsSlot partsSlot in car.parts_slot)
		{
			if (partsSlot.parts != null)
			{
				total++;
			}
		}
		
		return total;
	}

	// スロットからパーツを取り外す
	private void requestDetachParts(int have_id)
	{
		UserPartsDetachParts.Request request = new UserPartsDetachParts.Request();
		request.partsHaveId = have_id;
		request.reference = GARRIREXRacing.instance.playerData;
		openSendPacket(request, sendDetachPartsPacket);
	}
	
	private void sendDetachPartsPacket(UserPartsDetachParts.Request request)
	{
		GARRIREXRacing.service.bsConnection.UserPartsDetachParts(request, callbackDetachPartsPacket);
	}

	private void callbackDetachPartsPacket(UserPartsDetachParts.Response response, AsyncRequestError err)
	{
		// On success this follows the same order as the attach callback, but with the single car
		// the detach response returns.
		if (err == AsyncRequestError.Success)
		{
			/* next */
			closeSendPacket();
			
			// 続けてマイカー >> TOP へ遷移
			htmlControllerBase.webController.NextPage(getTopPageJSON());
			
			// 取り外し成功でマイカーの掃除
			updateWaitingCarAfterDetach(response.raw.car);
			
			// なんかのエラー回避
			slotPartsResponse = null;
		}
		else
		{
			handleRequestError(err);
		}
	}
	
	/// <summary>
	/// Unlike the attach path, this never registers a car, even the player's own. It only removes
	/// the car when no parts remain.
	/// </summary>
	private void updateWaitingCarAfterDetach(Car car)
	{
		int car_have_id = car.possession.have_id;
		if (GetAttachPartsSlotNum(car) == 0)
		{
			// 装着パーツが無ければ掃除
			GARRIREXRacing.service.waitingCars.ForceRemove(car_have_id);
		}
		
		// NOTE: 強化完了してるかどうかの判定は、ここでしちゃだめなのでやらない
	}
		
	// パーツ即時有効化機能
	private void requestGetPartsActivateTicketNum()
	{
		UserItemsGetPartsActivateTicketNum.Request request = new UserItemsGetPartsActivateTicketNum.Request();
		openSendPacket(request, sendGetPartsActivateTicketNumPacket);
	}

	private void sendGetPartsActivateTicketNumPacket(UserItemsGetPartsActivateTicketNum.Request request)
	{
		GARRIREXRacing.service.bsConnection.UserItemsGetPartsActivateTicketNum(request, callbackGetPartsActivateTicketNumPacket);
	}

	private void callbackGetPartsActivateTicketNumPacket(UserItemsGetPartsActivateTicketNum.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Success)
		{
			/* next */
			closeSendPacket();
			
			// The confirmation page is built from the ticket-count response.
			htmlControllerBase.webController.NextPage(ViewJson.Converter.ToUsePartsActivateTicketConfirmation(response));
			
		}
		else
		{
			handleRequestError(err);
		}
	}

	private void requestUsePartsActivateTicket()
	{
		UserPartsUsePartsActivateTicket.Request request = new UserPartsUsePartsActivateTicket.Request();
		request.reference = GARRIREXRacing.instance.playerData;
		openSendPacket(request, sendUsePartsActivateTicketPacket);
	}

	private void sendUsePartsActivateTicketPacket(UserPartsUsePartsActivateTicket.Request request)
	{
		GARRIREXRacing.service.bsConnection.UserItemsPartsActivateTicket(request, callbackUsePartsActivateTicketPacket);
	}

	private void callbackUsePartsActivateTicketPacket(UserPartsUsePartsActivateTicket.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Success)
		{
			/* next */
			closeSendPacket();
			
			// 戻るときは、前の画面にそのまま戻る
			if (response.status == UserPartsUsePartsActivateTicket.Response.Status.Success)
			{
				htmlControllerBase.webController.NextPage(null);
			}
			else
			{
				htmlControllerBase.webController.ErrorPage(null);
			}
		}
		else
		{
			handleRequestError(err);
		}
	}
	
	// 全スロットにパーツを装着かつアビリティ強化する
	private void requestMaxTuningParts()
	{
		// Its callback reuses the attach path, because this response also returns a cars array.
		UserPartsMaxTuningParts.Request request = new UserPartsMaxTuningParts.Request();
		request.reference = GARRIREXRacing.instance.playerData;
		openSendPacket(request, sendMaxTuningPartsPacket);
	}

	private void sendMaxTuningPartsPacket(UserPartsMaxTuningParts.Request request)
	{
		GARRIREXRacing.service.bsConnection.UserPartsMaxTuningParts(request, callbackMaxTuningPartsPacket);
	}

	private void callbackMaxTuningPartsPacket(UserPartsMaxTuningParts.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Success)
		{
			/* next */
			closeSendPacket();
			
			// 続けてマイカー >> TOP へ遷移
			htmlControllerBase.webController.NextPage(getTopPageJSON());
			
			// 待機中の車の登録を更新
			updateWaitingCarsAfterAttach(response.raw.cars);
			slotPartsResponse = null;
		}
		else
		{
			handleRequestError(err);
		}
	}
	
	// 全パーツの取り外し
	private void requestDetachAllParts()
	{
		// Its callback reuses the single-detach cleanup with the one car in the response.
		UserPartsAllDetachParts.Request request = new UserPartsAllDetachParts.Request();
		request.reference = GARRIREXRacing.instance.playerData;
		openSendPacket(request, sendDetachAllPartsPacket);
	}
	
	private void sendDetachAllPartsPacket(UserPartsAllDetachParts.Request request)
	{
		GARRIREXRacing.service.bsConnection.UserPartsAllDetachParts(request, callbackDetachAllPartsPacket);
	}

	private void callbackDetachAllPartsPacket(UserPartsAllDetachParts.Response response, AsyncRequestError err)
	{
		// On success this follows the same order as the single detach: top page, then cleanup of
		// the car, then clearing the cache.
		if (err == AsyncRequestError.Success)
		{
			/* next */
			closeSendPacket();
			
			// 続けてマイカー >> TOP へ遷移
			htmlControllerBase.webController.NextPage(getTopPageJSON());
			
			// 取り外し成功でマイカーの掃除
			updateWaitingCarAfterDetach(response.raw.car);
			
			// なんかのエラー回避
			slotPartsResponse = null;
		}
		else
		{
			handleRequestError(err);
		}
	}

	// 各スロットに装着される時にSE再生
	private void PlayAttachSE(CarSlotType slot)
	{
		// Free1 and Free2 share one sound. Any slot type not listed plays nothing.
		switch (slot){
		case CarSlotType.Engine:
			htmlControllerBase.webController.PlaySE(WebController.SE.PartsEngine);
			break;
				
		case CarSlotType.Transmission:
			htmlControllerBase.webController.PlaySE(WebController.SE.PartsTransmission);
			break;		

		case CarSlotType.Tire:
			htmlControllerBase.webController.PlaySE(WebController.SE.PartsTire);
			break;

		case CarSlotType.Nitro:
			htmlControllerBase.webController.PlaySE(WebController.SE.PartsNitroKit);
			break;

		case CarSlotType.Ecu:
			htmlControllerBase.webController.PlaySE(WebController.SE.PartsECU);
			break;

		case CarSlotType.Free1:
		case CarSlotType.Free2:
			htmlControllerBase.webController.PlaySE(WebController.SE.PartsFree);
			break;
				
		default:
			break;
		}
	}
	
	/// <summary>
	/// Binds all eight event IDs. RemoveEventHandler unbinds the same eight pairs, so a new event
	/// needs a line in both.
	/// </summary>
	public override void AddEventHandler()
	{
		UIManagerScript.Instance.AddEventHandler(eventIDTuneUp, OnTuneUp);
		UIManagerScript.Instance.AddEventHandler(eventIDSlotPartsList, OnTuneUpSlotPartsList);
		UIManagerScript.Instance.AddEventHandler(eventIDAttachParts, OnAttachParts);
		UIManagerScript.Instance.AddEventHandler(eventIDDetachParts, OnDetachParts);
		UIManagerScript.Instance.AddEventHandler(eventIDOpenPartsTicketWindow, OnOpenPartsTicketWindow);
		UIManagerScript.Instance.AddEventHandler(eventIDUsePartsTicket, OnUsePartsTicket);
		UIManagerScript.Instance.AddEventHandler(eventIDMaxTuneUp, OnMaxTuneUp);
		UIManagerScript.Instance.AddEventHandler(eventIDDetachAllParts, OnDetachAllParts);
	}

	public override void RemoveEventHandler()
	{
		UIManagerScript.Instance.RemoveEventHandler(eventIDTuneUp, OnTuneUp);
		UIManagerScript.Instance.RemoveEventHandler(eventIDSlotPartsList, OnTuneUpSlotPartsList);
		UIManagerScript.Instance.RemoveEventHandler(eventIDAttachParts, OnAttachParts);
		UIManagerScript.Instance.RemoveEventHandler(eventIDDetachParts, OnDetachParts);
		UIManagerScript.Instance.RemoveEventHandler(eventIDOpenPartsTicketWindow, OnOpenPartsTicketWindow);
		UIManagerScript.Instance.RemoveEventHandler(eventIDUsePartsTicket, OnUsePartsTicket);
		UIManagerScript.Instance.RemoveEventHandler(eventIDMaxTuneUp, OnMaxTuneUp);
		UIManagerScript.Instance.RemoveEventHandler(eventIDDetachAllParts, OnDetachAllParts);
	}
}
