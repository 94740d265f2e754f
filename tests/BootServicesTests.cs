/*
 * Checks the game server connection that the game's startup creates, by sending a login three
 * times to an HttpListener on a free loopback port. A background thread records each request with
 * its body and replies from a queue of status/body pairs in order, so the n-th login gets the n-th
 * answer. The constructor gives each test its own temp data folder and a loopback game URL, and
 * Dispose resets the engine host and deletes that folder. Each login is driven by stepping engine
 * frames until the callback sets an error value other than None.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

// The game server connection as the game's services start it (GARRIREXRacing.StartupServices), run on
// the engine stand-in's frames against a listener on loopback.
[Collection("EngineHost")]
public class BootServicesTests : IDisposable
{
	/// <summary>
	/// Has a GUID suffix so saved data from one test instance is not seen by another. It is deleted
	/// in Dispose.
	/// </summary>
	readonly string dataFolder;

	public BootServicesTests()
	{
		EngineHost.Reset();
		dataFolder = Path.Combine(Path.GetTempPath(), "boot-tests-" + Guid.NewGuid().ToString("N"));
		EngineHost.SetDataFolder(dataFolder);
		// The game is started with this URL. The test that needs a live server replaces it with
		// the listener's port after StartGame.
		GARRIREXRacingServerPath.game = "http://127.0.0.1:9/game/";
	}

	public void Dispose()
	{
		EngineHost.Reset();
		// Deletion can throw IOException while a file is still held open. That exception is
		// swallowed so cleanup cannot fail the test.
		try { Directory.Delete(dataFolder, true); } catch (IOException) { }
	}

	/// <summary>
	/// Adds the component and takes one engine step so its start-up can run before the caller uses
	/// GARRIREXRacing.service.
	/// </summary>
	static GARRIREXRacing StartGame()
	{
		var go = new GameObject("GARRIREXRacing");
		var game = go.AddComponent<GARRIREXRacing>();
		EngineHost.Step();
		return game;
	}

	/// <summary>
	/// Steps the engine until done returns true, with a limit of 5000 passed to
	/// EngineHost.RunUntil. The 1 ms sleep between checks leaves the listener thread time to answer
	/// between frames. Returns false on timeout, which callers assert against.
	/// </summary>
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
	public void ServerCallSendsTheEnvelopeAndMapsTheAnswer()
	{
		var requests = new List<(HttpListenerRequest request, string body)>();
		// Served strictly in order: a success carrying a token and player data, then error_id 12,
		// then an HTTP 500.
		var answers = new Queue<(int status, string body)>();
		answers.Enqueue((200, "{\"server_time\":\"2015-06-15 12:34:56\",\"authenticity_token\":\"tok-1\",\"error_id\":0," +
			"\"message\":{\"name\":\"Racer\",\"language\":1,\"tutorial_phase\":2,\"player_id\":\"p-7\",\"_GOLD\":345}}"));
		answers.Enqueue((200, "{\"error_id\":12,\"message\":null}"));
		answers.Enqueue((500, "oops"));

		int port = FreePort();
		using var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/game/");
		listener.Start();
		// Serves one request per loop: it reads the whole UTF-8 body, records it under the lock
		// and writes the next queued answer. Stopping the listener makes GetContext throw, which
		// ends the loop. IsBackground keeps the thread from holding the process open.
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
		// A fresh GetBase for the login answer to fill; the gold asserted below is read from it.
		game.playerData.serverRawPlayerBase = new JalvoDex.JsonSchema.Response.GetBase();

		// Sends one login, then steps frames until the callback replaces None with a result. It is
		// reused for each of the three queued answers.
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
		// The answer's message fills both the response and playerData: player_id becomes playerId,
		// and _GOLD becomes the base's gold (345).
		Assert.Equal("p-7", game.playerData.playerId);
		Assert.Equal(345, game.playerData.serverRawPlayerBase.gold);

		var first = requests[0];
		Assert.Equal("POST", first.request.HttpMethod);
		Assert.Equal("/game/users/login", first.request.Url.AbsolutePath);
		Assert.Equal("application/json; charset=utf-8", first.request.ContentType);
		Assert.Equal("application/json; charset=utf-8", first.request.Headers["Accept"]);
		Assert.Equal("android", first.request.Headers["X-iNu-Application-Platform"]);
		// The envelope carries proto_ver 10801, a null authenticity_token before any login, and
		// the request fields under message.
		using (var doc = JsonDocument.Parse(first.body))
		{
			Assert.Equal(10801, doc.RootElement.GetProperty("proto_ver").GetInt32());
			Assert.Equal(JsonValueKind.Null, doc.RootElement.GetProperty("authenticity_token").ValueKind);
			Assert.Equal("user-42", doc.RootElement.GetProperty("message").GetProperty("user_id").GetString());
		}

		// This call sends the token taken from the first answer. The server's error_id 12 is
		// reported as (AsyncRequestError)10012.
		Login(out error);
		Assert.Equal((AsyncRequestError)10012, error);
		using (var doc = JsonDocument.Parse(requests[1].body))
		{
			Assert.Equal("tok-1", doc.RootElement.GetProperty("authenticity_token").GetString());
		}

		// A 500 status is reported as an HTTP protocol error, not as a parsed error_id.
		Login(out error);
		Assert.Equal(AsyncRequestError.HttpProtocolInternalServerError, error);
		listener.Stop();
	}

	/// <summary>
	/// Binding to port 0 lets the OS pick a free loopback port. The listener is stopped at once so
	/// HttpListener can bind that number.
	/// </summary>
	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}
}
