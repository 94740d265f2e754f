// Items, options, avatar, asset download and the API call page, driven as the page drives them.
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

[Collection("EngineHost")]
public class ItemMenuTests : PlayerSession
{
	/// <summary>
	/// The most recent line sent to the web view.
	/// </summary>
	static string Last => WebViewObject.History.Last();

	/// <summary>
	/// Steps frames until the newest web view line equals the expected one.
	/// </summary>
	static bool Answered(string line)
	{
		return RunUntil(() => Last == line);
	}

	[Fact]
	public void LargeGasTankRefillsTheGasolineAndUsesUpTheItem()
	{
		StartRegistered();
		// Gasoline starts at 3 of a maximum of 10.
		server.SetGasoline(3);

		Page("OnUseItemWindow");
		Assert.True(Answered("web> js System.syncGasoline({\"gasoline\":3,\"gasoline_max\":10});"));
		Page("OnUseItem", "{\"item\":\"GasTankL\"}");

		// The large tank fills gasoline to the maximum (3 to 10), and the server's GasTankL count
		// falls from 2 to 1.
		Assert.True(Answered("web> js System.syncGasoline({\"gasoline\":10,\"gasoline_max\":10});"));
		// The gasoline sync is the last line, and the Next answer carrying the new value comes
		// just before it.
		Assert.Equal("web> js PageTransition.Next({\"gasoline\":10});", WebViewObject.History[WebViewObject.History.Count - 2]);
		var state = server.Snapshot();
		Assert.Equal(10, (int)state["base"]["gasoline"]);
		Assert.Equal(1, (int)state["items"]["GasTankL"]);
	}

	[Fact]
	public void TwitterAndFacebookPostsEachEarnGasoline()
	{
		StartRegistered();
		server.SetGasoline(0);

		Page("OnPostSocialNetwork", "{\"post\":\"twitter\",\"message\":\"I race\",\"url\":\"http://example.com/\"}");
		// Posting opens a dialog that must be answered before the reward arrives.
		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		Assert.True(device.Answer("Nice race"));

		// Each post adds 5 gasoline: Twitter takes it from 0 to 5, and Facebook from 5 to 10.
		Assert.True(RunUntil(() => Last.StartsWith(NextCall + "{\"gasoline\":5,")));
		Assert.Equal(10, (int)Next("OnPostSocialNetwork", "{\"post\":\"facebook\",\"message\":\"I race\"}")["gasoline"]);
	}

	[Fact]
	public void BgmVolumeIsShownAgainAfterARestart()
	{
		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));
		Page("OnSetSoundVolume", "{\"type\":\"BGM\",\"volume\":40}");

		// The 0.4 read back after Start must therefore come from stored settings.
		SoundManager.BGMMasterVolume = 1f;	// as in a new process
		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));
		// The page sets volume in percent, so 40 is stored as 0.4 and shown again as 40.
		Assert.Equal(0.4f, SoundManager.BGMMasterVolume, 3);
		Page("OnShowSoundOption");
		Assert.Equal("web> js PageTransition.Next({\"volume_bgm\":40,\"volume_se\":100});", Last);
	}

	[Fact]
	public void NotificationOptionIsSetAndShown()
	{
		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));

		Page("OnSetNotificationConfig", "{\"type\":\"GASOLINE\",\"notification\":false}");

		// Turning gasoline notifications off leaves the other three on, and the answer lists all
		// four flags.
		Assert.Equal("web> js PageTransition.Next({\"notification_gasoline\":false,\"notification_login\":true,\"notification_announce\":true,\"notification_boss\":true});", Last);
		Assert.False(OutGamePlayerPrefs.notificationGasoline);
	}

	[Fact]
	public void SelectedAvatarReachesTheServer()
	{
		StartRegistered();

		Page("OnSelectAvatar", "{\"avatar_id\":3}");

		// The third empty PageTransition.Next() marks the selection as finished before the server
		// state is read.
		Assert.True(RunUntil(() => WebViewObject.History.Count(l => l == "web> js PageTransition.Next();") == 3));
		Assert.Equal(3, (int)server.Snapshot()["avatar_id"]);
	}

	[Fact]
	public void DownloadFetchesTheListedBundlesIntoTheCache()
	{
		Start();
		// Also waits for the web view to finish loading before the download starts.
		Assert.True(RunUntil(() => Printed(TitlePage) && !WebViewObject.Current.IsLoading));

		Page("OnStartDownloadAssetBundle", "{\"first_time\":true}");

		Assert.True(Answered("web> js System.closeDownloadingWindow();System.setupResultWindow(1);"));
		var table = GARRIREXRacing.service.assetBundleVersionCheck.version.table;
		var progress = WebViewObject.History.Where(l => l.StartsWith("web> js System.setProgressValues(")).ToList();
		// Progress arguments are index, total and integer percent 100*i/total; with 8 bundles, i=3
		// gives 300/8 = 37.
		for (int i = 0; i < table.Count; i++)
		{
			Assert.Contains("web> js System.setProgressValues(" + i + "," + table.Count + "," + 100 * i / table.Count + ",0);", progress);
		}
		foreach (var entry in table)
		{
			// Each bundle in the version table is cached under its URL with the version listed.
			Assert.True(Caching.IsVersionCached(GARRIREXRacing.service.assetBundlePath.GetAssetBundleURL(entry.Key), entry.Value.version), entry.Key);
		}
		// A completed download clears the initial-download flag.
		Assert.False(OutGamePlayerPrefs.needInitialDownload);
	}

	[Fact]
	public void ApiCallPassesTheServersAnswerToThePage()
	{
		StartRegistered();
		Page("OnShowOption", "{\"scene\":\"Option\"}");

		// The query path is sent to the server as given, and the server's answer becomes the page
		// data.
		Page("OnApiCall", "{\"query_path\":\"user_parts/get_slot_parts?parts_slot_type=5\"}");

		Assert.True(RunUntil(() => Last.StartsWith("web> js PageTransition.Next({")));
		string json = Last.Substring("web> js PageTransition.Next(".Length).TrimEnd(';', ')');
		var parts = JsonNode.Parse(json)["parts"].AsArray().Select(p => (int)p["possession"]["have_id"]);
		// The server's type 5 parts, in server order, must match the page's list exactly.
		var expected = server.Snapshot()["parts"].AsArray().Where(p => (int)p["type"] == 5).Select(p => (int)p["possession"]["have_id"]);
		Assert.Equal(expected, parts);
		// Keeps an empty list from passing by matching another empty list.
		Assert.NotEmpty(parts);
	}

	[Fact]
	public void UnknownItemNameShowsItsDialogAndTheTitle()
	{
		StartRegistered();

		Page("OnUseItem", "{\"item\":\"GasTank\"}");

		Assert.Equal(ErrorText(WebController.offsetWebViewError + (int)WebViewErrorCode.UseItemInvalidItemName), AnswerDialog());
		// The title page is printed twice: once at start and once after the dialog.
		Assert.True(RunUntil(() => WebViewObject.History.Count(l => l == TitlePage) == 2));
		// No item is used: the counts stay at 2 large and 3 small.
		Assert.Equal(2, (int)server.Snapshot()["items"]["GasTankL"]);
		Assert.Equal(3, (int)server.Snapshot()["items"]["GasTankS"]);
	}
}
