/*
 * Drives the web view's car sell and medal-buy screens. UI events bound in AddEventHandler fetch a
 * list from the server and let the page toggle selections and confirm. The page can then sell the
 * selected cars for coins or as medal material, or buy one car with medals. Every server reply is
 * converted into saleCarInfo, one field shared by the sell and buy flows, and the list handlers
 * wait in a coroutine until it is non-null before rendering JSON. Sort key and order persist in
 * OutGamePlayerPrefs, separately for selling and buying, while the maker filter lives in
 * selectMakerId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JalvoDex.Protocol;

public class HCSellCarScript : htmlSortControllerBase
{
	private enum SellType{
		coin,
		medal
	}

	private const string eventIDList = "OnSellCarList";
	private const string eventIDChangeSelect = "OnChangeSellCarSelect";
	private const string eventIDRemoveSelect = "OnRemoveAllSellCar";
	private const string eventIDConfirm = "OnSellCarConfirm";
	private const string eventIDSell = "OnSellCar";
	private const string eventIDBuyList = "OnBuyCarList";
	private const string eventIDBuy = "OnBuyCar";

	/// <summary>
	/// Holds the current list and selection state. Null means no server data yet, which makes the
	/// list coroutines wait and sends the selection handlers into their null branch.
	/// </summary>
	private ViewJson.SaleCar saleCarInfo = null;

	#region Sell
	private void OnCarList(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

		// Only a fresh open, with no sort arguments, resets the maker filter and refetches. A sort
		// change reuses the loaded saleCarInfo and only re-renders it.
		if(!this.ContainsCarSortArguments(args)){
			// 念のため、リストを開いたときはソートをリセットしておく.
			this.resetMakerId();
			this.requestGetSellCarInfo();
		}


		CarSortSet sort = this.GetSellCarSort(args);
		// The merged sort is saved before the coroutine starts, so GetSellCarListJson inside the
		// lambda, which takes no args, reads these saved values.
		this.SaveSellCarSort(sort);
		
		// The coroutine checks saleCarInfo once per frame and calls the lambda once
		// callbackGetSellCarInfoPacket (or any other reply) has set it.
		base.StartCoroutine(this.waitGetSellCarInfo(() => {
			string jsonStr = this.GetSellCarListJson(false);
			htmlControllerBase.webController.NextPage(jsonStr);
		}));
	}

	private void OnCarChangeSelect(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);
		if(null != this.saleCarInfo){
			int haveId;
			bool selected;
			try{
				htmlControllerBase.ParseIntErrorCodes errorCodes_havedId;
				errorCodes_havedId.KeyNotFound   = WebViewErrorCode.SellCarSelectHaveIdNotFound;
				errorCodes_havedId.InvalidCast   = WebViewErrorCode.SellCarSelectHaveIdInvalidCast;
				errorCodes_havedId.Overflow      = WebViewErrorCode.SellCarSelectHaveIdOverflow;
				// have_id and selected are both required. A throw from either parse returns
				// without any reply to the page.
				haveId = this.ParseInt(args, "have_id", errorCodes_havedId, true);
				
				htmlControllerBase.ParseBoolErrorCodes errorCodes_selected;
				errorCodes_selected.KeyNotFound   = WebViewErrorCode.SellCarSelectSelectedNotFound;
				errorCodes_selected.InvalidCast   = WebViewErrorCode.SellCarSelectSelectedInvalidCast;
				selected = this.ParseBool(args, "selected", errorCodes_selected, true);
			}
			catch(Exception){
				return;
			}
			
			// The result of Select for this have_id and flag is turned into JSON and becomes the
			// next page's data.
			ViewJson.Schema.SaleCarSelectChanged result = this.saleCarInfo.Select(haveId, selected);
			
			string jsonStr = ViewJson.Converter.ToSaleCarSelectChanged(result);

			htmlControllerBase.webController.NextPage(jsonStr);
		}
		else{
			// エラー扱い
			this.showSaleCarInfoNull();
		}
	}

	private void OnCarRemoveSelect(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);
		if(null != this.saleCarInfo){
			this.saleCarInfo.ClearAllSelected();
			
			// NextPage gets null here, so the page receives no data after the selections are
			// cleared.
			htmlControllerBase.webController.NextPage(null);
		}
		else{
			// エラー扱い
			this.showSaleCarInfoNull();
		}
	}

	private void OnCarConfirm(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

		if(null != this.saleCarInfo){

			string jsonStr = ViewJson.Converter.ToSaleCarConfirm(this.saleCarInfo);

			htmlControllerBase.webController.NextPage(jsonStr);
		}
		else{
			// エラー扱い
			this.showSaleCarInfoNull();
		}
	}

	private void OnCarSell(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

		// 処理のタイプ（コインで売るか、メダルで素材になるか）
		SellType type = SellType.coin;
		if(null != args){
			// When args is null, parsing is skipped and type stays coin. The default passed for a
			// missing or unreadable key is also coin.
			this.TryParseEnum<SellType>(args, "type", SellType.coin, out type);
		}

		if(null != this.saleCarInfo){

			int[] ids = this.saleCarInfo.selectedCarHaveIdArray;
			// Only the have ids currently selected in saleCarInfo are sent. An empty array sends
			// no request and re-renders the list instead.
			if(0 < ids.Length){

				// SE
				htmlControllerBase.webController.PlaySE(WebController.SE.Sell);

				// Any type other than coin, including a value outside the two names, takes the
				// medal path through the default label.
				switch(type){
				case SellType.coin:
					// コインで売却処理
					this.requestSellCar(ids);
					break;
				case SellType.medal:
				default:
					// メダルで素材処理
					this.requestSellCarMedal(ids);
					break;
				}
			}
			else{
				// 何も返して無い時も再度、リストで返す
				string jsonStr = this.GetSellCarListJson(true);

				htmlControllerBase.webController.NextPage(jsonStr);
			}
		}
		else{
			// エラー扱い
			this.showSaleCarInfoNull();
		}
	}
	#endregion


	#region Buy
	private void OnBuyCarList(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);
		
		// As in OnCarList, only an open without sort arguments clears the maker filter and
		// fetches. That fetch also overwrites saleCarInfo, the same field the sell list uses.
		if(!this.ContainsCarSortArguments(args)){
			// 念のため、リストを開いたときはソートをリセットしておく.
			this.resetMakerId();
			this.requestGetBuyMedalCarInfo();
		}

		
		CarSortSet sort = this.GetBuyCarSort(args);
		this.SaveBuyCarSort(sort);
		
		// The wait ends as soon as saleCarInfo is non-null, whichever request filled it.
		base.StartCoroutine(this.waitGetBuyMedalCarInfo(() => {
			string jsonStr = this.GetBuyCarListJson();
			htmlControllerBase.webController.NextPage(jsonStr);
		}));
	}

	private void OnBuyCar(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

		// IDパース
		int gotCarId;
		try{
			htmlControllerBase.ParseIntErrorCodes errorCodes_gotCarId;
			errorCodes_gotCarId.KeyNotFound   = WebViewErrorCode.BuyCarBuyIdNotFound;
			errorCodes_gotCarId.InvalidCast   = WebViewErrorCode.BuyCarBuyIdInvalidCast;
			errorCodes_gotCarId.Overflow      = WebViewErrorCode.BuyCarBuyIdOverflow;
			gotCarId = this.ParseInt(args, "id", errorCodes_gotCarId, true);
		}
		catch(Exception){
			return;
		}

		// The single parsed id is wrapped in a one-element array because the buy request takes an
		// id list.
		int[] buyIds = new int[]{gotCarId};
		this.requestBuyMedalCar(buyIds);
	}

	#endregion

	#region リクエスト
	private void requestGetSellCarInfo(){
		// null
		this.saleCarInfo = null;
		
		// saleCarInfo was just cleared so that waitGetSellCarInfo blocks until this fetch's reply
		// arrives, rather than rendering the previous list.
		JalvoDex.Protocol.SalesGetCarInfo.Request request = new JalvoDex.Protocol.SalesGetCarInfo.Request ();
		request.reference = GARRIREXRacing.instance.playerData;
		
		this.openSendPacket<JalvoDex.Protocol.SalesGetCarInfo.Request>(request, this.sendGetSellCarInfoPacket);
	}
	
	private void sendGetSellCarInfoPacket(JalvoDex.Protocol.SalesGetCarInfo.Request request){
		GARRIREXRacing.service.bsConnection.SalesGetCarInfo(request, this.callbackGetSellCarInfoPacket);
	}

	private void callbackGetSellCarInfoPacket(JalvoDex.Protocol.SalesGetCarInfo.Response response, AsyncRequestError err){
		if (AsyncRequestError.SUCCESS == err)
		{
			this.closeSendPacket();

			// GETの後、SETすることで、データの存在チェックも出来るそうです.
			this.saleCarInfo = ViewJson.Converter.GetSaleCar(response);
		}
		else
		{
			// On failure saleCarInfo stays null, so a waiting list coroutine does not call its
			// action.
			this.handleRequestError(err);
		}
	}

	/// <summary>
	/// Yields one frame at a time until saleCarInfo is set, then runs the action once.
	/// </summary>
	private IEnumerator waitGetSellCarInfo(Action action){
		// responseが到着するまで待つ
		while(null == this.saleCarInfo){
			yield return null;
		}
		
		action();
	}


	private void requestSellCar(int[] ids){
		JalvoDex.Protocol.SalesSaleCar.Request request = new JalvoDex.Protocol.SalesSaleCar.Request ();
		// haveId receives the whole selected array, so several cars are sold in one request.
		request.haveId = ids;
		request.reference = GARRIREXRacing.instance.playerData;
		
		this.openSendPacket<JalvoDex.Protocol.SalesSaleCar.Request>(request, this.sendSellCarPacket);
	}
	
	private void sendSellCarPacket(JalvoDex.Protocol.SalesSaleCar.Request request){
		GARRIREXRacing.service.bsConnection.SalesSaleCar(request, this.callbackSellCarPacket);
	}
	
	private void callbackSellCarPacket(JalvoDex.Protocol.SalesSaleCar.Response response, AsyncRequestError err)
	{
		if (AsyncRequestError.SUCCESS == err)
		{
			this.closeSendPacket();

			// 待機車削除
			GARRIREXRacing.service.waitingCars.ForceRemove(response.lostCarHaveId);

			// The list is rebuilt from the sell response rather than fetched again.
			// GetSellCarListJson(true) clears the maker filter before rendering.
			this.saleCarInfo = ViewJson.Converter.GetSaleCar(response);

			string jsonStr = this.GetSellCarListJson(true);
			htmlControllerBase.webController.NextPage(jsonStr);
		}
		else
		{
			this.handleRequestError(err);
		}
	}
	

	private void requestSellCarMedal(int[] ids){
		JalvoDex.Protocol.SalesSaleMedalCars.Request request = new JalvoDex.Protocol.SalesSaleMedalCars.Request ();
		// The medal request puts the array in carHaveIds, where the coin sale uses haveId. The
		// callback mirrors the coin sale: it removes lost cars from the waiting cars and rebuilds
		// the list.
		request.carHaveIds = ids;
		request.reference = GARRIREXRacing.instance.playerData;
		
		this.openSendPacket<JalvoDex.Protocol.SalesSaleMedalCars.Request>(request, this.sendSellCarMedalPacket);
	}
	
	private void sendSellCarMedalPacket(JalvoDex.Protocol.SalesSaleMedalCars.Request request){
		GARRIREXRacing.service.bsConnection.SalesSaleMedalCars(request, this.callbackSellCarMedalPacket);
	}
	
	private void callbackSellCarMedalPacket(JalvoDex.Protocol.SalesSaleMedalCars.Response response, AsyncRequestError err)
	{
		if (AsyncRequestError.SUCCESS == err)
		{
			this.closeSendPacket();
			
			// 待機車削除
			GARRIREXRacing.service.waitingCars.ForceRemove(response.lostCarHaveId);
			
			this.saleCarInfo = ViewJson.Converter.GetSaleCar(response);
			
			string jsonStr = this.GetSellCarListJson(true);
			htmlControllerBase.webController.NextPage(jsonStr);
		}
		else
		{
			this.handleRequestError(err);
		}
	}


	private void requestGetBuyMedalCarInfo(){
		// null
		this.saleCarInfo = null;
		
		JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Request request = new JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Request ();
		request.reference = GARRIREXRacing.instance.playerData;
		
		this.openSendPacket<JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Request>(request, this.sendGetBuyMedalCarInfoPacket);
	}
	
	private void sendGetBuyMedalCarInfoPacket(JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Request request){
		GARRIREXRacing.service.bsConnection.SalesGetBuyMedalCarInfo(request, this.callbackGetBuyMedalCarInfoPacket);
	}
	
	private void callbackGetBuyMedalCarInfoPacket(JalvoDex.Protocol.SalesGetBuyMedalCarInfo.Response response, AsyncRequestError err){
		if (AsyncRequestError.SUCCESS == err)
		{
			this.closeSendPacket();
			
			// GETの後、SETすることで、データの存在チェックも出来るそうです.
			this.saleCarInfo = ViewJson.Converter.GetSaleCar(response);
		}
		else
		{
			this.handleRequestError(err);
		}
	}

	/// <summary>
	/// Buying shares saleCarInfo with selling, so waiting for the buy list is the same wait as for
	/// the sell list.
	/// </summary>
	private IEnumerator waitGetBuyMedalCarInfo(Action action){
		return this.waitGetSellCarInfo(action);
	}


	private void requestBuyMedalCar(int[] ids){
		JalvoDex.Protocol.SalesBuyMedalCars.Request request = new JalvoDex.Protocol.SalesBuyMedalCars.Request ();
		// Here the ids go into carIds, where the sell requests use have-id fields.
		request.carIds = ids;
		request.reference = GARRIREXRacing.instance.playerData;
		
		this.openSendPacket<JalvoDex.Protocol.SalesBuyMedalCars.Request>(request, this.sendBuyMedalCarPacket);
	}
	
	private void sendBuyMedalCarPacket(JalvoDex.Protocol.SalesBuyMedalCars.Request request){
		GARRIREXRacing.service.bsConnection.SalesBuyMedalCars(request, this.callbackBuyMedalCarPacket);
	}
	
	private void callbackBuyMedalCarPacket(JalvoDex.Protocol.SalesBuyMedalCars.Response response, AsyncRequestError err)
	{
		if (AsyncRequestError.SUCCESS == err)
		{
			this.closeSendPacket();

			// Unlike the other callbacks, the current saleCarInfo is passed in alongside the
			// response when building the new one. The maker filter is not reset before rendering.
			this.saleCarInfo = ViewJson.Converter.GetSaleCar(response, this.saleCarInfo);
			
			string jsonStr = this.GetBuyCarListJson();
			htmlControllerBase.webController.NextPage(jsonStr);
		}
		else
		{
			this.handleRequestError(err);
		}
	}
	#endregion

	#region Json
	/// <summary>
	/// afterSell is false only for the first render from OnCarList. Every call made after a sell
	/// attempt, whether successful or with an empty selection, passes true.
	/// </summary>
	private string GetSellCarListJson(bool afterSell){
		// アイチャクしたときとかは、正しい一覧が出るようにメーカーはクリアしておこう.
		if(afterSell){
			resetMakerId();
		}
		// Called without args, so the sort is the stored prefs plus selectMakerId.
		CarSortSet sort = this.GetSellCarSort();
		return ViewJson.Converter.ToSaleCarSelect(this.saleCarInfo, GARRIREXRacing.instance.playerData, sort.Sort, sort.Order, sort.MakerId);
	}

	private string GetBuyCarListJson(){
		CarSortSet sort = this.GetBuyCarSort();
		return ViewJson.Converter.ToSaleCarSelect(this.saleCarInfo, GARRIREXRacing.instance.playerData, sort.Sort, sort.Order, sort.MakerId);
	}
	#endregion


	#region Sort
	/// <summary>
	/// Starts from the stored key, order and maker filter and lets ParseCarSortArguments override
	/// them from args. GetSellCarListJson calls this with args null.
	/// </summary>
	private CarSortSet GetSellCarSort(IDictionary<string, object> args = null){
		CarSortSet r;
		r.Sort = OutGamePlayerPrefs.sellCarSort;
		r.Order = OutGamePlayerPrefs.sellCarSortOrder;
		r.MakerId = selectMakerId;
		return this.ParseCarSortArguments(args, r);
	}

	private void SaveSellCarSort(CarSortSet sort){
		// Prefs are written only when a value has changed. The maker filter is kept in memory
		// only.
		if(sort.Sort != OutGamePlayerPrefs.sellCarSort){
			OutGamePlayerPrefs.sellCarSort = sort.Sort;
		}
		if(sort.Order != OutGamePlayerPrefs.sellCarSortOrder){
			OutGamePlayerPrefs.sellCarSortOrder = sort.Order;
		}
		selectMakerId = sort.MakerId;
	}

	private CarSortSet GetBuyCarSort(IDictionary<string, object> args = null){
		CarSortSet r;
		r.Sort = OutGamePlayerPrefs.buyCarSort;
		r.Order = OutGamePlayerPrefs.buyCarSortOrder;
		r.MakerId = selectMakerId;

		CarSortSet sort = this.ParseCarSortArguments(args, r);
		// A parsed GotDate, PartsSize or AichakuLv key falls back to the stored buy key. For
		// example, if the page asks for GotDate while buyCarSort holds another key, sort.Sort
		// becomes that stored key, while order and maker filter keep their parsed values.
		switch(sort.Sort){
			// メダル購入画面では存在しない.
		case PlayerDataScript.GarageCarSort.GotDate:
		case PlayerDataScript.GarageCarSort.PartsSize:
		case PlayerDataScript.GarageCarSort.AichakuLv:
			sort.Sort = r.Sort;
			break;
		}
		return sort;
	}

	private void SaveBuyCarSort(CarSortSet sort){
		if(sort.Sort != OutGamePlayerPrefs.buyCarSort){
			OutGamePlayerPrefs.buyCarSort = sort.Sort;
		}
		if(sort.Order != OutGamePlayerPrefs.buyCarSortOrder){
			OutGamePlayerPrefs.buyCarSortOrder = sort.Order;
		}
		selectMakerId = sort.MakerId;
	}
	#endregion


	#region Other
	private void showSaleCarInfoNull(){
	}
	#endregion
	
	/// <summary>
	/// Dropping saleCarInfo on disable sends the selection handlers to their null branch until a
	/// new fetch completes.
	/// </summary>
	private void OnDisable(){
		this.saleCarInfo = null;
	}
	
	#region Override
	override public void AddEventHandler()
	{
		UIManagerScript ui = UIManagerScript.Instance;
		ui.AddEventHandler(HCSellCarScript.eventIDList, this.OnCarList);
		ui.AddEventHandler(HCSellCarScript.eventIDChangeSelect, this.OnCarChangeSelect);
		ui.AddEventHandler(HCSellCarScript.eventIDRemoveSelect, this.OnCarRemoveSelect);
		ui.AddEventHandler(HCSellCarScript.eventIDConfirm, this.OnCarConfirm);
		ui.AddEventHandler(HCSellCarScript.eventIDSell, this.OnCarSell);
		
		ui.AddEventHandler(HCSellCarScript.eventIDBuyList, this.OnBuyCarList);
		ui.AddEventHandler(HCSellCarScript.eventIDBuy, this.OnBuyCar);
	}
	
	/// <summary>
	/// Removes the same seven event ids and delegates that AddEventHandler registered.
	/// </summary>
	override public void RemoveEventHandler()
	{
		UIManagerScript ui = UIManagerScript.Instance;
		ui.RemoveEventHandler(HCSellCarScript.eventIDList, this.OnCarList);
		ui.RemoveEventHandler(HCSellCarScript.eventIDChangeSelect, this.OnCarChangeSelect);
		ui.RemoveEventHandler(HCSellCarScript.eventIDRemoveSelect, this.OnCarRemoveSelect);
		ui.RemoveEventHandler(HCSellCarScript.eventIDConfirm, this.OnCarConfirm);
		ui.RemoveEventHandler(HCSellCarScript.eventIDSell, this.OnCarSell);
		
		ui.RemoveEventHandler(HCSellCarScript.eventIDBuyList, this.OnBuyCarList);
		ui.RemoveEventHandler(HCSellCarScript.eventIDBuy, this.OnBuyCar);
	}
	#endregion Override
}
