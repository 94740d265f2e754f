/*
 * Builds the OutGame scene by hand instead of through PlayerSession. Server paths point at a
 * loopback port, and Android showAlertDialog calls are captured into a list. The constructor then
 * creates the GARRIREXRacing root, waits for its error dialog, requests the asset bundle path,
 * loads OutGame and waits for the first title.html load. Tests send raw messages to the web view
 * and read back the JavaScript lines and dialogs they produce. AnswerDialog presses a dialog's
 * button by sending the message its captured arguments name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Page events in, JavaScript out: the OutGame scene driven only as the page drives it.
[Collection("EngineHost")]
public class WebTests : IDisposable
{
	readonly string dataFolder;
	readonly List<object[]> dialogs = new List<object[]>();

	public WebTests()
	{
		EngineHost.Reset();
		dataFolder = Path.Combine(Path.GetTempPath(), "web-tests-" + Guid.NewGuid().ToString("N"));
		EngineHost.SetDataFolder(dataFolder);
		GARRIREXRacingServerPath.game = "http://127.0.0.1:9/game/";
		GARRIREXRacingServerPath.assetBundleBase = "http://127.0.0.1:9/cdn/";
		GARRIREXRacingServerPath.webViewBase = "http://127.0.0.1:9/cdn/";
		GARRIREXRacingServerPath.maintenanceView = "http://127.0.0.1:9/maintenance/";
		EngineHost.AndroidStaticCall = (cls, method, args) =>
		{
			// AnswerDialog reads these arguments by position: the message at index 1, the target
			// object's name at 4 and its method at 5.
			if (method == "showAlertDialog") dialogs.Add(args);
			return null;
		};
		WebViewObject.History.Clear();

		new GameObject("GARRIREXRacing").AddComponent<GARRIREXRacing>();
		Assert.True(EngineHost.RunUntil(() => GARRIREXRacing.service.errorDialog.isReady, 600));
		GARRIREXRacing.service.assetBundlePath.Request(null, (result, err) => Assert.Equal(AsyncRequestError.Success, err));
		PlayerScenes.OutGame();
		Assert.True(EngineHost.RunUntil(() => Loads().Any(), 600));
	}

	public void Dispose()
	{
		EngineHost.Reset();
		EngineHost.AndroidStaticCall = null;
		try { Directory.Delete(dataFolder, true); } catch (IOException) { }
	}

	static IEnumerable<string> Loads() => WebViewObject.History.Where(l => l.StartsWith("web> load ") && l.EndsWith("title.html"));

	static string Page(string message)
	{
		int before = WebViewObject.History.Count;
		WebViewObject.Current.CallFromJS(message);
		// Only the lines this message added are returned, so an empty string means no JavaScript
		// was sent.
		return string.Join("\n", WebViewObject.History.Skip(before));
	}

	// The dialog's message, then the player presses its only/positive button.
	string AnswerDialog()
	{
		// Single fails unless exactly one dialog was captured.
		var d = dialogs.Single();
		dialogs.Clear();
		GameObject.Find((string)d[4]).SendMessage((string)d[5], "1");
		return (string)d[1];
	}

	/// <summary>
	/// The key prefix as it starts a line in error-en.txt. Code 5 gives "900000005":" with its
	/// quotes.
	/// </summary>
	static string ErrorText(int code) => "\"" + (900000000 + code) + "\":\"";

	static string ErrorLine(int code)
	{
		string line = File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "Text", "error-en.txt")).Single(l => l.StartsWith(ErrorText(code)));
		// The prefix is stripped, then the trailing comma and closing quote, leaving only the
		// text.
		return line.Substring(ErrorText(code).Length).TrimEnd(',').TrimEnd('"');
	}

	[Fact]
	public void NextSceneShowsOnlyThatSection()
	{
		var root = GameObject.Find("WebController").transform;
		htmlControllerBase.webController.NextScene("Garage");

		foreach (Transform child in root)
		{
			// At the top level, only MainPage and "_" stay active.
			Assert.Equal(child.name == "MainPage" || child.name == "_", child.gameObject.activeSelf);
		}
		foreach (Transform child in root.Find("MainPage"))
		{
			Assert.Equal(child.name == "Garage", child.gameObject.activeSelf);
		}
	}

	[Fact]
	public void UnknownOrMalformedMessageShowsTheWebViewErrorAndTheTitle()
	{
		Assert.Equal("", Page("{\"eventID\":\"OnNoSuchEvent\",\"args\":{}}"));
		Assert.Equal(ErrorLine(WebController.offsetWebViewError + (int)WebViewErrorCode.WebViewEventNotFound), AnswerDialog());
		// Each OK reloads the title page, so the count of title loads goes from 1 to 2 here and to
		// 3 below.
		Assert.Equal(2, Loads().Count());

		Assert.Equal("", Page("eventID=OnShowSoundOption"));
		Assert.Equal(ErrorLine(WebController.offsetWebViewError + (int)WebViewErrorCode.WebViewMessageInvalid), AnswerDialog());
		Assert.Equal(3, Loads().Count());
	}
}
