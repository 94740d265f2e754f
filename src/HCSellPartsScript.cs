/*
 * Drives the web view's sell top page and the parts sell screen. The top handler renders JSON from
 * player data. The parts handlers fetch the sellable parts list, wait in a coroutine for
 * salePartsInfo, toggle or clear selections, show a confirmation and send the selected have ids to
 * be sold. After a successful sale the list is rebuilt from the sell response and rendered with
 * the stored sort prefs and the category filter. Sort key and order persist in OutGamePlayerPrefs,
 * while the category lives in selectCategory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JalvoDex.Protocol;

public class HCSellPartsScript : htmlSortControllerBase
{
	private const string eventIDTop = "OnSellTop";

	private const string eventIDList = "OnSellPartsList";
	private const string eventIDChangeSelect = "OnChangeSellPartsSelect";
	private const string eventIDRemoveSelect = "OnRemoveAllSellParts";
	private const string eventIDConfirm = "OnSellPartsConfirm";
	private const string eventIDSell = "OnSellParts";

	/// <summary>
	/// Null until a parts list reply arrives. The list coroutine waits on it, and the selection
	/// handlers need it to be non-null.
	/// </summary>
	private ViewJson.SaleParts salePartsInfo = null;
	/// <summary>
	/// Category filter for the list. resetSelectCategory sets it to All, and SavePartsSort stores
	/// whatever category the parsed sort carries.
	/// </summary>
	private PlayerDataScript.PartsPowerUpCategory selectCategory;

	#region Sell
	private void OnSellTop(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);
		
		string jsonStr = ViewJson.Converter.ToSaleTop(GARRIREXRacing.instance.playerData);
		
		htmlControllerBase.webController.NextPage(jsonStr);
	}


	private void OnPartsList(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

		// A call without sort arguments is a fresh open: the category goes back to All and the
		// list is refetched. A sort change only re-renders the loaded data.
		if(!this.ContainsPartsSortArguments(args)){
			this.resetSelectCategory();
			this.requestGetSellPartsInfo();
		}

		PartsSortSet sort = this.GetPartsSort(args);
		this.SavePartsSort(sort);
		
		base.StartCoroutine(this.waitGetSellPartsInfo(() => {
			// The lambda captures the sort parsed for this call and renders with it once
			// salePartsInfo is set.
			string jsonStr = ViewJson.Converter.ToSalePartsSelect(this.salePartsInfo, sort.Category, sort.Sort, sort.Order);
			htmlControllerBase.webController.NextPage(jsonStr);
		}));
	}

	private void OnPartsChangeSelect(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

		if(null != this.salePartsInfo){
			int haveId;
			bool selected;
			try{
				htmlControllerBase.ParseIntErrorCodes errorCodes_havedId;
				errorCodes_havedId.KeyNotFound   = WebViewErrorCode.SellPartsSelectHaveIdNotFound;
				errorCodes_havedId.InvalidCast   = WebViewErrorCode.SellPartsSelectHaveIdInvalidCast;
				errorCodes_havedId.Overflow      = WebViewErrorCode.SellPartsSelectHaveIdOverflow;
				// Both keys are required. If either parse throws, the handler returns without
				// answering the page.
				haveId = this.ParseInt(args, "have_id", errorCodes_havedId, true);
				
				htmlControllerBase.ParseBoolErrorCodes errorCodes_selected;
				errorCodes_selected.KeyNotFound   = WebViewErrorCode.SellPartsSelectSelectedNotFound;
				errorCodes_selected.InvalidCast   = WebViewErrorCode.SellPartsSelectSelectedInvalidCast;
				selected = this.ParseBool(args, "selected", errorCodes_selected, true);
			}
			catch(Exception){
				return;
			}
			
			ViewJson.Schema.SalePartsSelectChanged result = this.salePartsInfo.Select(haveId, selected);

			string jsonStr = ViewJson.Converter.ToSalePartsSelectChanged(result);
			
			htmlControllerBase.webController.NextPage(jsonStr);
		}
		else{
			// エラー扱い
			this.showSalePartsInfoNull();
		}
	}

	private void OnPartsRemoveSelect(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);
		if(null != this.salePartsInfo){
			this.salePartsInfo.ClearAllSelected();
			
			// The page gets null data after the selections are cleared.
			htmlControllerBase.webController.NextPage(null);
		}
		else{
			// エラー扱い
			this.showSalePartsInfoNull();
		}
	}
	
	private void OnPartsConfirm(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);
		
		if(null != this.salePartsInfo){
			
			string jsonStr = ViewJson.Converter.ToSalePartsConfirm(this.salePartsInfo);
			
			htmlControllerBase.webController.NextPage(jsonStr);
		}
		else{
			// エラー扱い
			this.showSalePartsInfoNull();
		}
	}

	private void OnPartsSell(IDictionary<string, object> args){
		this.OnUIEventHandlerBase(args, true);

		if(null != this.salePartsInfo){

			// 配列の最初リストを取得させない
			this.resetSelectCategory();

			int[] ids = this.salePartsInfo.selectedPartsHaveIdArray;


			// Because the category was just reset, both the list rendered here for an empty
			// selection and the list after a sale use category All. Only a non-empty selection
			// plays the sell sound and sends a request.
			if(0 < ids.Length){

				// SE
				htmlControllerBase.webController.PlaySE(WebController.SE.Sell);

				this.requestSellParts(ids);
			}
			else{
				// 正しく返して無い時も再度、リストで返す
				PartsSortSet sort = this.GetPartsSort();
				string jsonStr = ViewJson.Converter.ToSalePartsSelect(this.salePartsInfo, sort.Category, sort.Sort, sort.Order);
				htmlControllerBase.webController.NextPage(jsonStr);
			}
		}
		else{
			// エラー扱い
			this.showSalePartsInfoNull();
		}
	}
	#endregion


	
	#region リクエスト
	private void requestGetSellPartsInfo(){
		// null
		this.salePartsInfo = null;
		
		// salePartsInfo was just cleared so that waitGetSellPartsInfo blocks until this reply
		// arrives, rather than rendering the previous list.
		JalvoDex.Protocol.SalesGetPartsInfo.Request request = new JalvoDex.Protocol.SalesGetPartsInfo.Request ();
		request.reference = GARRIREXRacing.instance.playerData;
		
		this.openSendPacket<JalvoDex.Protocol.SalesGetPartsInfo.Request>(request, this.sendGetSellPartsInfoPacket);
	}
	
	private void sendGetSellPartsInfoPacket(JalvoDex.Protocol.SalesGetPartsInfo.Request request){
		GARRIREXRacing.service.bsConnection.SalesGetPartsInfo(request, this.callbackGetSellPartsInfoPacket);
	}
	
	private void callbackGetSellPartsInfoPacket(JalvoDex.Protocol.SalesGetPartsInfo.Response response, AsyncRequestError err){
		if (AsyncRequestError.SUCCESS == err)
		{
			this.closeSendPacket();
			
			// GETの後、SETすることで、データの存在チェックも出来るそうです.
			this.salePartsInfo = ViewJson.Converter.GetSaleParts(response);
		}
		else
		{
			// On failure salePartsInfo stays null, and a waiting list coroutine does not run its
			// action.
			this.handleRequestError(err);
		}
	}
	
	/// <summary>
	/// Checks once per frame and runs the action a single time once salePartsInfo is set.
	/// </summary>
	private IEnumerator waitGetSellPartsInfo(Action action){
		// responseが到着するまで待つ
		while(null == this.salePartsInfo){
			yield return null;
		}
		
		action();
	}
	
	
	private void requestSellParts(int[] ids){
		JalvoDex.Protocol.SalesSaleParts.Request request = new JalvoDex.Protocol.SalesSaleParts.Request ();
		// All selected have ids go into one request.
		request.haveId = ids;
		request.reference = GARRIREXRacing.instance.playerData;
		
		this.openSendPacket<JalvoDex.Protocol.SalesSaleParts.Request>(request, this.sendSellPartsPacket);
	}
	
	private void sendSellPartsPacket(JalvoDex.Protocol.SalesSaleParts.Request request){
		GARRIREXRacing.service.bsConnection.SalesSaleParts(request, this.callbackSellPartsPacket);
	}
	
	private void callbackSellPartsPacket(JalvoDex.Protocol.SalesSaleParts.Response response, AsyncRequestError err)
	{
		if (AsyncRequestError.SUCCESS == err)
		{
			this.closeSendPacket();
			
			// 次の画面は売却一覧
			this.salePartsInfo = ViewJson.Converter.GetSaleParts(response);
			// GetPartsSort without args combines the saved prefs with selectCategory, which
			// OnPartsSell set to All before sending.
			PartsSortSet sort = this.GetPartsSort();
			string jsonStr = ViewJson.Converter.ToSalePartsSelect(this.salePartsInfo, sort.Category, sort.Sort, sort.Order);
			
			htmlControllerBase.webController.NextPage(jsonStr);
		}
		else
		{
			this.handleRequestError(err);
		}
	}
	#endregion
	

	#region Sort
	/// <summary>
	/// The stored key and order plus selectCategory form the defaults that ParsePartsSortArguments
	/// may override from args. The renders after a sale or an empty selection call this with args
	/// null.
	/// </summary>
	private PartsSortSet GetPartsSort(IDictionary<string, object> args = null){
		PartsSortSet r;
		r.Sort = OutGamePlayerPrefs.sellPartsSort;
		r.Order = OutGamePlayerPrefs.sellPartsSortOrder;
		r.Category = this.selectCategory;
		
		return this.ParsePartsSortArguments(args, r);
	}
	
	private void SavePartsSort(PartsSortSet sort){
		// Prefs are written only when a value differs. The category stays in memory only.
		if(sort.Sort != OutGamePlayerPrefs.sellPartsSort){
			OutGamePlayerPrefs.sellPartsSort = sort.Sort;
		}
		if(sort.Order != OutGamePlayerPrefs.sellPartsSortOrder){
			OutGamePlayerPrefs.sellPartsSortOrder = sort.Order;
		}
		this.selectCategory = sort.Category;
	}

	// 配列の最初リストを取得させない為に、空にしておく
	private void resetSelectCategory(){
		this.selectCategory = PlayerDataScript.PartsPowerUpCategory.All;
	}
	#endregion


	#region Other
	private void showSalePartsInfoNull(){
	}
	#endregion
	
	/// <summary>
	/// Clearing the list on disable sends the selection handlers to their null branch until a new
	/// fetch completes.
	/// </summary>
	private void OnDisable(){
		this.salePartsInfo = null;
	}
	
	#region Override
	override public void AddEventHandler()
	{
		UIManagerScript ui = UIManagerScript.Instance;
		ui.AddEventHandler(HCSellPartsScript.eventIDTop, this.OnSellTop);
		ui.AddEventHandler(HCSellPartsScript.eventIDList, this.OnPartsList);
		ui.AddEventHandler(HCSellPartsScript.eventIDChangeSelect, this.OnPartsChangeSelect);
		ui.AddEventHandler(HCSellPartsScript.eventIDRemoveSelect, this.OnPartsRemoveSelect);
		ui.AddEventHandler(HCSellPartsScript.eventIDConfirm, this.OnPartsConfirm);
		ui.AddEventHandler(HCSellPartsScript.eventIDSell, this.OnPartsSell);
	}

	/// <summary>
	/// Unbinds the same six event ids and delegates that AddEventHandler registered.
	/// </summary>
	override public void RemoveEventHandler()
	{
		UIManagerScript ui = UIManagerScript.Instance;
		ui.RemoveEventHandler(HCSellPartsScript.eventIDTop, this.OnSellTop);
		ui.RemoveEventHandler(HCSellPartsScript.eventIDList, this.OnPartsList);
		ui.RemoveEventHandler(HCSellPartsScript.eventIDChangeSelect, this.OnPartsChangeSelect);
		ui.RemoveEventHandler(HCSellPartsScript.eventIDRemoveSelect, this.OnPartsRemoveSelect);
		ui.RemoveEventHandler(HCSellPartsScript.eventIDConfirm, this.OnPartsConfirm);
		ui.RemoveEventHandler(HCSellPartsScript.eventIDSell, this.OnPartsSell);
	}
	#endregion Override
}
