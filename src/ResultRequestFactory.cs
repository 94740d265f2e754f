/*
 * Adds the result request component that matches a race type to the given game object and returns
 * it. StoryMission and TutorialRace share one component type. Race types with no case add nothing
 * and return null.
 */
using RaceManager;
using UnityEngine;

public class ResultRequestFactory
{
	/// <summary>
	/// コンポーネントを生成
	/// </summary>
	public static ResultReqBase Create(GameObject obj, GARRIREXRacing.RaceType raceType)
	{
		// This stays null for race types without a case below.
		ResultReqBase reqBase = null;

		switch (raceType)
		{
			case GARRIREXRacing.RaceType.StoryMission:
			case GARRIREXRacing.RaceType.TutorialRace:
				reqBase = obj.AddComponent<ResultReqStoryMission>();
				break;
			case GARRIREXRacing.RaceType.VSBattle:
				reqBase = obj.AddComponent<ResultReqVSBattle>();
				break;
			case GARRIREXRacing.RaceType.NPCBattle:
				reqBase = obj.AddComponent<ResultReqNpcBattle>();
				break;
			case GARRIREXRacing.RaceType.Challenge:
				reqBase = obj.AddComponent<ResultReqChallengeBattle>();
				break;
			case GARRIREXRacing.RaceType.WeekMission:
				reqBase = obj.AddComponent<ResultReqWeekMission>();
				break;
			case GARRIREXRacing.RaceType.RaceGeneric:
				reqBase = obj.AddComponent<ResultReqRaceGeneric>();
				break;
		}
		return reqBase;
	}
}
