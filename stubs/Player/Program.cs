// The start program plays the engine's and the device's part: it starts the game server stand-in
// (or uses --server), registers the scene builders, loads Boot (or the --scene) and runs the frames,
// and plays the device on the console. A line starting with { is a page message for the web view; a
// race button line ("accel on", "skip", ...) touches the race HUD; "scene NAME" and a touch on a
// debug screen ("click Next", ...) are for the debug scenes; other lines answer the open native
// dialog; "quit" or the end of input ends the run.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServerStandIn;
using UnityEngine;

public static class PlayerMain
{
	const int SettleMilliseconds = 2000, LineWaitMilliseconds = 60000;
	static volatile bool inputEnded;

	/// <summary>Points the game's server paths at a server with the stand-in's layout, e.g. "http://127.0.0.1:5000/".</summary>
	public static void UseServer(string baseUrl)
	{
		if (!baseUrl.EndsWith("/")) baseUrl += "/";
		GARRIREXRacingServerPath.game = baseUrl + "game/";
		GARRIREXRacingServerPath.assetBundleBase = baseUrl + "cdn/";
		GARRIREXRacingServerPath.webViewBase = baseUrl + "web/";
		GARRIREXRacingServerPath.maintenanceView = baseUrl + "maintenance/";
	}

	public static int Main(string[] args)
	{
		string serverUrl = null, scene = "Boot", data = Path.Combine(Path.GetTempPath(), "racing-player");
		bool maintenance = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--server" && i + 1 < args.Length) serverUrl = args[++i];
			else if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
			else if (args[i] == "--maintenance") maintenance = true;
			else
			{
				Console.Error.WriteLine("usage: Player [--server URL] [--data DIR] [--scene NAME] [--maintenance]");
				return 2;
			}
		}
		if (serverUrl != null && !(Uri.TryCreate(serverUrl, UriKind.Absolute, out var uri) && uri.IsLoopback))
		{
			Console.Error.WriteLine("--server must be a URL on this machine (127.0.0.1 or localhost)");
			return 2;
		}

		GameServer server = null;
		if (serverUrl == null)
		{
			server = new GameServer { Maintenance = maintenance, DataFolder = data, Log = Console.WriteLine };
			server.Start();
			serverUrl = server.BaseUrl;
		}
		UseServer(serverUrl);
		HostProxy.Route(serverUrl);
		EngineHost.SetDataFolder(data);
		var device = new Device();
		device.Install();
		Console.WriteLine("player> server " + serverUrl + (server != null ? " (stand-in)" : "") + ", data " + EngineHost.DataFolder);
		Console.WriteLine("player> type a page message {\"eventID\":...}, a dialog answer, or quit");

		PlayerScenes.RegisterAll();
		Application.LoadLevel(scene);
		Run(device);
		server?.Dispose();
		return 0;
	}

	static void Run(Device device)
	{
		var lines = new ConcurrentQueue<string>();
		var reader = new Thread(() =>
		{
			string l;
			while ((l = Console.In.ReadLine()) != null) lines.Enqueue(l);
			inputEnded = true;
		}) { IsBackground = true };
		reader.Start();

		var waiting = Stopwatch.StartNew();
		var idle = Stopwatch.StartNew();
		bool told = false;
		while (true)
		{
			try { EngineHost.Step(); }
			catch (InvalidOperationException e) { Console.WriteLine("player> " + e.Message); }
			PlayerScenes.ShowDebug();

			// A line waits until what it is for is there: a page message for a loaded page with no
			// dialog over it, an answer for an open dialog.
			while (lines.TryPeek(out var line))
			{
				string t = line.Trim();
				if (t == "quit") return;
				if (t.Length == 0 && !(device.Dialogs.Count > 0 && device.Dialogs[0].EditText))
				{
					lines.TryDequeue(out _);
					continue;
				}
				string race = PlayerScenes.RaceLine(t) ?? PlayerScenes.DebugLine(t);
				string wait = race != null ? (race.Length > 0 ? race : null) : t.StartsWith("{") ? PageWait(device) : device.Dialogs.Count == 0 ? "no dialog is open" : null;
				if (wait == null)
				{
					// The engine takes the page's message and logs what its handler throws, as it does for
					// other handlers, and the game runs on.
					if (t.StartsWith("{")) { var view = WebViewObject.Current; EngineHost.Post(() => view.CallFromJS(t)); }
					else if (race == null && !device.Answer(t)) Console.WriteLine("player> '" + t + "' is no button of the dialog");
				}
				else if (inputEnded && waiting.ElapsedMilliseconds > LineWaitMilliseconds)
					Console.WriteLine("player> dropped '" + t + "': " + wait);
				else
				{
					if (!told) Console.WriteLine("player> waiting, " + wait + ": " + t);
					told = true;
					break;
				}
				lines.TryDequeue(out _);
				told = false;
				waiting.Restart();
				idle.Restart();
			}

			if (!lines.IsEmpty) idle.Restart();
			if (inputEnded && lines.IsEmpty && idle.ElapsedMilliseconds > SettleMilliseconds) return;
			Thread.Sleep(1);
		}
	}

	static string PageWait(Device device)
	{
		var view = WebViewObject.Current;
		if (view == null || view.IsLoading || view.Url == null || view.Url == "about:blank") return "no page is shown";
		if (device.Dialogs.Count > 0) return "a dialog is open";
		return null;
	}
}
