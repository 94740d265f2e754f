// The start program plays the engine's and the device's part. This file stands in for the debug
// scenes: each is one object with its screen script on it, with the game
// root where the screen uses GARRIREXRacing.service; and for the touch screen on what OnGUI draws
// ("gui> ..." lines; "click LABEL", "toggle LABEL", "slide N VALUE", "pick ENTRY", "type TEXT"),
// with "scene NAME" to open a scene by name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class PlayerScenes
{
	// The debug scenes, by the name --scene or "scene NAME" opens. One line adds a scene.
	static readonly (string name, Action build)[] debugScenes =
	{
		("ValvanorAchievementTest", () => Screen<ValvanorAchievementTest>(true).achievements = new[] { new ValvanorAchievementTest.Achievement("Placeholder", "ios.placeholder", "android.placeholder", "android.dev.placeholder") }),
		("ValvanorAdvertiseTest", () => Screen<ValvanorAdvertiseTest>(true)),
		("ValvanorAssetBundleInstallTest", () => Screen<ValvanorAssetBundleInstallTest>(true)),
		("ValvanorFacebookEventTest", () => Screen<ValvanorFacebookEventTest>(false)),
		("ValvanorInGameStoreTest", () => Screen<ValvanorInGameStoreTest>(true)),
		("ValvanorNetiveLibTest", () => Screen<ValvanorNetiveLibTest>(false)),
		("ValvanorNotificationTest", () => Screen<ValvanorNotificationTest>(true)),
		("MainMenuScript", () => Screen<MainMenuScript>(true)),
		("TestSound", TestSound),
		("cyrerenTest2", CyrerenTest2),
		("ValvanorTestSuite", TestSuite),
	};

	// The screen on an object named after it; the game root first where the screen uses it (a root
	// kept from an earlier scene stays the one root).
	static T Screen<T>(bool gameRoot) where T : MonoBehaviour
	{
		if (gameRoot) new GameObject("GARRIREXRacing").AddComponent<GARRIREXRacing>();
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}

	// The sound board: the sound manager with its sources, and the native player beside the screen.
	static void TestSound()
	{
		SoundManagerObject();
		var go = new GameObject("TestSound");
		go.AddComponent<NativeSoundPlayer>();
		go.AddComponent<TestSound>();
	}

	// The character-code test: the web view and the label the screen writes to.
	static void CyrerenTest2()
	{
		new GameObject("UIWebView").AddComponent<UIWebViewScript>();
		var label = new GameObject("Label").AddComponent<UILabel>();
		Wire(new GameObject("cyrerenTest2").AddComponent<cyrerenTest2>(), "labelText", label);
	}

	// A console line for a debug scene: "scene NAME", or a touch on what OnGUI draws. Null for other
	// lines; "" once done; else what the line waits for.
	public static string DebugLine(string line)
	{
		if (line.StartsWith("scene "))
		{
			if (EngineHost.GuiTouchPending) return "the screen has not answered the last touch";
			string name = line.Substring(6).Trim();
			if (scenes.Concat(debugScenes).Any(s => s.name == name)) Application.LoadLevel(name);
			else Console.WriteLine("player> no scene '" + name + "'; debug scenes: " + string.Join(", ", debugScenes.Select(s => s.name)));
			return "";
		}
		return EngineHost.GuiInput(line);
	}

	static string shownGui = "";
	static int adjustShown, facebookShown, twitterShown, playGamesShown;

	// After a frame: what OnGUI drew, when it changed, what the ad and Facebook SDKs were sent, and
	// what the Facebook, Twitter and Play Games stand-ins showed the user.
	public static void ShowDebug()
	{
		string gui = string.Join("  ", EngineHost.GuiControls);
		if (gui != shownGui && gui.Length > 0) Console.WriteLine("gui> " + gui);
		shownGui = gui;
		ShowNew("adjust> ", Adjust.Tracked, ref adjustShown);
		ShowNew("facebook> ", FacebookAndroid.LoggedEvents, ref facebookShown);
		ShowNew("twitter> ", TwitterAndroid.Shown, ref twitterShown);
		ShowNew("playgames> ", GooglePlayGames.PlayGamesPlatform.Shown, ref playGamesShown);
	}

	// The lines added since the last frame.
	static void ShowNew(string prefix, List<string> lines, ref int shown)
	{
		for (; shown < lines.Count; shown++) Console.WriteLine(prefix + lines[shown]);
	}
}
