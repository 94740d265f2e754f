/*
 * Drives battles end to end on top of PlayerSession. Each test registers a player and fires the
 * page events that start a battle. It waits until the Race scene's ready phase is enabled, then
 * taps Skip and steps the engine until the phase, driver or result it checks. Everything is read
 * through RaceDatabase.instance and the RaceController object, because the engine world is static
 * and is rebuilt on each Start. VsBattle must follow StartRegistered, and UntilReady must come
 * before any UI or car lookup. Server effects are checked by comparing Snapshot values taken
 * before and after.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using GameServerStandIn;
using RaceManager;
using UnityEngine;
using Xunit;

// Battles from their page events into the Race scene, and races to their goal and result, as the
// Player runs them: its scenes, the stand-in server on loopback, the HUD's buttons pressed in code.
[Collection("EngineHost")]
public class RaceTests : PlayerSession
{
	/// <summary>
	/// Last with a predicate throws when no matching line exists, so this is read only after
	/// StartRegistered has already recorded its Next calls.
	/// </summary>
	static string LastJs => WebViewObject.History.Last(l => l.StartsWith("web> js "));

	void VsBattle(string userId = "rival01")
	{
		Page("OnVsBattleSelect", "{\"scene\":\"Battle\"}");
		// The "({" prefix skips the bare "Next();" lines left by registration, so this really
		// waits for the select event's answer before the ready event is sent.
		Assert.True(RunUntil(() => LastJs.StartsWith("web> js PageTransition.Next({")));
		Page("OnVsBattleReady", "{\"scene\":\"Battle\",\"user_id\":\"" + userId + "\",\"mst_car_id\":2001,\"rp\":100}");
	}

	/// <summary>
	/// Each phase is a component on the RaceController object, and the tests treat the enabled one
	/// as the phase the race is in.
	/// </summary>
	static T Phase<T>() where T : RaceControllerComponent => GameObject.Find("RaceController").GetComponent<T>();

	static RaceUIScript UI => RaceDatabase.instance.RaceUI;

	// The Race scene loaded and its init phase through: the ready phase waits for Skip.
	static void UntilReady() => Assert.True(RunUntil(() => Application.loadedLevelName == "Race" && Phase<RaceControllerReadyScript>().enabled));

	// The enemy's driver, once the race has started.
	static ICarMoveAI EnemyDriver => RaceDatabase.instance.enemyCar.GetComponent<CarMoveRaceScript>().currentMoveScript.carMoveAi;

	[Fact]
	public void VsBattleFromItsPageEventsRunsAfterSkipAndTheCountdown()
	{
		StartRegistered();
		int gasoline = (int)server.Snapshot()["base"]["gasoline"];

		VsBattle();
		UntilReady();

		// Entering the battle costs one gasoline, checked relative to the value read before the
		// page events.
		Assert.Equal(gasoline - 1, (int)server.Snapshot()["base"]["gasoline"]);
		Assert.Equal("Kei", UI.enemyProfile.userName);
		// For 120 frames without Skip, the ready phase keeps waiting, so the race has not started.
		EngineHost.Run(120);
		Assert.False(RaceDatabase.instance.raceStarted);

		UI.Tap(RaceUIScript.Button.Skip);
		Assert.True(RunUntil(() => Phase<RaceControllerRunningScript>().enabled, 400));
		Assert.True(RaceDatabase.instance.raceStarted);
		Assert.Equal(RaceUIScript.Start.StartGo, UI.startPanel);
		Assert.False(Phase<RaceControllerReadyScript>().enabled);
		// The enemy's driver is read one frame after the running phase begins, once its move
		// script holds an AI.
		EngineHost.Step();
		Assert.IsType<CarMoveAI>(EnemyDriver);
	}

	[Fact]
	public void WeekMissionReadyReachesTheRaceScene()
	{
		StartRegistered();

		Page("OnWeekMissionReady", "{\"scene\":\"Battle\",\"week_index\":0,\"day_of_week\":1,\"difficulty\":1,\"mission_id\":1}");
		UntilReady();

		Assert.Equal(GARRIREXRacing.RaceType.WeekMission, GARRIREXRacing.instance.raceResultParameter.raceType);
		Assert.Equal("Mika", UI.enemyProfile.userName);
		Assert.Equal(8, (int)server.Snapshot()["base"]["gasoline"]);
	}

	[Fact]
	public void WeekMissionReadyWithoutMissionIdShowsItsOwnCode()
	{
		StartRegistered();

		Page("OnWeekMissionReady", "{\"scene\":\"Battle\",\"week_index\":0,\"day_of_week\":1,\"difficulty\":1}");

		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		// The code is offsetWebViewError plus the enum value, padded by "00000" to at least five
		// digits, so a sum of 123 would appear as "00123".
		Assert.Contains((WebController.offsetWebViewError + (int)WebViewErrorCode.WeekMissionReadyMissionIdNotFound).ToString("00000"), device.Dialogs[0].Title);
		Assert.Null(GARRIREXRacing.instance.raceResultParameter);
	}

	[Fact]
	public void ReadyStatusOtherThanZeroAnswersTheErrorPage()
	{
		StartRegistered();

		VsBattle("nobody");

		// The player "nobody" makes the ready call come back with a nonzero status. The page is
		// then told Error(2), no race parameter is set and the scene stays OutGame.
		Assert.True(RunUntil(() => LastJs == "web> js PageTransition.Error(2);"));
		Assert.Null(GARRIREXRacing.instance.raceResultParameter);
		Assert.Equal("OutGame", Application.loadedLevelName);
	}

	/// <summary>
	/// Each tuple is (trigger, timing, distance). The ghost starts at 6000 rpm, records one nitro
	/// use at 0.3, and gets one JustPosData per corner, exported as Base64.
	/// </summary>
	static string Ghost(params (RaceCarInformation.JustPosData.TriggerType type, RaceCarInformation.DriftTiming timing, float dist)[] corners)
	{
		var info = new RaceCarInformation { startRpm = 6000f };
		info.nitroUseHistory.Add(0.3f);
		foreach (var c in corners)
			info.JustPosDataList.Add(new RaceCarInformation.JustPosData(0f, c.type) { driftTiming = c.timing, distance = c.dist });
		return new CarGhostData(info).ExportBase64();
	}

	[Fact]
	public void EnemyWithGhostDataIsDrivenByTheGhost()
	{
		var on = RaceCarInformation.JustPosData.TriggerType.DriftOn;
		var off = RaceCarInformation.JustPosData.TriggerType.DriftOff;
		server.OpponentGhostData = Ghost((on, RaceCarInformation.DriftTiming.Good, 3.5f), (off, RaceCarInformation.DriftTiming.Early, -8f),
			(on, RaceCarInformation.DriftTiming.Ultimate, -0.5f), (off, RaceCarInformation.DriftTiming.Late, 7f));
		StartRegistered();
		VsBattle();
		UntilReady();
		UI.Tap(RaceUIScript.Button.Skip);
		var enemy = RaceDatabase.instance.enemyCar.GetComponent<RaceCarInformation>();
		Assert.True(RunUntil(() => enemy.isGoal));

		Assert.IsType<CarMoveGhostAI>(EnemyDriver);

		Assert.True(enemy.rocketStartResult);
		Assert.Single(enemy.nitroUseHistory);
		// The replayed nitro use may land slightly after the recorded 0.3, hence the narrow range.
		Assert.InRange(enemy.nitroUseHistory[0], 0.3f, 0.31f);
		var expected = new[] { (RaceCarInformation.DriftTiming.Good, 3.5f), (RaceCarInformation.DriftTiming.Early, -8f),
			(RaceCarInformation.DriftTiming.Ultimate, -0.5f), (RaceCarInformation.DriftTiming.Late, 7f) };
		for (int i = 0; i < expected.Length; i++)
		{
			Assert.Equal(expected[i].Item1, enemy.JustPosDataList[i].driftTiming);
			// Each replayed corner keeps its timing, and its distance may exceed the recorded one
			// by at most 1.5. For example, the recorded -8 must replay within [-8, -6.5].
			Assert.InRange(enemy.JustPosDataList[i].distance, expected[i].Item2, expected[i].Item2 + 1.5f);
		}
	}

	[Fact]
	public void EnemyWithBrokenGhostDataFallsBackToAI()
	{
		// Data the scene init rejects: its private isGhostDataBroken flag is read back below.
		server.OpponentGhostData = "AQCwBAM=";
		StartRegistered();
		VsBattle();
		UntilReady();
		UI.Tap(RaceUIScript.Button.Skip);
		Assert.True(RunUntil(() => RaceDatabase.instance.raceStarted));
		EngineHost.Step();

		Assert.IsType<CarMoveAI>(EnemyDriver);
		Assert.True((bool)typeof(RaceControllerSceneInitScript).GetField("isGhostDataBroken", BindingFlags.NonPublic | BindingFlags.Instance)
			.GetValue(Phase<RaceControllerSceneInitScript>()));
	}

	[Fact]
	public void FailedStageLoadShowsTheDialogAndItsButtonReturnsToBoot()
	{
		StartRegistered();
		VsBattle();
		Assert.True(RunUntil(() => Application.loadedLevelName == "Race"));
		// The stage id is changed once the Race scene is loaded but before its stage has loaded.
		// The load then fails, leaving no race cameras, and the dialog's button leads back to
		// Boot.
		GARRIREXRacing.instance.nextRaceParameter.stageId = 99;

		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		Assert.Empty(RaceDatabase.instance.raceCameras);
		Assert.True(device.Answer("1"));

		Assert.True(RunUntil(() => Application.loadedLevelName == "Boot"));
		Assert.Null(GARRIREXRacing.instance.raceResultParameter);
	}

	[Fact]
	public void FailedStageDownloadShowsTheDialogAndRetryReloadsTheRace()
	{
		// The server withholds this bundle, so the download fails. Clearing the list before
		// answering Retry lets the second attempt reach the ready phase.
		server.MissingFiles.Add("Stage1.unity3d");
		StartRegistered();
		VsBattle();

		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		Assert.Equal("Retry", device.Dialogs[0].Ok);
		server.MissingFiles.Clear();
		Assert.True(device.Answer("1"));

		UntilReady();
		Assert.Equal("ReadyCamera", RaceDatabase.instance.mainCamera.name);
	}

	// Skip, then the race to the player's goal and the OutGame scene's first page.
	void RaceToResultPage()
	{
		UI.Tap(RaceUIScript.Button.Skip);
		Assert.True(RunUntil(() => WebViewObject.History.Contains("web> load " + GARRIREXRacingServerPath.webView + "result.html")));
		Assert.Equal("OutGame", Application.loadedLevelName);
	}

	[Fact]
	public void VsRaceEndsAtTheGoalAndSendsItsResult()
	{
		StartRegistered();
		int coin = (int)server.Snapshot()["base"]["coin"];
		VsBattle();
		UntilReady();
		var player = RaceDatabase.instance.playerCar.GetComponent<RaceCarInformation>();
		var enemy = RaceDatabase.instance.enemyCar.GetComponent<RaceCarInformation>();

		RaceToResultPage();

		var result = GARRIREXRacing.instance.raceResultParameter;
		Assert.Equal(player.goalTime, result.goalTime);
		// The player wins if the enemy has not reached the goal or finished no later, so a tie
		// counts as a win.
		Assert.Equal(!enemy.isGoal || player.goalTime <= enemy.goalTime, result.isWin);
		Assert.InRange(result.goalTime, 5f, 30f);
		Assert.InRange(result.maxSpeed, 100f, 400f);
		Assert.InRange(result.timeTo100, 0.5f, result.goalTime);
		Assert.True(RunUntil(() => LastJs.StartsWith("web> js PageTransition.Next({\"is_win\":" + (result.isWin ? "true" : "false"))));
		var state = server.Snapshot();
		// A win adds 300 coins and a loss 100. Starting from 10000, a win leaves 10300.
		Assert.Equal(coin + (result.isWin ? 300 : 100), (int)state["base"]["coin"]);
		// The server stores the car's max speed truncated, so 251.7 is compared as 251.
		Assert.Equal((int)result.maxSpeed, (int)state["cars"][0]["possession"]["max_speed"]);
	}

	[Fact]
	public void FailedResultCallShowsItsDialogOnTheResultPage()
	{
		StartRegistered();
		VsBattle();
		UntilReady();
		// Pausing the server only after the race is ready lets the race run but makes the result
		// call fail as service unavailable.
		server.Paused = true;

		RaceToResultPage();
		Assert.Equal(ErrorText((int)AsyncRequestError.HttpProtocolServiceUnavailable), AnswerDialog());
		Assert.True(RunUntil(() => LastJs == "web> js PageTransition.Error();"));
	}

	[Fact]
	public void DriftAtAJustPointIsRated()
	{
		StartRegistered();
		VsBattle();
		UntilReady();
		UI.Tap(RaceUIScript.Button.Skip);
		var player = RaceDatabase.instance.playerCar.GetComponent<RaceCarInformation>();
		var car = player.GetComponent<CarScript>();
		var just = player.JustPosDataList[0];
		float length = player.path.GetLength();

		// Zeroed before the drift, so the rating this test expects at the just point is Excellent.
		player.ultimateProbability = 0;
		// The rate gap times the path length turns a fraction of the path into a distance. For
		// example, a gap of 0.001 on a path of length 800 is 0.8, under 1.
		Assert.True(RunUntil(() => (just.rate - player.nowNosePosRate) * length < 1f));
		UI.Press(RaceUIScript.Button.Drift);
		EngineHost.Step();

		Assert.Equal(RaceCarInformation.DriftTiming.Excellent, just.driftTiming);
		Assert.InRange(just.distance, -1f, 0f);
		Assert.True(car.isInUseMiniNitro);
		// The HUD shows the rating one step after the car records it.
		EngineHost.Step();
		Assert.Equal(RaceUIScript.EvalDrift.Excellent, UI.lastDrift);
		Assert.Equal(just.distance, UI.lastDriftDiff);
	}
}
