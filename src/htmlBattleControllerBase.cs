/*
 * Shared race start and cancel logic for battle screen controllers. readyNextRaceBattle stores the
 * next race parameter on the game instance. When a pre-race story scenario is enabled and its file
 * exists, it switches to the story scene; otherwise it starts the race directly.
 * cancelNextRaceBattle drops the race result parameter and shows the server status on the error
 * page.
 */
using PlayerData;
using RaceManager;

public class htmlBattleControllerBase : htmlControllerBase
{
    //--------------------------------------------------------------------------------------------

    protected void readyNextRaceBattle(GARRIREXRacing.NextRaceParameter nextRaceParameter)
    {
        webController.PlaySE(WebController.SE.StartBattle);

        GARRIREXRacing.instance.nextRaceParameter = nextRaceParameter;

        // The file check is asynchronous, so in this branch the scene change happens inside the
        // callback and not before the method returns.
        if (HCStoryScript.CheckStoryScenarioEnable(nextRaceParameter))
        {
            string path = HCStoryScript.GetStoryScenarioFilePath(nextRaceParameter.scenarioId, HCStoryScript.Mode.PreRace);

            webController.CheckExistStoryFileAsync(path, (exist) =>
                {
                    if (exist)
                    {
                        // This reads raceResultParameter.raceType, so callers must set the race
                        // result parameter before calling, as both ready handlers do.
                        webController.SetupStoryScenario(HCStoryScript.Mode.PreRace, nextRaceParameter.scenarioId, GARRIREXRacing.instance.raceResultParameter.raceType);

                        webController.NextScene(WebController.Scene.Story);
                    }
                    else
                    {
                        webController.StartRaceScene();
                    }
                }
            );
        }
        else
        {
            webController.StartRaceScene();
        }
    }

    protected void cancelNextRaceBattle(int status)
    {
        // 延期されていた終了レスポンスを削除
        GARRIREXRacing.instance.raceResultParameter.savedRequest = null;
        // After this, the game instance has no race result parameter until a handler creates a new
        // one.
        GARRIREXRacing.instance.raceResultParameter = null;

        webController.ErrorPage(status.ToString());
    }
}
