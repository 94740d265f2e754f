using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A run of the program as the Player runs it: its scenes, from Boot, against the stand-in server on
// loopback, with the Player's device answering the native dialogs. The test classes derive from it.
[Collection("EngineHost")]
public abstract class PlayerSession : IDisposable
{
	protected readonly GameServer server = new GameServer();
	protected readonly Device device = new Device { Output = null };
	readonly string data = Path.Combine(Path.GetTempPath(), "start-tests-" + Guid.NewGuid().ToString("N"));
	readonly Action<string> webOutput = WebViewObject.Output;

	protected PlayerSession()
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

	// A fresh start of the program on the same data folder (statics as in a new process), from Boot or
	// the scene the Player's --scene names.
	protected void Start(string scene = "Boot")
	{
		EngineHost.Reset();
		typeof(TitleLogoScript).GetField("firstTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
		typeof(WebController).GetField("isInitCompleted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		WebViewObject.History.Clear();
		PlayerMain.UseServer(server.BaseUrl);
		EngineHost.SetDataFolder(data);
		device.Install();
		PlayerScenes.RegisterAll();
		Application.LoadLevel(scene);
	}

	protected static bool RunUntil(Func<bool> done, int frames = 10000) =>
		EngineHost.RunUntil(() =>
		{
			if (done()) return true;
			Thread.Sleep(1);
			return false;
		}, frames);

	protected static bool Printed(string line) => WebViewObject.History.Contains(line);

	// Whether the scene's sound manager plays the sound whose clip name ends so.
	protected static bool Playing(string sound) =>
		GameObject.Find("SoundManager").GetComponentsInChildren<AudioSource>().Any(s => s.clip.name.EndsWith(sound) && s.isPlaying);

	protected static string TitlePage => "web> load " + GARRIREXRacingServerPath.webView + "title.html";

	protected static string ErrorText(int code) =>
		JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "Text", "error-en.txt")))[(900000000 + code).ToString()];

	protected static void Page(string eventID, string args = "{}") =>
		WebViewObject.Current.CallFromJS("{\"eventID\":\"" + eventID + "\",\"args\":" + args + "}");

	protected static string Nickname(string name) => "{\"nickname\":\"" + Convert.ToBase64String(Encoding.UTF8.GetBytes(name)) + "\"}";

	protected string AnswerDialog()
	{
		Assert.True(RunUntil(() => device.Dialogs.Count > 0));
		string message = device.Dialogs[0].Message;
		Assert.True(device.Answer("1"));
		return message;
	}


	// A new player registered and logged in, as the title page does it.
	protected void StartRegistered(string name = "Racer")
	{
		Start();
		Assert.True(RunUntil(() => Printed(TitlePage)));
		Page("OnUserRegist", Nickname(name));
		Page("OnWaitUserRegist");
		Assert.True(RunUntil(() => WebViewObject.History.Count(l => l == "web> js PageTransition.Next();") == 2));
	}

	protected const string NextCall = "web> js PageTransition.Next(";

	// The page event, then the JSON of the page transition it answers.
	protected static JsonNode Next(string eventID, string args = "{}")
	{
		int before = WebViewObject.History.Count;
		Page(eventID, args);
		Assert.True(RunUntil(() => WebViewObject.History.Skip(before).Any(l => l.StartsWith(NextCall))));
		string line = WebViewObject.History.Skip(before).First(l => l.StartsWith(NextCall));
		string json = line.Substring(NextCall.Length, line.Length - NextCall.Length - 2);
		return json.Length == 0 ? null : JsonNode.Parse(json);
	}
}
