using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

// The start of the game's services (GARRIREXRacing.StartupServices) and the services that the
// title screen waits for, run on the engine stand-in's frames.
[Collection("EngineHost")]
public class BootServicesTests : IDisposable
{
	readonly string dataFolder;

	public BootServicesTests()
	{
		EngineHost.Reset();
		dataFolder = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));
		EngineHost.SetDataFolder(dataFolder);
		GARRIREXRacingServerPath.game = "http://127.0.0.1:9/game/";
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(dataFolder, true); } catch (IOException) { }
	}

	static GARRIREXRacing StartGame()
	{
		var go = new GameObject("GARRIREXRacing");
		var game = go.AddComponent<GARRIREXRacing>();
		EngineHost.Step();
		return game;
	}

	static bool RunUntil(Func<bool> done)
	{
		return EngineHost.RunUntil(() =>
		{
			if (done()) return true;
			Thread.Sleep(1);
			return false;
		}, 5000);
	}

	[Fact]
	public void StartingTheGameWakesEveryService()
	{
		var game = StartGame();

		Assert.Same(game, GARRIREXRacing.instance);
		foreach (var field in typeof(GARRIREXRacing.Services).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Assert.True(field.GetValue(GARRIREXRacing.service) != null, field.Name + " is not set");
		}
		Assert.NotNull(game.GetComponent<HttpWebRequestService>());
		Assert.Equal("en", game.gameLanguage.GetISO639alpha2Code());
	}

	[Fact]
	public void LocalSaveDataSavesLoadsAndDeletesTheEncryptedFile()
	{
		StartGame();
		var save = GARRIREXRacing.service.localSaveData;
		string path = Path.Combine(Application.persistentDataPath, save.FILENAME);

		AsyncRequestError Run(LocalSaveDataService.RequestType type)
		{
			var err = AsyncRequestError.None;
			save.Request(new LocalSaveDataService.RequestContext(type), (r, e) => err = e);
			Assert.True(RunUntil(() => err != AsyncRequestError.None));
			return err;
		}

		Assert.Equal(AsyncRequestError.LocalSaveDataServiceLoadFileNotFound, Run(LocalSaveDataService.RequestType.Load));

		save.data = new LocalSaveDataService.Data { userID = "user-42", passPhrase = "secret", isInitialBoot = false };
		Assert.Equal(AsyncRequestError.Success, Run(LocalSaveDataService.RequestType.Save));
		Assert.True(File.Exists(path));
		Assert.DoesNotContain("user-42", Encoding.UTF8.GetString(File.ReadAllBytes(path)));

		save.data = null;
		Assert.Equal(AsyncRequestError.Success, Run(LocalSaveDataService.RequestType.Load));
		Assert.Equal("user-42", save.data.userID);
		Assert.Equal("secret", save.data.passPhrase);
		Assert.False(save.data.isInitialBoot);

		Assert.Equal(AsyncRequestError.Success, Run(LocalSaveDataService.RequestType.Delete));
		Assert.False(File.Exists(path));
	}

	[Fact]
	public void ServerCallSendsTheEnvelopeAndMapsTheAnswer()
	{
		var requests = new List<(HttpListenerRequest request, string body)>();
		var answers = new Queue<(int status, string body)>();
		answers.Enqueue((200, "{\"server_time\":\"2015-06-15 12:34:56\",\"authenticity_token\":\"tok-1\",\"error_id\":0," +
			"\"message\":{\"name\":\"Racer\",\"language\":1,\"tutorial_phase\":2,\"player_id\":\"p-7\",\"_GOLD\":345}}"));
		answers.Enqueue((200, "{\"error_id\":12,\"message\":null}"));
		answers.Enqueue((500, "oops"));

		int port = FreePort();
		using var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/game/");
		listener.Start();
		var server = new Thread(() =>
		{
			try
			{
				while (true)
				{
					var ctx = listener.GetContext();
					string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
					lock (requests) requests.Add((ctx.Request, body));
					var (status, answer) = answers.Dequeue();
					byte[] bytes = Encoding.UTF8.GetBytes(answer);
					ctx.Response.StatusCode = status;
					ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
					ctx.Response.Close();
				}
			}
			catch (HttpListenerException) { }
			catch (ObjectDisposedException) { }
		}) { IsBackground = true };
		server.Start();

		var game = StartGame();
		GARRIREXRacingServerPath.game = "http://127.0.0.1:" + port + "/game/";
		game.playerData.serverRawPlayerBase = new JalvoDex.JsonSchema.Response.GetBase();

		JalvoDex.Protocol.Login.Response Login(out AsyncRequestError err)
		{
			var req = new JalvoDex.Protocol.Login.Request { user_id = "user-42", passphrase = "secret", reference = game.playerData };
			JalvoDex.Protocol.Login.Response res = null;
			var result = AsyncRequestError.None;
			GARRIREXRacing.service.bsConnection.Login(req, (r, e) => { res = r; result = e; });
			Assert.True(RunUntil(() => result != AsyncRequestError.None));
			err = result;
			return res;
		}

		var response = Login(out var error);
		Assert.Equal(AsyncRequestError.Success, error);
		Assert.Equal("Racer", response.name);
		Assert.Equal(2, response.tutorial_phase);
		Assert.Equal("p-7", game.playerData.playerId);
		Assert.Equal(345, game.playerData.serverRawPlayerBase.gold);

		var first = requests[0];
		Assert.Equal("POST", first.request.HttpMethod);
		Assert.Equal("/game/users/login", first.request.Url.AbsolutePath);
		Assert.Equal("application/json; charset=utf-8", first.request.ContentType);
		Assert.Equal("application/json; charset=utf-8", first.request.Headers["Accept"]);
		Assert.Equal("android", first.request.Headers["X-iNu-Application-Platform"]);
		using (var doc = JsonDocument.Parse(first.body))
		{
			Assert.Equal(10801, doc.RootElement.GetProperty("proto_ver").GetInt32());
			Assert.Equal(JsonValueKind.Null, doc.RootElement.GetProperty("authenticity_token").ValueKind);
			Assert.Equal("user-42", doc.RootElement.GetProperty("message").GetProperty("user_id").GetString());
		}

		Login(out error);
		Assert.Equal((AsyncRequestError)10012, error);
		using (var doc = JsonDocument.Parse(requests[1].body))
		{
			Assert.Equal("tok-1", doc.RootElement.GetProperty("authenticity_token").GetString());
		}

		Login(out error);
		Assert.Equal(AsyncRequestError.HttpProtocolInternalServerError, error);
		listener.Stop();
	}

	[Fact]
	public void ErrorDialogLoadsTheErrorTextAndBecomesReady()
	{
		StartGame();
		var dialog = GARRIREXRacing.service.errorDialog;

		Assert.True(RunUntil(() => dialog.isReady));
		Assert.Equal("OK", dialog.GetText("000000013"));
		Assert.NotNull(dialog.GetText("900999999"));
		Assert.NotNull(dialog.GetText("901000000"));
	}

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
