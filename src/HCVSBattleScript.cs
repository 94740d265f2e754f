/*
 * Handles the VS battle web events. Selecting fetches the battle list from the server and shows
 * it. Readying an opponent parses the user id, car id and rp, creates a fresh race result
 * parameter of type VSBattle on the game instance, and sends a ready request. That request is also
 * saved into the parameter. On success, a server status of 0 hands the next race parameter to the
 * base class to start the race, and any other status cancels through the base class.
 */
using System;
using System.Collections.Generic;

using RaceManager;
using ViewJson.Schema;


public class HCVSBattleScript : htmlBattleControllerBase
{
    private const string eventIDSelect = "OnVsBattleSelect";
    private const string eventIDRaceReady = "OnVsBattleReady";
    
    private void OnVsBattleSelect(IDictionary<string, object> args)
    {
        // Selecting reads no arguments, and the request is sent empty.
        OnUIEventHandlerBase(args, true);

        requestVsBattleSelect();
    }

    private void OnRaceReady(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args, true);

        string userid;
        int carid;
        int rp;

        try
        {
            var strCodes = new ParseStringErrCodes
            {
                KeyNotFound = WebViewErrorCode.VsBattleReadyUserIdNotFound,
                InvalidCast = WebViewErrorCode.VsBattleReadyUserIdInvalidCast,
            };

            // One code set serves both integers. It is overwritten before "rp" is parsed, so a bad
            // rp reports the Rp codes rather than the car id codes.
            var intCodes = new ParseIntErrorCodes
            {
                KeyNotFound = WebViewErrorCode.VsBattleReadyMstCarIdNotFound,
                InvalidCast = WebViewErrorCode.VsBattleReadyMstCarIdInvalidCast,
                Overflow    = WebViewErrorCode.VsBattleReadyMstCarIdOverflow,
            };

            // Arguments are parsed in order: user_id, mst_car_id, rp. The first failure throws.
            userid = ParseString(args, "user_id", strCodes);
            carid = ParseInt(args, "mst_car_id", intCodes);

            intCodes.KeyNotFound = WebViewErrorCode.VsBattleReadyRpNotFound;
            intCodes.InvalidCast = WebViewErrorCode.VsBattleReadyRpInvalidCast;
            intCodes.Overflow    = WebViewErrorCode.VsBattleReadyRpOverflow;
            rp = ParseInt(args, "rp", intCodes);
        }
        catch (Exception)
        {
            // A parse failure returns before the race result parameter is replaced, so any earlier
            // parameter stays in place.
            return;
        }

        // A new parameter replaces any previous one before the request goes out.
        // readyNextRaceBattle later reads its raceType, and cancelNextRaceBattle clears it.
        GARRIREXRacing.instance.raceResultParameter = new GARRIREXRacing.RaceResultParameter();
        GARRIREXRacing.instance.raceResultParameter.raceType = GARRIREXRacing.RaceType.VSBattle;

        requestVsBattleReady(userid, carid, rp, GARRIREXRacing.instance.raceResultParameter);
    }

    //--------------------------------------------------------------------------------------------

    private void requestVsBattleSelect()
    {
        // This request gets no player reference, unlike the ready request, which carries the
        // opponent's fields.
        var request = new JalvoDex.Protocol.VsBattleSelect.Request();
        openSendPacket(request, sendVsBattleSelectPacket);
    }

    private void sendVsBattleSelectPacket(JalvoDex.Protocol.VsBattleSelect.Request request)
    {
        GARRIREXRacing.service.bsConnection.VsBattleSelect(request, callbackVsBattleSelectPacket);
    }

    private void callbackVsBattleSelectPacket(JalvoDex.Protocol.VsBattleSelect.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Success)
        {
            closeSendPacket();

            string json = ViewJson.Converter.ToVsBattleSelect(response);

            webController.NextPage(json);
        }
        else
        {
            handleRequestError(err);
        }
    }

    //--------------------------------------------------------------------------------------------

    private void requestVsBattleReady(string userid, int carid, int rp, GARRIREXRacing.RaceResultParameter resultParam)
    {
        var request = new JalvoDex.Protocol.VsBattleReady.Request();
        request.user_id = userid;
        request.targetMstCarId = carid;
        request.targetRp = rp;
        // The sent request is kept on the race result parameter. cancelNextRaceBattle sets it back
        // to null when the server refuses.
        resultParam.savedRequest = request;
        openSendPacket(request, sendVsBattleReadyPacket);
    }

    private void sendVsBattleReadyPacket(JalvoDex.Protocol.VsBattleReady.Request request)
    {
        GARRIREXRacing.service.bsConnection.VsBattleReady(request, callbackVsBattleReadyPacket);
    }

    private void callbackVsBattleReadyPacket(JalvoDex.Protocol.VsBattleReady.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Success)
        {
            closeSendPacket();

            // Status 0 means the race can start. Any other value, for example 3, reaches the error
            // page as the text "3".
            if (response.status == 0)
            {
                readyNextRaceBattle(response.nextRaceParameter);
            }
            else
            {
                cancelNextRaceBattle(response.status);
            }
        }
        else
        {
            handleRequestError(err);
        }
    }

    //--------------------------------------------------------------------------------------------
    public override void AddEventHandler()
	{
		UIManagerScript uiManager = UIManagerScript.Instance;
        uiManager.AddEventHandler(eventIDSelect, OnVsBattleSelect);
        uiManager.AddEventHandler(eventIDRaceReady, OnRaceReady);
	}
	
	public override void RemoveEventHandler()
	{
		UIManagerScript uiManager = UIManagerScript.Instance;
		uiManager.RemoveEventHandler(eventIDSelect, OnVsBattleSelect);
        uiManager.RemoveEventHandler(eventIDRaceReady, OnRaceReady);
	}
}
