// The start as the Player runs it: title, its error and retry, maintenance, registration, the saved user's login.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("EngineHost")]
public class StartTests : PlayerSession
{
	[Fact]
	public void StartReachesTheTitlePage()
	{
		Start();

		Assert.True(RunUntil(() => Printed(TitlePage)));
		Assert.Equal("OutGame", Application.loadedLevelName);
		Assert.Empty(device.Dialogs);
	}

	[Fact]
	public void TitleErrorIsRetriedAfterOk()
	{
		// With the server paused, the title's request fails and the dialog appears while the scene
		// is still TitleLogo.
		server.Paused = true;
		Start();

		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		Assert.Equal("TitleLogo", Application.loadedLevelName);
		server.Paused = false;
		// The server is resumed before OK, so the retry after the answer reaches the title page.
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
		// Set after Start but before OK, so the maintenance page cannot load. The program goes
		// back to TitleLogo, where maintenance still raises the dialog.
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
		// OnWaitUserRegist is answered at once with Next(), and the second Next arrives after
		// registration completes.
		Assert.Equal("web> js PageTransition.Next();", WebViewObject.History.Last());
		Assert.True(RunUntil(() => WebViewObject.History.Count(l => l == "web> js PageTransition.Next();") == 2));

		string userID = (string)server.Snapshot()["user_id"];
		Assert.Equal(userID, GARRIREXRacing.service.localSaveData.data.userID);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SaveData")));

		// A second start on the same data folder reads the saved user back from SaveData.
		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));
		Assert.Equal(userID, GARRIREXRacing.service.localSaveData.data.userID);
	}

	[Fact]
	public void TheNextStartLogsTheSavedUserIn()
	{
		StartRegistered();

		Start();

		Assert.True(RunUntil(() => Printed("web> js PageTransition.Next();")));
		Assert.Equal(10000, (int)Next("OnSellTop", "{\"scene\":\"Garage\"}")["coin"]);
	}

	[Fact]
	public void OverLongNicknameShowsItsDialog()
	{
		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));

		// The 5-character "Racer" registers, while this 11-character name is rejected before any
		// call, so the server has no state.
		Page("OnUserRegist", Nickname("Racer123456"));

		Assert.Equal(ErrorText(WebController.offsetWebViewError + (int)WebViewErrorCode.UserRegistNicknameLengthOver), AnswerDialog());
		Assert.Equal("web> js PageTransition.Error();", WebViewObject.History.Last());
		Assert.Null(server.Snapshot());
	}
}
