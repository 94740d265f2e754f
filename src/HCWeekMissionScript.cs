/*
 * Handles the week mission ready event from the web page. It parses week index, day of week,
 * difficulty and mission id, creates a fresh race result parameter of type WeekMission on the game
 * instance, and sends a ready request that is also saved into that parameter. The callback starts
 * the race through readyNextRaceBattle when the status is 0, and otherwise cancels with the status
 * through cancelNextRaceBattle.
 */
using System;
using System.Collections.Generic;

using PlayerData;
using RaceManager;


public class HCWeekMissionScript : htmlBattleControllerBase
{
    private const string eventIDRaceReady = "OnWeekMissionReady";

    
    private void OnRaceReady(IDictionary<string, object> args)
    {
        OnUIEventHandlerBase(args, true);

        int weekIndex;
        int dayOfWeek;
        int difficulty;
        int missionId;

        try
        {
            // One code set is reused for all four integers. Its three codes are rewritten before
            // each key, so a failure reports the codes of the key being parsed.
            var codes = new ParseIntErrorCodes
            {
                KeyNotFound = WebViewErrorCode.WeekMissionReadyWeekIndexNotFound,
                InvalidCast = WebViewErrorCode.WeekMissionReadyWeekIndexInvalidCast,
                Overflow    = WebViewErrorCode.WeekMissionReadyWeekIndexOverflow,
            };

            // Keys are read in the order week_index, day_of_week, difficulty, mission_id. The
            // first missing, mistyped or overflowing value throws, and the later ones are not
            // read.
            weekIndex = ParseInt(args, "week_index", codes);

            codes.KeyNotFound = WebViewErrorCode.WeekMissionReadyDayOfWeekNotFound;
            codes.InvalidCast = WebViewErrorCode.WeekMissionReadyDayOfWeekInvalidCast;
            codes.Overflow    = WebViewErrorCode.WeekMissionReadyDayOfWeekOverflow;
            dayOfWeek = ParseInt(args, "day_of_week", codes);
            
            codes.KeyNotFound = WebViewErrorCode.WeekMissionReadyDifficultyNotFound;
            codes.InvalidCast = WebViewErrorCode.WeekMissionReadyDifficultyInvalidCast;
            codes.Overflow    = WebViewErrorCode.WeekMissionReadyDifficultyOverflow;
            difficulty = ParseInt(args, "difficulty", codes);

            codes.KeyNotFound = WebViewErrorCode.WeekMissionReadyMissionIdNotFound;
            codes.InvalidCast = WebViewErrorCode.WeekMissionReadyMissionIdInvalidCast;
            codes.Overflow    = WebViewErrorCode.WeekMissionReadyMissionIdOverflow;
            missionId = ParseInt(args, "mission_id", codes);
        }
        catch (Exception)
        {
            // On a parse failure, no request is sent and the existing race result parameter is
            // left untouched.
            return;
        }

        // The parameter is created before the request because readyNextRaceBattle reads its
        // raceType and cancelNextRaceBattle clears it.
        GARRIREXRacing.instance.raceResultParameter = new GARRIREXRacing.RaceResultParameter();
        GARRIREXRacing.instance.raceResultParameter.raceType = GARRIREXRacing.RaceType.WeekMission;

        requestWeekMissionReady(weekIndex, dayOfWeek, difficulty, missionId, GARRIREXRacing.instance.raceResultParameter);
    }

    //--------------------------------------------------------------------------------------------

    private void requestWeekMissionReady(int weekIndex, int dayOfWeek, int difficulty, int missionId, GARRIREXRacing.RaceResultParameter resultParam)
    {
        var request = new JalvoDex.Protocol.WeekMissionReady.Request();
        request.weekIndex = weekIndex;
        request.dayOfWeek = dayOfWeek;
        request.difficulty = difficulty;
        request.missionId = missionId;
        // The request is kept on the race result parameter, and is dropped again when the server
        // returns a nonzero status.
        resultParam.savedRequest = request;
        openSendPacket(request, sendWeekMissionReadyPacket);
    }

    private void sendWeekMissionReadyPacket(JalvoDex.Protocol.WeekMissionReady.Request request)
    {
        GARRIREXRacing.service.bsConnection.WeekMissionReady(request, callbackWeekMissionReadyPacket);
    }

    private void callbackWeekMissionReadyPacket(JalvoDex.Protocol.WeekMissionReady.Response response, AsyncRequestError err)
    {
        if (err == AsyncRequestError.Success)
        {
            closeSendPacket();

            // Status 0 starts the race. Other values go to the error page as their text.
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
        uiManager.AddEventHandler(eventIDRaceReady, OnRaceReady);
    }

    public override void RemoveEventHandler()
    {
        UIManagerScript uiManager = UIManagerScript.Instance;
        uiManager.RemoveEventHandler(eventIDRaceReady, OnRaceReady);
    }
}
