// The start program plays the engine's and the device's part. This file stands in for the Race
// scene file: the race phases on one object, the race database and
// HUD with its goal panel, and the sound manager with its sources; and for the race HUD's touch
// screen on the console ("accel on|off", "drift on|off", "nitro", "skip").
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static partial class PlayerScenes
{
	public static void Race()
	{
		// Made first, so that it is the first to go when the scene is left.
		var controller = new GameObject("RaceController");
		controller.SetActive(false);
		var dbObject = new GameObject("RaceDatabase");
		var db = dbObject.AddComponent<RaceDatabase>();
		var ui = new GameObject("RaceUI").AddComponent<RaceUIScript>();
		db.RaceUI = ui;
		ui.goalPanel = GoalPanel(ui.gameObject);
		SoundManagerObject();
		new GameObject("RaceClock").AddComponent<RaceClock>();

		// The phases: only the first starts enabled; each hands over with ChangeNext.
		controller.AddComponent<RaceControllerSceneInitScript>();
		controller.AddComponent<RaceControllerReadyScript>().enabled = false;
		controller.AddComponent<RaceControllerRunningScript>().enabled = false;
		controller.AddComponent<RaceControllerGoalScript>().enabled = false;
		controller.SetActive(true);
	}

	static UIGoalPanelScript GoalPanel(GameObject parent)
	{
		var panel = Child(parent, "GoalPanel");
		panel.SetActive(false);
		var sprite = Child(panel, "Sprite");
		sprite.AddComponent<UISprite>();
		var goal = panel.AddComponent<UIGoalPanelScript>();
		Wire(goal, "objectSprite", sprite);
		Wire(goal, "tweenController", panel.AddComponent<UITweenerControlScript>());
		Wire(goal, "spriteNames", Enum.GetNames(typeof(RaceUIScript.Goal)));
		panel.SetActive(true);
		return goal;
	}

	// SoundManager (Race, OutGame, TestSound): "sources" with a clip per 2D sound, and the 3D
	// templates the cars copy; each clip a blank second.
	static void SoundManagerObject()
	{
		var root = new GameObject("SoundManager");
		root.SetActive(false);
		var sources = Child(root, "sources");
		int n = 1;
		foreach (var name in new[] { "SE{0:00}_SIGNAl_COUNTDOWN", "SE{0:00}_SIGNAL_START", "SE{0:00}_DRIFT_GOOD",
			"SE{0:00}_DRIFT_EXCELENT", "SE{0:00}_DRIFT_ULTIMATE", "SE{0:00}_GOAL_PASS", "SE{0:00}_NEXT", "SE{0:00}_IGNITION_START_ENGINE",
			"JNG{0:00}_GOAL_WIN", "JNG{0:00}_GOAL_LOSE",
			// The menu's (WebSoundResourceScript).
			"SE{0:00}_DECIDE", "SE{0:00}_CANCEL", "SE{0:00}_CHECKBOX", "SE{0:00}_TOUCH", "SE{0:00}_SELL", "SE{0:00}_GARAGE_SET_ENGINE",
			"SE{0:00}_GARAGE_SET_TRANSMIT", "SE{0:00}_GARAGE_SET_TIRE", "SE{0:00}_NITRO_ON_2D", "SE{0:00}_GARAGE_SET_PARTS_ECU",
			"SE{0:00}_GARAGE_SET_PARTS_FREE", "SE{0:00}_MENU_OPEN", "SE{0:00}_USE_ITEM", "SE{0:00}_ITEM_GET_NORMAL", "SE{0:00}_ITEM_GET_RARE",
			"SE{0:00}_ITEM_GET_SPECIAL_RAREL", "SE{0:00}_ITEM_GET", "SE{0:00}_TRUCK_DELIVERY", "SE{0:00}_SCROLL_MOVE_CLICK",
			"JNG{0:00}_RESULT_ITEM_GET", "JNG{0:00}_LEVELUP", "SE{0:00}_INFORMATION" })
			sources.AddComponent<AudioSource>().clip = new AudioClip { name = string.Format(name, n++), length = 1f };
		foreach (var name in new[] { "SE_ENGINE_1P", "SE_ENGINE_2P", "SE_ROCKET_START", "SE_DRIFT_SKID_1P", "SE_DRIFT_SKID_2P",
			"SE_NITRO_LOOP", "SE_NITRO_ON_3D" })
			Child(root, name).AddComponent<AudioSource>().clip = new AudioClip { name = name, length = 1f };
		root.AddComponent<SoundManager>();
		root.SetActive(true);
	}

	static bool raceRealTime;

	// The device's touch screen on the race HUD: null for other lines, "" once touched, else what
	// the line waits for. A tap waits until its button is shown; a finger held where a button is
	// not shown yet presses it once it shows.
	public static string RaceLine(string line)
	{
		var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0 || parts.Length > 2 || !Enum.TryParse(parts[0], true, out RaceUIScript.Button button) || int.TryParse(parts[0], out _))
			return null;
		bool tap = button == RaceUIScript.Button.Skip || button == RaceUIScript.Button.Nitro;
		if (tap ? parts.Length != 1 : parts.Length != 2 || (parts[1] != "on" && parts[1] != "off")) return null;
		raceRealTime = true;
		var ui = RaceDatabase.instance != null ? RaceDatabase.instance.RaceUI : null;
		if (ui == null) return "no race is shown";
		if (tap && !ui.isDisplayButton(button)) return "the " + button + " button is not shown";
		if (tap) ui.Tap(button);
		else if (parts[1] == "on") ui.Press(button);
		else ui.Release(button);
		return "";
	}

	// While someone plays on the console, a race frame takes its real 1/60 s.
	class RaceClock : MonoBehaviour
	{
		readonly Stopwatch clock = Stopwatch.StartNew();

		void Update()
		{
			if (!raceRealTime) return;
			int wait = (int)(1000.0 / 60 - clock.Elapsed.TotalMilliseconds);
			if (wait > 0) Thread.Sleep(wait);
			clock.Restart();
		}
	}
}
