/*
 * Runs the car grade-up flow. The player picks a base car from a sortable list, then a material
 * car, then confirms, and the server performs the grade-up. The list step fetches grade-up info
 * and waits for it in a coroutine. The cached response and the two selected have-ids are state
 * that later steps read after earlier steps store it. Sort and order choices persist in
 * OutGamePlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JalvoDex.Protocol;
using static GARRIREXRacing;

public class HCCarGradeUpScript : htmlSortControllerBase
{
	private const string eventIDBaseCarList = "OnCarGradeUpBaseCarList";
	private const string eventIDSelectBaseCar = "OnCarGradeUpSelectBaseCar";
	private const string eventIDSelectMaterialCar = "OnCarGradeUpSelectMaterialCar";
	private const string eventIDGradeUp = "OnGradeUpCar";
	private const string eventIDCloseReesult = "OnCloseGradeUpCarResultWindow";
	
	/// <summary>
	/// Cached server info. It is null while a fetch is pending, and that null is what
	/// waitGetGradeUpCarInfo polls on.
	/// </summary>
	JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Response responseGradeUpCarInfo;
	/// <summary>
	/// Selected base and material have-ids. The value 0 means nothing is selected;
	/// clearSelectedHaveId resets both to 0.
	/// </summary>
	int baseCarHaveId;
	int materialCarHaveId;
	
	/*------------------         EventHandlers        ------------------*/
	private void OnBaseCarList(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		// A call without sort arguments counts as a fresh entry: it clears the selections and the
		// maker filter and fetches again. A re-sort call carries sort arguments and reuses the
		// cached response.
		if(!ContainsCarSortArguments(args))
		{
			clearSelectedHaveId();
			resetMakerId();
			requestGetGradeUpCarInfo();
		}
		
		CarSortSet sort = GetCarSort(args);
		// The coroutine checks once per frame. The sort is saved and the page is built only after
		// the response is non-null.
		StartCoroutine(waitGetGradeUpCarInfo(() => {
			SaveCarSort(sort);
			string jsonStr = ViewJson.Converter.ToCarGradeUpBaseSelect(instance.playerData, sort.Sort, responseGradeUpCarInfo, sort.Order, selectMakerId);
			webController.NextPage(jsonStr);
		}));
	}
	
	private void OnSelectBaseCar(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		int haveId;
		try
		{
			ParseIntErrorCodes status;
			status.KeyNotFound = WebViewErrorCode.CarGradeUpBaseHaveIdNotFound;
			status.InvalidCast = WebViewErrorCode.CarGradeUpBaseHaveIdInvalidCast;
			status.Overflow = WebViewErrorCode.CarGradeUpBaseHaveIdOverflow;
			haveId = ParseInt(args, "have_id", status);
		}
		catch(System.Exception)
		{
			return;
		}
		
		// Choosing a base car needs the cached info. Without it, the empty
		// showErrorGradeUpCarInfoResponseNull is called and the page does not advance.
		if (responseGradeUpCarInfo != null)
		{
			baseCarHaveId = haveId;
			string jsonStr = ViewJson.Converter.ToCarGradeUpMaterialSelect(instance.playerData, haveId, responseGradeUpCarInfo);
			webController.NextPage(jsonStr);
		}
		else
		{
			showErrorGradeUpCarInfoResponseNull();
		}
	}
	
	private void OnSelectMaterialCar(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		int haveId;
		try
		{
			ParseIntErrorCodes status;
			status.KeyNotFound = WebViewErrorCode.CarGradeUpMaterialHaveIdNotFound;
			status.InvalidCast = WebViewErrorCode.CarGradeUpMaterialHaveIdInvalidCast;
			status.Overflow = WebViewErrorCode.CarGradeUpMaterialHaveIdOverflow;
			haveId = ParseInt(args, "have_id", status);
		}
		catch(System.Exception)
		{
			return;
		}
		
		// Only stores the id and advances the page; there is no server call and no check against
		// the base car.
		materialCarHaveId = haveId;
		webController.NextPage();
	}
	
	private void OnGradeUp(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		
		//自車の場合、自車情報アンロード
		if(baseCarHaveId == instance.playerData.myCarHaveId)
		{
			webController.UnloadMyCarObject();
		}
		// Sends whatever ids were stored. If a step was skipped or cleared, that id is still 0.
		requestGradeUpCar(baseCarHaveId, materialCarHaveId);
	}
	
	private void OnCloseResult(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase(args, true);
		//結果閉じる
		webController.ChangeMyCarObject();
	}
	
	/*------------------         Privates        ------------------*/
	
	#region send packet
	
	private void requestGetGradeUpCarInfo()
	{
		// Nulling the field before sending makes the coroutine wait for this fetch's response, not
		// an earlier one.
		responseGradeUpCarInfo = null;
		JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Request packet = new JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Request();
		openSendPacket(packet, sendGetGradeUpCarInfoPacket);
	}
	
	private void sendGetGradeUpCarInfoPacket(JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Request request)
	{
		service.bsConnection.UserCarsGetGradeUpCarInfo(request, callbackGetGradeUpCarInfoPacket);
	}
	private void callbackGetGradeUpCarInfoPacket(JalvoDex.Protocol.UserCarsGetGradeUpCarInfo.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			// Setting this field ends the wait loop in waitGetGradeUpCarInfo.
			responseGradeUpCarInfo = response;
		}
		else
			handleRequestError(err, null);
	}
	
	private void requestGradeUpCar(int baseId, int materialId)
	{
		JalvoDex.Protocol.UserCarsGradeUpCar.Request packet = new JalvoDex.Protocol.UserCarsGradeUpCar.Request();
		packet.baseHaveId = baseId;
		packet.materialHaveId = materialId;
		packet.reference = instance.playerData;
		openSendPacket(packet, sendGradeUpCarPacket);
	}
	
	private void sendGradeUpCarPacket(JalvoDex.Protocol.UserCarsGradeUpCar.Request request)
	{
		service.bsConnection.UserCarsGradeUpCar(request, callbackGradeUpCarPacket);
	}
	private void callbackGradeUpCarPacket(JalvoDex.Protocol.UserCarsGradeUpCar.Response response, AsyncRequestError err)
	{
		if(err == AsyncRequestError.Success)
		{
			closeSendPacket();
			//clear selected have id
			clearSelectedHaveId();
			// The material car's have-id, returned as lostCarHaveId, is removed from
			// service.waitingCars.
			service.waitingCars.ForceRemove(response.lostCarHaveId);
			string jsonStr = ViewJson.Converter.ToCarGradeUpResult(instance.playerData, response);
			webController.NextPage(jsonStr);
		}
		else
			handleRequestError(err, null);
	}
	#endregion
	
	#region debug log
	private void showErrorGradeUpCarInfoResponseNull()
	{
		//base car か materila carを選択しました時点で responseGradeUpCarInfo がnullでした
	}
	#endregion
	
	#region coroutines
	private IEnumerator waitGetGradeUpCarInfo(System.Action action)
	{
		while(responseGradeUpCarInfo == null)
		{
			yield return null;
		}
		action();
	}
	#endregion
	
	
	private void clearSelectedHaveId()
	{
		baseCarHaveId = 0;
		materialCarHaveId = 0;
	}
	
	//車種、モデルソートargs取得
	CarSortSet GetCarSort(IDictionary<string, object> args)
	{
		// Defaults come from the saved prefs and the current maker id. They are passed with args
		// to ParseCarSortArguments.
		CarSortSet default_args = new CarSortSet();
		default_args.Sort = OutGamePlayerPrefs.gradeUpCarSort;
		default_args.Order = OutGamePlayerPrefs.gradeUpCarSortOrder;
		default_args.MakerId = selectMakerId;
		return ParseCarSortArguments(args, default_args);
	}
	//ソート条件を保存
	void SaveCarSort(CarSortSet sort)
	{
		// Prefs are written only when a value changed. The maker id is kept only in the field, not
		// in prefs.
		if(sort.Sort != OutGamePlayerPrefs.gradeUpCarSort)
		{
			OutGamePlayerPrefs.gradeUpCarSort = sort.Sort;
		}
		if(sort.Order != OutGamePlayerPrefs.gradeUpCarSortOrder)
		{
			OutGamePlayerPrefs.gradeUpCarSortOrder = sort.Order;
		}
		selectMakerId = sort.MakerId;
	}
	
	/*------------------         View        ------------------*/
	
	public override void AddEventHandler()
	{
		// Each of the five registrations needs its matching removal in RemoveEventHandler.
		UIManagerScript uiManager = UIManagerScript.Instance;
		uiManager.AddEventHandler(eventIDBaseCarList, this.OnBaseCarList);
		uiManager.AddEventHandler(eventIDSelectBaseCar, this.OnSelectBaseCar);
		uiManager.AddEventHandler(eventIDSelectMaterialCar, this.OnSelectMaterialCar);
		uiManager.AddEventHandler(eventIDGradeUp, this.OnGradeUp);
		uiManager.AddEventHandler(eventIDCloseReesult, this.OnCloseResult);

	}
	
	public override void RemoveEventHandler()
	{
		UIManagerScript uiManager = UIManagerScript.Instance;
		uiManager.RemoveEventHandler(eventIDBaseCarList, this.OnBaseCarList);
		uiManager.RemoveEventHandler(eventIDSelectBaseCar, this.OnSelectBaseCar);
		uiManager.RemoveEventHandler(eventIDSelectMaterialCar, this.OnSelectMaterialCar);
		uiManager.RemoveEventHandler(eventIDGradeUp, this.OnGradeUp);
		uiManager.RemoveEventHandler(eventIDCloseReesult, this.OnCloseResult);
	}
}
