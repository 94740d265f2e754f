/*
 * Handles two web-view events for the battle page. One passes enemy leave-time data to the
 * notification service. The other builds a sorted list of the player's cars, filtered to
 * favourites, and sends it to the next page. Sort settings start from device prefs and the current
 * maker selection and are overridden by any event arguments. They are then stored back for the
 * next request and applied to the player data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ViewJson.Schema;

public class HCBattlePageScript : htmlSortControllerBase
{
	private const string eventIDReceiveEventEnemyLeaveTime = "OnReceiveEventEnemyLeaveTime";
	private const string eventIDBattleCarList = "OnBattleCarSelectList";

	[SerializeField]
	private HCGarageScript garageScript;

	public override void AddEventHandler ()
	{
		UIManagerScript manager = UIManagerScript.Instance;

		manager.AddEventHandler (eventIDReceiveEventEnemyLeaveTime, OnReceiveEventEnemyLeaveTime);
		manager.AddEventHandler (eventIDBattleCarList, OnBattleCarList);
	}

	public override void RemoveEventHandler ()
	{
		UIManagerScript manager = UIManagerScript.Instance;

		manager.RemoveEventHandler (eventIDReceiveEventEnemyLeaveTime, OnReceiveEventEnemyLeaveTime);
		manager.RemoveEventHandler (eventIDBattleCarList, OnBattleCarList);
	}

	#region イベント通知受取
	private void OnReceiveEventEnemyLeaveTime(IDictionary<string, object> args)
	{
		OnUIEventHandlerBase (args, false);

		string leave_time, endtime;
		int offset_seconds;
		string message;
		// Missing keys fall back to the given defaults (null strings, zero offset); only a thrown
		// exception skips the notification call below.
		try {
			if(!TryParseString(args, "message", null, out message))
			{
				message = null;
			}
			
			if(!TryParseString(args, "leave_time", null, out leave_time))
			{
				message = null;
			}
			
			if(!TryParseString(args, "end_time", null, out endtime))
			{
				message = null;
			}
			
			if(!TryParseInt(args, "offset_seconds", 0, out offset_seconds))
			{
				message = null;
			}
		} catch (Exception) {
			// 不明なエラーなので何もしない
			return;
		}
		
		GARRIREXRacing.service.notificationService.SetEventEnemyLeaveTime (leave_time, endtime, offset_seconds, message);
	}

	private void OnBattleCarList (IDictionary<string, object> args)
	{
		OnUIEventHandlerBase (args, true);

		if (!ContainsCarSortArguments (args)) {
			// ソート情報を受け取っていない時は
			// 選択中の車種はデフォルトに戻す
			resetMakerId ();
		}

		// The parsed sort is saved before use, so the next event starts from these prefs and this
		// maker selection as defaults.
		CarSortSet sort = GetCarSort (args);

		SaveCarSort (sort);

		PlayerCars sorted = GetSortedUserCars (GARRIREXRacing.instance.playerData, sort);

		// お気に入り車種でフィルタ
		sorted = ViewJson.Converter.FilterUserFavoriteCars (sorted);

		// The garage gets the same favourite-filtered list that is sent to the next page.
		garageScript.updateCarsActivate (sorted);

		webController.NextPage (ViewJson.Converter.ToUserCars (sorted));
	}
    #endregion

	private CarSortSet GetCarSort (IDictionary<string, object> args)
	{
		CarSortSet def;
		
		// デバイスに保存したソート設定を使用
		def.Sort = OutGamePlayerPrefs.battleCarSort;
		def.Order = OutGamePlayerPrefs.battleCarSortOrder;
		def.MakerId = selectMakerId;
		
		return ParseCarSortArguments (args, def);
	}

	private void SaveCarSort (CarSortSet sort)
	{
		// Prefs are written only when a value differs from the stored one.
		if (sort.Sort != OutGamePlayerPrefs.battleCarSort) {
			OutGamePlayerPrefs.battleCarSort = sort.Sort;
		}
		
		if (sort.Order != OutGamePlayerPrefs.battleCarSortOrder) {
			OutGamePlayerPrefs.battleCarSortOrder = sort.Order;
		}

		selectMakerId = sort.MakerId;
	}

	#region イベント
	/// <summary>
	/// Runs each time the page becomes active, hiding the garage and switching to the battle menu
	/// BGM.
	/// </summary>
	private void OnEnable ()
	{
		webController.displayCarGarage (false);
        webController.PlayBGM(WebController.BGM.MenuBattle);
	}
	#endregion
}
