using JalvoDex.Protocol;

namespace RaceManager
{
	/// <summary>
	/// VS battle: races/pvp_battle_result; a restart sends the ready request again as a revenge.
	/// </summary>
	public class ResultReqVSBattle : ResultReqBase
	{
		/// <summary>
		/// Maps the race result onto a VsBattleResult request and hands it, with sendResult, to
		/// openSendPacket after requestResultCommon. A restart raises revengeNum on the earlier
		/// VsBattleReady request and resends it through sendRestart. The replies go through the
		/// base class's common callbacks.
		/// </summary>
		public override void RequestResult(GARRIREXRacing.RaceResultParameter raceResult)
		{
			VsBattleResult.Request req = new VsBattleResult.Request();
			req.race_id = GARRIREXRacing.instance.nextRaceParameter.raceId;
			req.is_win = raceResult.isWin;
			req.use_nitro = raceResult.useNitro;
			req.rocket_start_succeed = raceResult.isRocketStart;
			req.ultimate = raceResult.numUltimate;
			req.excellent = raceResult.numExcellent;
			req.good = raceResult.numGood;
			req.max_ultimate_combo = raceResult.maxUltimateCombo;
			req.max_speed = (int)raceResult.maxSpeed;
			// The cast truncates toward zero, so 201.4 is sent as 201.
			req.max_speed_time_100 = raceResult.timeTo100;
			req.time = raceResult.goalTime;
			req.ghost_data = raceResult.ghostData;
			requestResultCommon();
			openSendPacket(req, sendResult);
		}

		void sendResult(VsBattleResult.Request req)
		{
			// Only a Success reply is converted; any error passes null to callbackResultCommon
			// along with the code.
			GARRIREXRacing.service.bsConnection.VsBattleResult(req, (response, err) =>
				callbackResultCommon((err == AsyncRequestError.Success) ? ViewJson.Converter.ToVsBattleResult(response) : null, err));
		}

		public override void RequestRestart(System.Object request)
		{
			// The object must be a VsBattleReady.Request, or the cast throws InvalidCastException.
			VsBattleReady.Request req = (VsBattleReady.Request)request;
			++req.revengeNum;
			openSendPacket(req, sendRestart);
		}

		void sendRestart(VsBattleReady.Request req)
		{
			GARRIREXRacing.service.bsConnection.VsBattleReady(req, (response, err) =>
				callbackRestartCommon(response.status, response.nextRaceParameter, err));
		}
	}
}
