using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The start as the Player runs it: its scenes, from Boot, against the stand-in server on loopback,
// with the Player's device answering the native dialogs.
[Collection("EngineHost")]
public class StartTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly Device device = new Device { Output = null };
	readonly string data = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
	readonly Action<string> webOutput = WebViewObject.Output;

	public StartTests()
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

	// A fresh start of the program on the same data folder (statics as in a new process).
	void Start()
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
	}

	static bool RunUntil(Func<bool> done) =>
		EngineHost.RunUntil(() =>
		{
			if (done()) return true;
			Thread.Sleep(1);
			return false;
		}, 10000);

	static bool Printed(string line) => WebViewObject.History.Contains(line);

	static string TitlePage => "web> load " + GARRIREXRacingServerPath.webView + "title.html";

	static string ErrorText(int code) =>
		JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Text", "error-en.txt")))[(900000000 + code).ToString()];

	static void Page(string eventID, string args = "{}") =>
		WebViewObject.Current.CallFromJS("{\"eventID\":\"" + eventID + "\",\"args\":" + args + "}");

	static string Nickname(string name) => "{\"nickname\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(name)) + "\"}";

	string AnswerDialog()
	{
		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		string message = device.Dialogs[0].Message;
		Assert.True(device.Answer("1"));
		return message;
	}

	[Fact]
	public void StartReachesTheTitlePage()
	{
		Start();

		Assert.True(RunUntil(() => Printed(TitlePage)));
		Assert.Equal("OutGame", Application.loadedLevelName);
		Assert.Equal("Your gasoline is full. Time to race!", GARRIREXRacing.service.textList.GetText("100100001"));
		Assert.Empty(device.Dialogs);
	}

	[Fact]
	public void TitleErrorIsRetriedAfterOk()
	{
		server.Paused = true;
		Start();

		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		Assert.Equal("TitleLogo", Application.loadedLevelName);
		server.Paused = false;
		AnswerDialog();

		Assert.True(RunUntil(() => Printed(TitlePage)));
	}

	[Fact]
	public void MaintenanceShowsTheMaintenancePage()
	{
		server.Maintenance = true;
		Start();

		Assert.Equal(ErrorText((int)AsyncRequestError.ServerMaintenance), AnswerDialog());

		Assert.True(RunUntil(() => Printed("web> load " + server.MaintenanceUrl + "maintenance.html")));
		Assert.False(Printed(TitlePage));
	}

	[Fact]
	public void MaintenanceWithoutItsPageRestartsTheTitle()
	{
		server.Maintenance = true;
		Start();
		GARRIREXRacingServerPath.maintenanceView = server.MaintenanceUrl + "missing/";
		AnswerDialog();

		Assert.True(RunUntil(() => Application.loadedLevelName == "TitleLogo"));
		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
	}

	[Fact]
	public void RegistrationSavesTheUserAndTheNextStartFindsIt()
	{
		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));

		Page("OnUserRegist", Nickname("Racer"));
		Page("OnWaitUserRegist");
		Assert.Equal("web> js PageTransition.Next();", WebViewObject.History.Last());
		Assert.True(RunUntil(() => WebViewObject.History.Count(l => l == "web> js PageTransition.Next();") == 2));

		string userID = (string)server.Snapshot()["user_id"];
		Assert.Equal(userID, GARRIREXRacing.service.localSaveData.data.userID);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SaveData")));

		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));
		Assert.Equal(userID, GARRIREXRacing.service.localSaveData.data.userID);
	}

	[Fact]
	public void OverLongNicknameShowsItsDialog()
	{
		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));

		Page("OnUserRegist", Nickname("Racer123456"));

		Assert.Equal(ErrorText(WebController.offsetWebViewError + (int)WebViewErrorCode.UserRegistNicknameLengthOver), AnswerDialog());
		Assert.Equal("web> js PageTransition.Error();", WebViewObject.History.Last());
		Assert.Null(server.Snapshot());
	}
}
