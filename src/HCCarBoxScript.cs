/*
 * Handles the web-view UI events for a car box screen: listing its cars, opening a swap screen,
 * listing swap candidates and swapping cars between car box and garage. AddEventHandler binds each
 * event ID to a handler, and every handler first calls OnUIEventHandlerBase. Car box data fetched
 * from the server is held in carBoxInfo. The car list waits for it by coroutine, and the other
 * handlers do nothing while it is null. Sort choices come from OutGamePlayerPrefs, can be
 * overridden by event arguments, and are written back, while the maker filter lives in
 * selectMakerId.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using ViewJson;

public class HCCarBoxScript : htmlSortControllerBase 
{
    #region eventID

    /// <summary>
    /// Event IDs the UI manager dispatches on; AddEventHandler and RemoveEventHandler use the same
    /// constant for each handler.
    /// </summary>
    const string eventIDCarList = "OnCarBoxCarList";
    const string eventIDSwapTop = "OnShowCarBoxSwapTop";
    const string eventIDSwap = "OnCarBoxSwap";
    const string eventIDSwapCarBox = "OnShowSwapCarBoxList";
    const string eventIDSwapGarage = "OnShowSwapGarageList";

    #endregion eventID
    
    #region private method

    /// <summary>
    /// Null means not loaded yet. It is cleared when a new fetch starts and in OnDisable. It is set
    /// only by a successful fetch response.
    /// </summary>
    CarBox carBoxInfo;
    
    void OnCarList(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args);
        bool request;
        // A fetch starts only when "request" parses and is true, with false as the default.
        // Otherwise the already held carBoxInfo is used.
        if (TryParseBool(args, "request", false, out request) && request)
        {
            requestGetCarBoxCarInfo();
        }
        // With no sort arguments in the event, the maker filter is reset, so plainly reopening the
        // list drops an earlier maker choice.
        if (!ContainsCarSortArguments(args))
        {
            resetMakerId();
        }

        // The sort is worked out now from the current args, but prefs are saved only after the
        // data arrives.
        var sort = GetCarListSort(args);

        //カーボックス情報を受信するまでコルーチンで待つ
        StartCoroutine(waitGetCarBoxCarInfo(() =>
        {
            SaveCarListSort(sort);
            // If carBoxInfo is already set, Unity runs the coroutine body up to its first yield at
            // once, so this page change happens in the same call.
            webController.NextPage(Converter.ToCarBoxCarBoxCars(carBoxInfo, sort.Sort, sort.Order, sort.MakerId));
        }));
    }

    void OnSwapTop(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args);
        // With no car box data loaded, nothing happens and the page is not changed.
        if (carBoxInfo != null) {
            webController.NextPage(Converter.ToCarBoxSwap(carBoxInfo));
        }
        else {
        }
   }
    
    void OnSwap(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args);
        if (carBoxInfo != null) {
            int[] carbox_cars;
            int[] garage_cars;
            //キー存在無し
            try 
            {
                // One error-code object is reused: its codes are switched before the second parse,
                // so a failure reports whether the car box array or the garage array was bad.
                var list = new ParseArrayErrorCodes();
                list.KeyNotFound = WebViewErrorCode.CarBoxSwapCarBoxCarsNotFound;
                list.InvalidCast = WebViewErrorCode.CarBoxSwapCarBoxCarsInvalidCast;
                carbox_cars = ParseArray<int>(args, "car_box_cars", list);
                list.KeyNotFound = WebViewErrorCode.CarBoxSwapGarageCarsNotFound;
                list.InvalidCast = WebViewErrorCode.CarBoxSwapGarageCarsInvalidCast;
                garage_cars = ParseArray<int>(args, "garage_cars", list);
            } 
            catch (System.Exception) 
            {
                // Any parse exception ends the handler here, and no swap request is sent.
                return;
            }
            requestSwapCarBox(carbox_cars, garage_cars);
        }
        else {
        }
    }

    void OnSwapCarBoxList(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args);
        if (carBoxInfo != null) {
            if (!ContainsCarSortArguments(args))
            {
                resetMakerId();
            }

            var sort = GetSwapCarBoxListSort(args);
            SaveSwapCarBoxListSort(sort);
            // This uses the same car box converter as OnCarList, but with the swap list's own
            // saved sort.
            webController.NextPage(Converter.ToCarBoxCarBoxCars(carBoxInfo, sort.Sort, sort.Order, sort.MakerId));
        }
        else {
        }
    }

    void OnSwapGarageList(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args);
        if (carBoxInfo != null) {
            if (!ContainsCarSortArguments(args))
            {
                resetMakerId();
            }

            var sort = GetSwapGarageListSort(args);
            SaveSwapGarageListSort(sort);
            webController.NextPage(Converter.ToCarBoxGarageCars(carBoxInfo, sort.Sort, sort.Order, sort.MakerId));
        }
        else {
        }
    }
    //カーボックス情報をサーバーから受信開始
    void requestGetCarBoxCarInfo()
    {
        //先に初期化
        carBoxInfo = null;

        // The request carries no fields. openSendPacket later calls sendGetCarBoxCarInfo with it.
        var request = new JalvoDex.Protocol.UserCarsGetCarBoxCars.Request();
        //送信要求
        openSendPacket(request, sendGetCarBoxCarInfo);
    }

    void sendGetCarBoxCarInfo(JalvoDex.Protocol.UserCarsGetCarBoxCars.Request request)
    {
        GARRIREXRacing.service.bsConnection.UserCarsGetCarBoxCars(request, callbackGetCarBoxCarInfo);
    }
    //カーボックス情報をサーバーから受信
    void callbackGetCarBoxCarInfo(JalvoDex.Protocol.UserCarsGetCarBoxCars.Response response, AsyncRequestError err)
    {
        // On failure carBoxInfo stays null, so a waiting coroutine keeps polling.
        if (err == AsyncRequestError.Success)
        {
            //送信完了
            closeSendPacket();
            carBoxInfo = Converter.GetCarBox(response);
        }
        else
        {
            //エラー対応
            handleRequestError(err);
        }
    }

    private IEnumerator waitGetCarBoxCarInfo(System.Action action)
    {
        // Polls once per frame. Nothing here ends the wait if carBoxInfo never gets set.
        while (carBoxInfo == null)
        {
            yield return null;
        }

        action();
    }

    /// <summary>
    /// カーボックスの車交換
    /// </summary>
    /// <param name="carbox_cars">カーボックスにある車</param>
    /// <param name="garage_cars">ガレージにある車</param>
    void requestSwapCarBox(int[] carbox_cars, int[] garage_cars)
    {
        var request = new JalvoDex.Protocol.UserCarsSwapCars.Request();
        request.carBoxCarIds = carbox_cars;
        request.garageCarIds = garage_cars;
        // Sends both ID arrays exactly as they were parsed from the event.
        openSendPacket(request, sendSwapCarBox);
    }

    //サーバーに車交換情報送信
    void sendSwapCarBox(JalvoDex.Protocol.UserCarsSwapCars.Request request)
    {
        GARRIREXRacing.service.bsConnection.UserCarsSwapCars(request, callbackSwapCarBox);
    }

    //車交換情報をサーバーから受信
    void callbackSwapCarBox(JalvoDex.Protocol.UserCarsSwapCars.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Success) {
            //送信完了
            closeSendPacket();

            // Local car box data is updated from the swap response instead of being fetched again.
            carBoxInfo.SwapCars(response);

            // Each ID the response lists under garageCarIds is force-removed from the shared
            // waitingCars collection.
            foreach (var id in response.garageCarIds)
            {
                GARRIREXRacing.service.waitingCars.ForceRemove(id);
            }
            // After a successful swap, the swap top page is shown again with the updated data.
            webController.NextPage(Converter.ToCarBoxSwap(carBoxInfo));
        }
        else {
            //エラー対応
            handleRequestError(err);
        }
    }

    htmlSortControllerBase.CarSortSet GetCarListSort(IDictionary<string, object> args)
    {
        // Defaults are the saved car-list sort and order plus the current maker filter.
        // ParseCarSortArguments may override them from args.
        var defaultSort = new CarSortSet();
        defaultSort.Sort = OutGamePlayerPrefs.carboxCarSort;
        defaultSort.Order = OutGamePlayerPrefs.carboxCarSortOrder;
        defaultSort.MakerId = selectMakerId;

        var sort = ParseCarSortArguments(args, defaultSort);

        return sort;
    }

    void SaveCarListSort(htmlSortControllerBase.CarSortSet sort)
    {
            // Prefs are written only when a value actually changed.
            if (sort.Sort != OutGamePlayerPrefs.carboxCarSort)
            {
                OutGamePlayerPrefs.carboxCarSort = sort.Sort;
            }
            if (sort.Order != OutGamePlayerPrefs.carboxCarSortOrder)
            {
                OutGamePlayerPrefs.carboxCarSortOrder = sort.Order;
            }

            // The maker filter is kept only in the selectMakerId member, not in prefs.
            selectMakerId = sort.MakerId;
    }

    htmlSortControllerBase.CarSortSet GetSwapCarBoxListSort(IDictionary<string, object> args)
    {
        // Same pattern as GetCarListSort, but with the swap car box list's own prefs keys.
        var defaultSort = new CarSortSet();
        defaultSort.Sort = OutGamePlayerPrefs.carboxSwapCarBoxSort;
        defaultSort.Order = OutGamePlayerPrefs.carboxSwapCarBoxSortOrder;
        defaultSort.MakerId = selectMakerId;

        var sort = ParseCarSortArguments(args, defaultSort);

        return sort;
    }

    void SaveSwapCarBoxListSort(htmlSortControllerBase.CarSortSet sort)
    {
        // Mirrors SaveCarListSort for the swap car box list keys.
        if (sort.Sort != OutGamePlayerPrefs.carboxSwapCarBoxSort)
            {
                OutGamePlayerPrefs.carboxSwapCarBoxSort = sort.Sort;
            }
            if (sort.Order != OutGamePlayerPrefs.carboxSwapCarBoxSortOrder)
            {
                OutGamePlayerPrefs.carboxSwapCarBoxSortOrder = sort.Order;
            }

            selectMakerId = sort.MakerId;
    }

    htmlSortControllerBase.CarSortSet GetSwapGarageListSort(IDictionary<string, object> args)
    {
        // Same pattern, with the swap garage list's prefs keys.
        var defaultSort = new CarSortSet();
        defaultSort.Sort = OutGamePlayerPrefs.carboxSwapGarageSort;
        defaultSort.Order = OutGamePlayerPrefs.carboxSwapGarageSortOrder;
        defaultSort.MakerId = selectMakerId;

        var sort = ParseCarSortArguments(args, defaultSort);

        return sort;
    }

    void SaveSwapGarageListSort(htmlSortControllerBase.CarSortSet sort)
    {
        // Mirrors SaveCarListSort for the swap garage list keys.
        if (sort.Sort != OutGamePlayerPrefs.carboxSwapGarageSort)
            {
                OutGamePlayerPrefs.carboxSwapGarageSort = sort.Sort;
            }
            if (sort.Order != OutGamePlayerPrefs.carboxSwapGarageSortOrder)
            {
                OutGamePlayerPrefs.carboxSwapGarageSortOrder = sort.Order;
            }

            selectMakerId = sort.MakerId;
    }


    //カーボックスの情報がnullだった時のメッセージ通知
    [Conditional("DEBUG")]
    void showErrorCarBoxInfoNull()
    {
    }

    void OnDisable()
    {
        // Dropping the data here means the next car list event must fetch again (request true) or
        // it waits. The other handlers do nothing until then.
        carBoxInfo = null;
    }
    #endregion private method

    public override void AddEventHandler()
    {
        // Each of the five event IDs is bound to one handler through the UI manager singleton.
        var ui = UIManagerScript.Instance;
        ui.AddEventHandler(eventIDCarList,new System.Action<IDictionary<string, object>>(OnCarList));
        ui.AddEventHandler(eventIDSwapTop, new System.Action<IDictionary<string, object>>(OnSwapTop));
        ui.AddEventHandler(eventIDSwap, new System.Action<IDictionary<string, object>>(OnSwap));
        ui.AddEventHandler(eventIDSwapCarBox, new System.Action<IDictionary<string, object>>(OnSwapCarBoxList));
        ui.AddEventHandler(eventIDSwapGarage, new System.Action<IDictionary<string, object>>(OnSwapGarageList));
    }

    public override void RemoveEventHandler()
    {
        // Unbinds with the same ID-to-method pairs that AddEventHandler registered.
        var ui = UIManagerScript.Instance;
        ui.RemoveEventHandler(eventIDCarList, new System.Action<IDictionary<string, object>>(OnCarList));
        ui.RemoveEventHandler(eventIDSwapTop, new System.Action<IDictionary<string, object>>(OnSwapTop));
        ui.RemoveEventHandler(eventIDSwap, new System.Action<IDictionary<string, object>>(OnSwap));
        ui.RemoveEventHandler(eventIDSwapCarBox, new System.Action<IDictionary<string, object>>(OnSwapCarBoxList));
        ui.RemoveEventHandler(eventIDSwapGarage, new System.Action<IDictionary<string, object>>(OnSwapGarageList));
    }

}
