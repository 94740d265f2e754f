/*
 * Drives the parts power-up screens and the parts list of a web view. Handlers keyed by event ID
 * strings read the cached ViewJson.PartsPowerUp, change it, and answer the page through
 * webController.NextPage; OnTop, and the list opened without sort arguments, refetch all parts
 * from the server first. Each server call follows one chain: a request method fills a request and
 * hands it to openSendPacket with a send method, the send method calls bsConnection with a
 * callback, and on success the callback calls closeSendPacket, updates partsPowerUp and sends the
 * JSON. The inPartsList flag picks which page the fetch callback renders. Sort settings are read
 * from and saved to OutGamePlayerPrefs, except the material category, which lives only in a field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ViewJson;
using ViewJson.Schema;
using JalvoDex.Protocol;

// ページ遷移(WebViewオープン)完了時
//	OnPartsPowerUpTop

// 完了ボタンタップ
//	OnFinishResult
//=> OnPartsPowerUpTop

// パーツ強化クエリ
//=> OnPowerUpParts

public class HCPartsPowerUpScript : htmlSortControllerBase
{
    /// <summary>
    /// Event IDs the page sends; AddEventHandler binds each one to a handler below.
    /// </summary>
    private const string eventIDTop = "OnPartsPowerUpTop";
    private const string eventIDPowerUpParts = "OnPowerUpParts";
    private const string eventIDFinishResult = "OnFinishPowerUpResult";

	private const string eventIDMaterialList = "OnMaterialPartsList";
	private const string eventIDSelectMaterial = "OnChangeMaterialPartsSelect";
	private const string eventIDFinishMaterial = "OnFinishMaterialParts";
	private const string eventIDClearAllMaterial = "OnRemoveAllMaterialParts";

	private const string eventIDBaseList = "OnBasePartsList";
	private const string eventIDSelectBase = "OnSelectBaseParts";

	private const string eventIDPartsList = "OnPartsList";
	private const string eventIDSetFavoriteParts = "OnSetFavoriteParts";
    
	/// <summary>
	/// Server path for the favorite toggle; GetQueryPathSetFavoriteParts appends have_id and
	/// is_favorite to it.
	/// </summary>
	private const string pathSetFavoriteParts = "user_parts/set_favorite_parts";

    /// <summary>
    /// Working state of the screen: replaced by each server response, set to null before a refetch
    /// and in OnDisable. Most handlers check it for null before use.
    /// </summary>
    private ViewJson.PartsPowerUp partsPowerUp;
	/// <summary>
	/// When true, the get-all-parts callback renders the parts list; when false, the power-up top
	/// page.
	/// </summary>
	private bool inPartsList;
	
	/// <summary>
	/// Hold the have_id and flag of the pending favorite request, so the callback can apply them
	/// after the server answers.
	/// </summary>
	private int favoriteRequestHaveId;
	private bool favoriteRequestFlag;

	/// <summary>
	/// Unlike the other sort settings, the material category is not saved to OutGamePlayerPrefs, so
	/// it starts at the enum default for each new instance.
	/// </summary>
	private PlayerDataScript.PartsPowerUpCategory materialCategory;
	
	/// <summary>
	/// Chooses which stored sort settings GetPartsSort and SavePartsSort read and write.
	/// </summary>
	private enum SelectParts
	{
		BaseParts,
		MaterialParts,
	}
	
	private void OnTop(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		// Cleared so the fetch callback shows the top page rather than the parts list.
		inPartsList = false;
		requestGetAllParts();
	}
	
	private void OnPowerUpParts(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		if (partsPowerUp == null) {
			showErrorPartsPowerUpNull();
			return;
		}
		
		int baseID = partsPowerUp.basePartsHaveId;
		int[] materials = partsPowerUp.materialPartsHaveIdArray;
		// A run needs a base part with a positive have_id and at least one material; otherwise the
		// web view gets a fatal error and no request is sent.
		if (baseID <= 0 || materials.Length <= 0) {
			htmlControllerBase.webController.WebViewFatalError(WebViewErrorCode.PartsPowerUpWrongExec);
			return;
		}

		requestPartsPowerUp(baseID, materials);
	}

    private void OnFinishResult(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args, true);
        if (partsPowerUp == null) {
            showErrorPartsPowerUpNull();
            return;
        }

		// Returns to the top page built from the current state, which callbackPartsPowerUpPacket
		// has already replaced with the post-power-up state.
		htmlControllerBase.webController.NextPage(Converter.ToPartsPowerUpTop(partsPowerUp));
    }

	private void OnMaterialList(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		if (partsPowerUp == null) {
			showErrorPartsPowerUpNull();
			return;
		}

		PartsSortSet sort = GetPartsSort(SelectParts.MaterialParts, args);
		// Only when the page sent no sort arguments: the category defaults to the base part's
		// category, but falls back to All when that category holds one material part or none.
		if (!ContainsPartsSortArguments(args)) {
			sort.Category = partsPowerUp.selectedBasePartsCategory;
			if (partsPowerUp.GetMaterialPartsNumCategory(sort.Category) <= 1) {
				sort.Category = PlayerDataScript.PartsPowerUpCategory.All;
			}
		}
		// Saved after the default is applied, so the chosen category becomes materialCategory for
		// the next call.
		SavePartsSort(SelectParts.MaterialParts, sort);

		string json = Converter.ToPartsPowerUpMaterialSelect(partsPowerUp, sort.Category, sort.Sort, sort.Order);
		htmlControllerBase.webController.NextPage(json);
	}

	private void OnSelectMaterial(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		if (partsPowerUp == null) {
			showErrorPartsPowerUpNull();
			return;
		}
		
		int haveId;
		bool selected;
		try {
			ParseIntErrorCodes intErrorCodes;
			intErrorCodes.KeyNotFound = WebViewErrorCode.PartsPowerUpMaterialHaveIdNotFound;
			intErrorCodes.InvalidCast = WebViewErrorCode.PartsPowerUpMaterialHaveIdInvalidCast;
			intErrorCodes.Overflow = WebViewErrorCode.PartsPowerUpMaterialHaveIdOverflow;
			haveId = ParseInt(args, "have_id", intErrorCodes);

			ParseBoolErrorCodes boolErrorCodes;
			boolErrorCodes.KeyNotFound = WebViewErrorCode.PartsPowerUpMaterialSelectedNotFound;
			boolErrorCodes.InvalidCast = WebViewErrorCode.PartsPowerUpMaterialSelectedInvalidCast;
			selected = ParseBool(args, "selected", boolErrorCodes);
		}
		catch (Exception) {
			// parse error
			return;
		}
		
		// Toggles one material and answers with only the change record, not the whole page.
		ViewJson.Schema.PartsPowerUpMaterialSelectChanged change = partsPowerUp.SetMaterialParts(haveId, selected);

		htmlControllerBase.webController.NextPage(Converter.ToPartsPowerUpMaterialSelectChanged(change));
	}

    private void OnFinishMaterial(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args, true);
        if (partsPowerUp == null) {
            showErrorPartsPowerUpNull();
            return;
        }
        htmlControllerBase.webController.NextPage(Converter.ToPartsPowerUpTop(partsPowerUp));
    }

    private void OnClearAllMaterial(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args, true);
        if (partsPowerUp == null) {
            showErrorPartsPowerUpNull();
            return;
        }

		partsPowerUp.ClearAllMaterialParts();
		// Null payload: all materials are cleared and the page continues without new data.
		htmlControllerBase.webController.NextPage(null);
    }

	private void OnBaseList(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		if (partsPowerUp == null) {
			showErrorPartsPowerUpNull();
			return;
		}
		
		// Stored settings are overridden by any sort arguments, and the result is saved so the
		// next open starts from it.
		PartsSortSet sort = GetPartsSort(SelectParts.BaseParts, args);
		SavePartsSort(SelectParts.BaseParts, sort);

		string json = Converter.ToPartsPowerUpBaseSelect(partsPowerUp, sort.Category, sort.Sort, sort.Order);
		htmlControllerBase.webController.NextPage(json);
	}
	
	private void OnSelectBase(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		if (partsPowerUp == null) {
            showErrorPartsPowerUpNull();
            return;
        }
        
        int haveId;
		try {
			ParseIntErrorCodes intErrorCodes;
			intErrorCodes.KeyNotFound = WebViewErrorCode.PartsPowerUpBaseHaveIdNotFound;
			intErrorCodes.InvalidCast = WebViewErrorCode.PartsPowerUpBaseHaveIdInvalidCast;
			intErrorCodes.Overflow = WebViewErrorCode.PartsPowerUpBaseHaveIdOverflow;
			haveId = ParseInt(args, "have_id", intErrorCodes);
		}
		catch (Exception) {
			// parse error
			return;
		}

		// After a base part is chosen, the page returns to the top view built from the updated
		// state.
		partsPowerUp.SetBaseParts(haveId);
		htmlControllerBase.webController.NextPage(Converter.ToPartsPowerUpTop(partsPowerUp));
	}


	private void OnPartsList(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		// Saved before rendering because GetPartsListJson reads the settings back from
		// OutGamePlayerPrefs.
		PartsSortSet sort = GetPartsListSort(args);
		SavePartsListSort(sort);
		
		// Opening the list without sort arguments refetches all parts from the server; a re-sort
		// only rebuilds the JSON from the cached partsPowerUp.
		if (!ContainsPartsSortArguments(args)) {
			inPartsList = true;
			requestGetAllParts();
		}
		else {
			htmlControllerBase.webController.NextPage(GetPartsListJson());
		}
	}

	private void OnSetFavoriteParts(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		int haveId;
		bool favorite;
		try {
			ParseIntErrorCodes intErrorCodes;
			intErrorCodes.KeyNotFound = WebViewErrorCode.FavoritePartsSetIdNotFound;
			intErrorCodes.InvalidCast = WebViewErrorCode.FavoritePartsSetIdInvalidaCast;
			intErrorCodes.Overflow = WebViewErrorCode.FavoritePartsSetIdOverflow;
			haveId = ParseInt(args, "have_id", intErrorCodes);
			
			ParseBoolErrorCodes boolErrorCodes;
			boolErrorCodes.KeyNotFound = WebViewErrorCode.FavoritePartsSetFavoriteNotFound;
			boolErrorCodes.InvalidCast = WebViewErrorCode.FavoritePartsSetFavoriteInvalidCast;
			favorite = ParseBool(args, "favorite", boolErrorCodes);
		}
		catch {
			return;
		}
		
		// The flag reaches partsPowerUp only in the callback, after the server reports success.
		requestSetFavoriteParts(haveId, favorite);
	}

    private void showErrorPartsPowerUpNull()
    {
    }
	

	private string GetPartsListJson()
	{
		// Called with null args, so the saved list settings are used as they stand.
		PartsSortSet setting = GetPartsListSort(null);
		return Converter.ToPartsList(partsPowerUp, setting.Category, setting.Sort, setting.Order);
	}

    private void requestGetAllParts()
    {
        // Cleared before sending, so handlers that run before the callback see null and stop
        // early.
        partsPowerUp = null;

        UserPartsGetAllParts.Request request = new UserPartsGetAllParts.Request();
        request.reference = GARRIREXRacing.instance.playerData;
		openSendPacket(request, sendGetAllPartsPacket);
    }

    private void sendGetAllPartsPacket(UserPartsGetAllParts.Request request)
    {
        GARRIREXRacing.service.bsConnection.UserPartsGetAllParts(request, callbackGetAllPartsPacket);
    }

    private void callbackGetAllPartsPacket(UserPartsGetAllParts.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Noerror)
        {
			closeSendPacket();
			// The cache is replaced with the fresh server data before either page is rendered from
			// it.
			partsPowerUp = Converter.GetPartsPowerUp(response);
			string json;
			if (inPartsList) {
				json = GetPartsListJson();
			}
			else {
				json = Converter.ToPartsPowerUpTop(partsPowerUp);
			}
            htmlControllerBase.webController.NextPage(json);
        }
        else
        {
            // After a failed fetch partsPowerUp stays null, so later handlers that check it stop
            // early.
            handleRequestError(err, null);
        }
    }

    private void requestPartsPowerUp(int baseID, int[] materialIDs)
    {
        UserPartsPowerUp.Request request = new UserPartsPowerUp.Request();
        request.basePartsHaveId = baseID;
        request.materialPartsHaveIds = materialIDs;
        request.reference = GARRIREXRacing.instance.playerData;
		openSendPacket(request, sendPartsPowerUpPacket);
	}

	private void sendPartsPowerUpPacket(UserPartsPowerUp.Request request)
	{
		GARRIREXRacing.service.bsConnection.UserPartsPowerUp(request, callbackPartsPowerUpPacket);
	}

	private void callbackPartsPowerUpPacket(UserPartsPowerUp.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Noerror)
		{
			closeSendPacket();
			ViewJson.PartsPowerUp powerUp = Converter.GetPartsPowerUp(response);
			// The result page compares the state before the power-up, still in partsPowerUp, with
			// the new one, so the field is replaced only afterwards; swapping these lines would
			// compare the new state with itself.
			string json = Converter.ToPartsPowerUpResult(GARRIREXRacing.instance.playerData, partsPowerUp, powerUp);
			partsPowerUp = powerUp;
			
			htmlControllerBase.webController.NextPage(json);
		}
		else
		{
			handleRequestError(err, null);
		}
	}
	
    private void requestSetFavoriteParts(int id, bool favorite)
    {
        ViewApiCall.Request request = new ViewApiCall.Request();
        request.urlQuery = GetQueryPathSetFavoriteParts(id, favorite);
		favoriteRequestHaveId = id;
		favoriteRequestFlag = favorite;
		openSendPacket(request, sendSetFavoritePartsPacket);
    }

    private string GetQueryPathSetFavoriteParts(int id, bool favorite)
    {
        var sb = new StringBuilder(128);
        // For id 15 the query becomes user_parts/set_favorite_parts?have_id=15&is_favorite=
        // followed by favorite.ToJsonString().
        sb.Append(pathSetFavoriteParts).Append('?');
		sb.Append("have_id").Append('=').Append(id);
        sb.Append('&');
		sb.Append("is_favorite").Append('=').Append(favorite.ToJsonString());
		return sb.ToString();
    }
	
	// お気に入り登録処理
    private void sendSetFavoritePartsPacket(ViewApiCall.Request request)
    {
        GARRIREXRacing.service.bsConnection.ViewApiCall(request, callbackSetFavoritePartsPacket);
    }

    private void callbackSetFavoritePartsPacket(ViewApiCall.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Noerror)
        {
            closeSendPacket();
			// Applies the saved request values to the cached parts, then echoes them back to the
			// page.
			partsPowerUp.SetFavoriteFlag(favoriteRequestHaveId, favoriteRequestFlag);
			string json = makeSetFavoriteResponseJson(favoriteRequestHaveId, favoriteRequestFlag);
			htmlControllerBase.webController.NextPage(json);
        }
        else
        {
            handleRequestError(err, null);
        }
    }
    
	/// <summary>
	/// Starts from the stored settings for the chosen selection, taking the material category from
	/// the field, and lets ParsePartsSortArguments override them from args.
	/// </summary>
	private PartsSortSet GetPartsSort(SelectParts select, IDictionary<string, object> args)
	{
		PartsSortSet sort;
		if (select == SelectParts.BaseParts) {
            sort.Sort = OutGamePlayerPrefs.basePartsSort;
			sort.Order = OutGamePlayerPrefs.basePartsSortOrder;
			sort.Category = OutGamePlayerPrefs.baseCategory;

        }
		else {
            sort.Sort = OutGamePlayerPrefs.materialPartsSort;
			sort.Order = OutGamePlayerPrefs.materialPartsSortOrder;
            sort.Category = materialCategory;
        }
		
		return ParsePartsSortArguments(args, sort);
	}
	
	/// <summary>
	/// Writes each preference only when it changed; the material category always goes to the field
	/// instead.
	/// </summary>
	private void SavePartsSort(SelectParts select, PartsSortSet sort)
	{
		if (select == SelectParts.BaseParts) {
			if (sort.Sort != OutGamePlayerPrefs.basePartsSort) {
				OutGamePlayerPrefs.basePartsSort = sort.Sort;
			}
			if (sort.Order != OutGamePlayerPrefs.basePartsSortOrder) {
				OutGamePlayerPrefs.basePartsSortOrder = sort.Order;
			}
			if (sort.Category != OutGamePlayerPrefs.baseCategory) {
				OutGamePlayerPrefs.baseCategory = sort.Category;
			}
		}
		else {
			if (sort.Sort != OutGamePlayerPrefs.materialPartsSort) {
				OutGamePlayerPrefs.materialPartsSort = sort.Sort;
			}
			if (sort.Order != OutGamePlayerPrefs.materialPartsSortOrder) {
				OutGamePlayerPrefs.materialPartsSortOrder = sort.Order;
			}
			materialCategory = sort.Category;
		}
	}
	/// <summary>
	/// Same pattern as GetPartsSort, but using the parts list settings.
	/// </summary>
	private PartsSortSet GetPartsListSort(IDictionary<string, object> args)
	{
		PartsSortSet sort;
		sort.Sort = OutGamePlayerPrefs.partsListSort;
		sort.Order = OutGamePlayerPrefs.partsListSortOrder;
		sort.Category = OutGamePlayerPrefs.partsListCategory;
		return ParsePartsSortArguments(args, sort);
	}

	private void SavePartsListSort(PartsSortSet sort)
	{
		if (sort.Sort != OutGamePlayerPrefs.partsListSort) {
			OutGamePlayerPrefs.partsListSort = sort.Sort;
		}
		if (sort.Order != OutGamePlayerPrefs.partsListSortOrder) {
			OutGamePlayerPrefs.partsListSortOrder = sort.Order;
		}
		if (sort.Category != OutGamePlayerPrefs.partsListCategory) {
			OutGamePlayerPrefs.partsListCategory = sort.Category;
		}
	}
    
    private void OnDisable()
    {
		// Drops the cached parts when the component is disabled; the next fetch rebuilds them.
		partsPowerUp = null;
    }

    /// <summary>
    /// Binds each event ID to its handler; the same pairs are removed in RemoveEventHandler.
    /// </summary>
    public override void AddEventHandler()
    {
        UIManagerScript uiManager = UIManagerScript.Instance;
        uiManager.AddEventHandler(eventIDTop, this.OnTop);
        uiManager.AddEventHandler(eventIDPowerUpParts, this.OnPowerUpParts);
        uiManager.AddEventHandler(eventIDFinishResult, this.OnFinishResult);
        
		uiManager.AddEventHandler(eventIDMaterialList, this.OnMaterialList);
		uiManager.AddEventHandler(eventIDSelectMaterial, this.OnSelectMaterial);
        uiManager.AddEventHandler(eventIDFinishMaterial, this.OnFinishMaterial);
        uiManager.AddEventHandler(eventIDClearAllMaterial, this.OnClearAllMaterial);

		uiManager.AddEventHandler(eventIDBaseList, this.OnBaseList);
		uiManager.AddEventHandler(eventIDSelectBase, this.OnSelectBase);
		
		uiManager.AddEventHandler(eventIDPartsList, this.OnPartsList);
		uiManager.AddEventHandler(eventIDSetFavoriteParts, this.OnSetFavoriteParts);
    }

    /// <summary>
    /// Must remove exactly the pairs added above, or a handler stays registered.
    /// </summary>
    public override void RemoveEventHandler()
    {
        UIManagerScript uiManager = UIManagerScript.Instance;
        uiManager.RemoveEventHandler(eventIDTop, this.OnTop);
        uiManager.RemoveEventHandler(eventIDPowerUpParts, this.OnPowerUpParts);
        uiManager.RemoveEventHandler(eventIDFinishResult, this.OnFinishResult);
        
		uiManager.RemoveEventHandler(eventIDMaterialList, this.OnMaterialList);
        uiManager.RemoveEventHandler(eventIDSelectMaterial, this.OnSelectMaterial);
        uiManager.RemoveEventHandler(eventIDFinishMaterial, this.OnFinishMaterial);
        uiManager.RemoveEventHandler(eventIDClearAllMaterial, this.OnClearAllMaterial);
        
		uiManager.RemoveEventHandler(eventIDBaseList, this.OnBaseList);
		uiManager.RemoveEventHandler(eventIDSelectBase, this.OnSelectBase);
		
		uiManager.RemoveEventHandler(eventIDPartsList, this.OnPartsList);
		uiManager.RemoveEventHandler(eventIDSetFavoriteParts, this.OnSetFavoriteParts);
    }
}
