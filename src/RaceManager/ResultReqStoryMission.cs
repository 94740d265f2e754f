using JalvoDex.Protocol;

namespace RaceManager
{
	/// <summary>
	/// Story mission and tutorial race: races/story_mission_result; a restart sends the ready request again as a revenge.
	/// </summary>
	public class ResultReqStoryMission : ResultReqBase
	{
		/// <summary>
		/// Fills a StoryMissionsResult request from the race result and hands it, with sendResult,
		/// to openSendPacket after requestResultCommon. For a restart, the StoryMissionReady
		/// request has its revenge_num raised and is resent through sendRestart. Replies from both
		/// calls go to the base class's common callbacks.
		/// </summary>
		public override void RequestResult(GARRIREXRacing.RaceResultParameter raceResult)
		{
			StoryMissionsResult.Request req = new StoryMissionsResult.Request();
			req.race_id = GARRIREXRacing.instance.nextRaceParameter.raceId;
			req.is_win = raceResult.isWin;
			req.use_nitro = raceResult.useNitro;
			req.rocket_start_succeed = raceResult.isRocketStart;
			req.ultimate = raceResult.numUltimate;
			req.excellent = raceResult.numExcellent;
			req.good = raceResult.numGood;
			req.max_ultimate_combo = raceResult.maxUltimateCombo;
			// The cast truncates toward zero, so 150.7 is sent as 150.
			req.max_speed = (int)raceResult.maxSpeed;
			req.max_speed_time_100 = raceResult.timeTo100;
			req.time = raceResult.goalTime;
			req.ghost_data = raceResult.ghostData;
			requestResultCommon();
			openSendPacket(req, sendResult);
		}

		void sendResult(StoryMissionsResult.Request req)
		{
			// The reply is converted only on Success; otherwise callbackResultCommon is called
			// with null and the error.
			GARRIREXRacing.service.bsConnection.StoryMissionsResult(req, (response, err) =>
				callbackResultCommon((err == AsyncRequestError.Success) ? ViewJson.Converter.ToStoryMissionResult(response) : null, err));
		}

		public override void RequestRestart(System.Object request)
		{
			// Any request that is not a StoryMissionReady.Request makes this cast throw. This type
			// names its counter revenge_num.
			StoryMissionReady.Request req = (StoryMissionReady.Request)request;
			++req.revenge_num;
			openSendPacket(req, sendRestart);
		}

		void sendRestart(StoryMissionReady.Request req)
		{
			GARRIREXRacing.service.bsConnection.StoryMissionsReady(req, (response, err) =>
				callbackRestartCommon(response.status, response.nextRaceParameter, err));
		}
	}
}
