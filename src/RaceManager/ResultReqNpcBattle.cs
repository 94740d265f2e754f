/*
 * Copies the race result into an NpcBattleResult request and passes it, with sendResult, to
 * openSendPacket once requestResultCommon has run. For a restart, the NpcBattleReady request saved
 * for this race has its revengeNum raised and goes the same way through sendRestart. Both replies
 * end in the base class's common callbacks.
 */
using JalvoDex.Protocol;

namespace RaceManager
{
	/// <summary>
	/// NPC battle: races/npc_battle_result; a restart sends the ready request again as a revenge.
	/// </summary>
	public class ResultReqNpcBattle : ResultReqBase
	{
		public override void RequestResult(GARRIREXRacing.RaceResultParameter raceResult)
		{
			NpcBattleResult.Request req = new NpcBattleResult.Request();
			req.race_id = GARRIREXRacing.instance.nextRaceParameter.raceId;
			req.is_win = raceResult.isWin;
			req.use_nitro = raceResult.useNitro;
			req.rocket_start_succeed = raceResult.isRocketStart;
			req.ultimate = raceResult.numUltimate;
			req.excellent = raceResult.numExcellent;
			req.good = raceResult.numGood;
			req.max_ultimate_combo = raceResult.maxUltimateCombo;
			// The max speed is truncated toward zero, so 120.6 becomes 120.
			req.max_speed = (int)raceResult.maxSpeed;
			req.max_speed_time_100 = raceResult.timeTo100;
			req.time = raceResult.goalTime;
			req.ghost_data = raceResult.ghostData;
			requestResultCommon();
			openSendPacket(req, sendResult);
		}

		void sendResult(NpcBattleResult.Request req)
		{
			// Only a Success reply is converted; on failure callbackResultCommon receives null and
			// the error code.
			GARRIREXRacing.service.bsConnection.NpcBattleResult(req, (response, err) =>
				callbackResultCommon((err == AsyncRequestError.Success) ? ViewJson.Converter.ToNpcBattleResult(response) : null, err));
		}

		public override void RequestRestart(System.Object request)
		{
			// Passing any other request type throws InvalidCastException here.
			NpcBattleReady.Request req = (NpcBattleReady.Request)request;
			++req.revengeNum;
			openSendPacket(req, sendRestart);
		}

		void sendRestart(NpcBattleReady.Request req)
		{
			GARRIREXRacing.service.bsConnection.NpcBattleReady(req, (response, err) =>
				callbackRestartCommon(response.status, response.nextRaceParameter, err));
		}
	}
}
