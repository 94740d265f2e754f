// The in-game test suite as the Player runs it (--scene ValvanorTestSuite): its cases against the
// stand-in server and CDN on loopback, the host the code names routed there through HostProxy.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

[Collection("EngineHost")]
public class TestSuiteTests : IDisposable
{
	readonly GameServer server = new GameServer();
	readonly HostProxy hosts;
	/// <summary>
	/// Both default proxies are saved here, before HostProxy.Route runs in the constructor, so
	/// Dispose can restore them.
	/// </summary>
	readonly IWebProxy clientProxy = HttpClient.DefaultProxy, requestProxy = WebRequest.DefaultWebProxy;
	readonly string data = Path.Combine(Path.GetTempPath(), "suite-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> report = new List<string>();

	public TestSuiteTests()
	{
		server.Start();
		hosts = HostProxy.Route(server.BaseUrl);
		// The report collects the suite's output lines, which the tests wait on.
		SuiteReport.Output = report.Add;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		SuiteReport.Output = Console.WriteLine;
		HttpClient.DefaultProxy = clientProxy;
		WebRequest.DefaultWebProxy = requestProxy;
		hosts.Dispose();
		server.Dispose();
		try { Directory.Delete(data, true); } catch (IOException) { }
	}

	ValvanorTestCase[] StartSuite()
	{
		EngineHost.Reset();
		PlayerMain.UseServer(server.BaseUrl);
		EngineHost.SetDataFolder(data);
		PlayerScenes.RegisterAll();
		Application.LoadLevel("ValvanorTestSuite");
		// One step lets the suite scene create its SuiteReport with the case list.
		EngineHost.Step();
		return UnityEngine.Object.FindObjectsOfType<SuiteReport>()[0].cases;
	}

	static bool RunUntil(Func<bool> done) =>
		EngineHost.RunUntil(() =>
		{
			if (done()) return true;
			Thread.Sleep(1);
			return false;
		}, 10000);

	[Fact]
	public void SuiteRunsEveryCaseToSuccess()
	{
		var cases = StartSuite();
		var firstRoot = GARRIREXRacing.instance;

		Assert.True(RunUntil(() => report.Contains("suite> all 3 case(s) succeeded")));
		Assert.All(cases, c => Assert.True(c.isScceed));
		// The suite replaces the GARRIREXRacing root during its run.
		Assert.NotSame(firstRoot, GARRIREXRacing.instance);
		Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "TestSaveData")));
	}

	[Fact]
	public void FailedCaseStopsTheRun()
	{
		// The server is disposed before the suite starts, so the run stops at a failing case.
		server.Dispose();
		var cases = StartSuite();

		Assert.True(RunUntil(() => report.Contains("suite> stopped: 1 case(s) not run")));
		// Thirty more frames show that the stopped run never starts the third case: it is not
		// finished and has no request service attached.
		EngineHost.Run(30);
		Assert.True(cases[0].isScceed);
		Assert.True(cases[1].isFailed);
		Assert.False(cases[2].isFinished);
		Assert.Null(cases[2].GetComponent<HttpWebRequestService>());
	}
}
