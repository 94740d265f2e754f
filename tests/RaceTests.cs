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
public class RaceTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly Device device = new Device { Output = null };
	readonly string data = Path.Combine(Path.GetTempPath(), "race-tests-" + Guid.NewGuid().ToString("N"));
	readonly Action<string> webOutput = WebViewObject.Output;

	public RaceTests()
	{
		server.Start();
		WebViewObject.Output = null;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		EngineHost.AndroidStaticCall = null;
		WebViewObject.Output = webOutput;
		server.Dispose();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}

	static bool RunUntil(Func<bool> done, int frames = 10000) =>
		EngineHost.RunUntil(() =>
		{
			if (done()) return true;
			Thread.Sleep(1);
			return false;
		}, frames);

	static void Page(string eventID, string args = "{}") =>
		WebViewObject.Current.CallFromJS("{\"eventID\":\"" + eventID + "\",\"args\":" + args + "}");

	static string LastJs => WebViewObject.History.Last(l => l.StartsWith("web> js "));

	// From a fresh start to a registered player on the title page.
	void StartRegistered()
	{
		EngineHost.Reset();
		typeof(TitleLogoScript).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		typeof(WebController).GetField("isInitCompleted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		WebViewObject.History.Clear();
		PlayerMain.UseServer(server.BaseUrl);
		EngineHost.SetDataFolder(data);
		device.Install();
		PlayerScenes.RegisterAll();
		Application.LoadLevel("Boot");
		Assert.True(RunUntil(() => WebViewObject.History.Contains("web> load " + GARRIREXRacingServerPath.webView + "title.html")));
		Page("OnUserRegist", "{\"nickname\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes("Racer")) + "\"}");
		Page("OnWaitUserRegist");
		Assert.True(RunUntil(() => WebViewObject.History.Count(l => l == "web> js PageTransition.Next();") == 2));
	}

	void VsBattle(string userId = "rival01")
	{
		Page("OnVsBattleSelect", "{\"scene\":\"Battle\"}");
		Assert.True(RunUntil(() => LastJs.StartsWith("web> js PageTransition.Next({")));
		Page("OnVsBattleReady", "{\"scene\":\"Battle\",\"user_id\":\"" + userId + "\",\"mst_car_id\":2001,\"rp\":100}");
	}

	static T Phase<T>() where T : RaceControllerComponent => GameObject.Find("RaceController").GetComponent<T>();

	static RaceUIScript UI => RaceDatabase.instance.RaceUI;

	// The Race scene loaded and its init phase through: the ready phase waits for Skip.
	static void UntilReady() => Assert.True(RunUntil(() => Application.loadedLevelName == "Race" && Phase<RaceControllerReadyScript>().enabled));

	static CarMoveRaceScript EnemyMove => RaceDatabase.instance.enemyCar.GetComponent<CarMoveRaceScript>();

	[Fact]
	public void VsBattleFromItsPageEventsRunsAfterSkipAndTheCountdown()
	{
		StartRegistered();
		int gasoline = (int)server.Snapshot()["base"]["gasoline"];

		VsBattle();
		UntilReady();

		Assert.Equal(gasoline - 1, (int)server.Snapshot()["base"]["gasoline"]);
		Assert.Equal("Kei", UI.enemyProfile.userName);
		Assert.IsType<CarMoveAI>(EnemyMove.carMoveAi);
		EngineHost.Run(120);
		Assert.False(RaceDatabase.instance.raceStarted);

		UI.Tap(RaceUIScript.Button.Skip);
		Assert.True(RunUntil(() => Phase<RaceControllerRunningScript>().enabled, 400));
		Assert.True(RaceDatabase.instance.raceStarted);
		Assert.Equal(RaceUIScript.Start.StartGo, UI.startPanel);
		Assert.False(Phase<RaceControllerReadyScript>().enabled);
	}
}
