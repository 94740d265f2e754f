/*
 * Builds the paths of story scenario files from a server scenario id and a mode, and sends the
 * request that ends the tutorial. requestTutorialEnd fills the request with the cached player
 * data, and openSendPacket runs sendTutorialEndPacket with it. The answer closes the send on
 * success; otherwise the error goes to handleRequestError.
 */
using JalvoDex.Protocol;

/// <summary>
/// Story section: the scenario shown before or after a race, and the request that ends the
/// tutorial.
/// </summary>
public class HCStoryScript : htmlControllerBase
{
	public enum Mode
	{
		PreRace,
	}

	private const string storyDirectory = "story/";

	public Mode mode;
	public string scenarioID;
	public GARRIREXRacing.RaceType raceType;
	public bool isWin;

	// サーバから受け取ったシナリオがあるか
	public static bool CheckStoryScenarioEnable(GARRIREXRacing.NextRaceParameter nextRaceParameter)
	{
		// A null parameter and an empty id both count as no scenario.
		return nextRaceParameter != null && !string.IsNullOrEmpty(nextRaceParameter.scenarioId);
	}

	// WebViewのルートからのシナリオファイルのパス. 例: story/s001_PreRace.html
	public static string GetStoryScenarioFilePath(string scenarioId, Mode mode)
	{
		// The mode is written by its enum name, so renaming a Mode member changes which file is
		// looked up.
		return storyDirectory + scenarioId + "_" + mode + ".html";
	}

	// チュートリアル終了をサーバへ送る
	public void requestTutorialEnd()
	{
		TutorialTutorialEnd.Request request = new TutorialTutorialEnd.Request();
		request.reference = GARRIREXRacing.instance.playerData;
		openSendPacket(request, sendTutorialEndPacket);
	}

	private void sendTutorialEndPacket(TutorialTutorialEnd.Request request)
	{
		GARRIREXRacing.service.bsConnection.TutorialTutorialEnd(request, callbackTutorialEndPacket);
	}

	private void callbackTutorialEndPacket(TutorialTutorialEnd.Response response, AsyncRequestError err)
	{
		if (err == AsyncRequestError.Success)
		{
			closeSendPacket();
		}
		else
		{
			handleRequestError(err);
		}
	}
}
