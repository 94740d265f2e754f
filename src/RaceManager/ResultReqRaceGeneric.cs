/*
 * Sends the result of a race started through RaceReady as a RaceResult request. It goes to the API
 * name that the ready request stored, so one class serves several race types. For a restart, the
 * RaceReady request is sent again as it is, and the replies reach the base class's common
 * callbacks.
 */
using JalvoDex.Protocol;

namespace RaceManager
{
	/// <summary>
	/// Any other race started by RaceReady: the result goes to the API name its ready request saved.
	/// </summary>
	public class ResultReqRaceGeneric : ResultReqBase
	{
		public override void RequestResult(GARRIREXRacing.RaceResultParameter raceResult)
		{
			RaceResult.Request req = new RaceResult.Request();
			req.race_id = GARRIREXRacing.instance.nextRaceParameter.raceId;
			req.is_win = raceResult.isWin;
			req.use_nitro = raceResult.useNitro;
			req.rocket_start_succeed = raceResult.isRocketStart;
			req.ultimate = raceResult.numUltimate;
			req.excellent = raceResult.numExcellent;
			req.good = raceResult.numGood;
			req.max_ultimate_combo = raceResult.maxUltimateCombo;
			// The cast truncates toward zero, so 99.9 is sent as 99.
			req.max_speed = (int)raceResult.maxSpeed;
			req.max_speed_time_100 = raceResult.timeTo100;
			req.time = raceResult.goalTime;
			req.ghost_data = raceResult.ghostData;
			// savedRequest must be a RaceReady.Request, or the cast throws. Its savedApiNameResult
			// decides which server API receives this result.
			req.apiName = ((RaceReady.Request)raceResult.savedRequest).savedApiNameResult;
			requestResultCommon();
			openSendPacket(req, sendResult);
		}

		void sendResult(RaceResult.Request req)
		{
			GARRIREXRacing.service.bsConnection.RaceResult(req, (response, err) =>
				callbackResultCommon((err == AsyncRequestError.Success) ? ViewJson.Converter.ToRaceResult(response) : null, err));
		}

		public override void RequestRestart(System.Object request)
		{
			// Unlike the other race types, there is no revenge counter here, so the ready request
			// goes out unchanged.
			RaceReady.Request req = (RaceReady.Request)request;
			openSendPacket(req, sendRestart);
		}

		void sendRestart(RaceReady.Request req)
		{
			GARRIREXRacing.service.bsConnection.RaceReady(req, (response, err) =>
				callbackRestartCommon(response.status, response.nextRaceParameter, err));
		}
	}
}
