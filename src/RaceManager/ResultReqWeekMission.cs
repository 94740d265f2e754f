using JalvoDex.Protocol;

namespace RaceManager
{
	/// <summary>
	/// Week mission: races/week_mission_result; a restart sends the ready request again as a revenge.
	/// </summary>
	public class ResultReqWeekMission : ResultReqBase
	{
		/// <summary>
		/// Converts the race result into a WeekMissionResult request and gives it, with sendResult,
		/// to openSendPacket after requestResultCommon. For a restart, the WeekMissionReady request
		/// gets its revengeNum raised and is resent through sendRestart. Both replies are handled
		/// by the base class's common callbacks.
		/// </summary>
		public override void RequestResult(GARRIREXRacing.RaceResultParameter raceResult)
		{
			WeekMissionResult.Request req = new WeekMissionResult.Request();
			req.race_id = GARRIREXRacing.instance.nextRaceParameter.raceId;
			req.is_win = raceResult.isWin;
			req.use_nitro = raceResult.useNitro;
			req.rocket_start_succeed = raceResult.isRocketStart;
			req.ultimate = raceResult.numUltimate;
			req.excellent = raceResult.numExcellent;
			req.good = raceResult.numGood;
			req.max_ultimate_combo = raceResult.maxUltimateCombo;
			// The cast truncates toward zero, so 88.8 is sent as 88.
			req.max_speed = (int)raceResult.maxSpeed;
			req.max_speed_time_100 = raceResult.timeTo100;
			req.time = raceResult.goalTime;
			req.ghost_data = raceResult.ghostData;
			requestResultCommon();
			openSendPacket(req, sendResult);
		}

		void sendResult(WeekMissionResult.Request req)
		{
			// The reply is converted only when err is Success; otherwise callbackResultCommon
			// receives null and the error.
			GARRIREXRacing.service.bsConnection.WeekMissionResult(req, (response, err) =>
				callbackResultCommon((err == AsyncRequestError.Success) ? ViewJson.Converter.ToWeekMissionResult(response) : null, err));
		}

		public override void RequestRestart(System.Object request)
		{
			// Anything other than a WeekMissionReady.Request makes this cast throw.
			WeekMissionReady.Request req = (WeekMissionReady.Request)request;
			++req.revengeNum;
			openSendPacket(req, sendRestart);
		}

		void sendRestart(WeekMissionReady.Request req)
		{
			GARRIREXRacing.service.bsConnection.WeekMissionReady(req, (response, err) =>
				callbackRestartCommon(response.status, response.nextRaceParameter, err));
		}
	}
}
