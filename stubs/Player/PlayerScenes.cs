// The start program plays the engine's and the device's part. This file stands in for the game's
// scene files: each builder creates the objects and references of one scene that the code looks up
// or that the scene would wire. Tests use the same builders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class PlayerScenes
{
	// The scenes the Player can load, by the name Application.LoadLevel uses. One line adds a scene.
	static readonly (string name, Action build)[] scenes =
	{
		("Boot", Boot),
		("TitleLogo", TitleLogo),
		("OutGame", OutGame),
		("Race", Race),
	};

	public static void RegisterAll()
	{
		foreach (var (name, build) in scenes) EngineHost.RegisterScene(name, build);
		foreach (var (name, build) in debugScenes) EngineHost.RegisterScene(name, build);
	}

	// First scene: the game root (its services stay for the whole run) and the script that moves on.
	public static void Boot()
	{
		new GameObject("GARRIREXRacing").AddComponent<GARRIREXRacing>();
		new GameObject("Boot").AddComponent<BootScript>();
	}

	public static void TitleLogo()
	{
		new GameObject("TitleLogo").AddComponent<TitleLogoScript>();
	}

	// Section scripts by the WebController child they sit on.
	static readonly Dictionary<string, Type[]> sectionScripts = new Dictionary<string, Type[]>
	{
		{ "Title", new[] { typeof(HCTitleScript), typeof(HCUserRegistScript), typeof(HCAssetDownloadScript) } },
		{ "MainPage", new[] { typeof(HCApiCallScript) } },
		{ "MainPage/Battle", new[] { typeof(HCBattlePageScript), typeof(HCVSBattleScript), typeof(HCWeekMissionScript) } },
		{ "MainPage/Garage", new[] { typeof(HCGarageScript), typeof(HCCarBoxScript), typeof(HCCarDressUpScript), typeof(HCCarGradeUpScript),
			typeof(HCPartsPowerUpScript), typeof(HCSellCarScript), typeof(HCSellPartsScript), typeof(HCTuneUpScript) } },
		{ "MainPage/Option", new[] { typeof(HCOptionScript) } },
		{ "MainPage/Avatar", new[] { typeof(HCSelectAvatarScript) } },
		{ "MainPage/BuyHistory", new[] { typeof(HCBuyHistoryScript) } },
	};

	// The menus: the web view and its message dispatcher (both kept across scenes), a main camera,
	// the sound manager, WebController with its sections, and OutGameScript.
	public static void OutGame()
	{
		new GameObject("UIWebView").AddComponent<UIWebViewScript>();
		new GameObject("UIManager").AddComponent<UIManagerScript>();
		var camera = new GameObject("Main Camera");
		camera.AddComponent<Camera>();
		camera.tag = "MainCamera";
		SoundManagerObject();

		var root = new GameObject("WebController");
		root.AddComponent<WebSoundResourceScript>();
		var web = root.AddComponent<WebController>();

		// Sections, named after WebController.Scene; scenes after Maintenance sit under MainPage.
		var mainPage = Child(root, "MainPage");
		foreach (WebController.Scene scene in Enum.GetValues(typeof(WebController.Scene)))
		{
			if (scene == WebController.Scene.None) continue;
			Child((int)scene > 4 ? mainPage : root, scene.ToString());
		}

		// The always-active child with the scripts WebController and the sections are wired to.
		var always = Child(root, "_");
		var tutorial = always.AddComponent<HCTutorialScript>();
		always.AddComponent<HCTransferScript>();
		var myCarActivate = always.AddComponent<HCMyCarActivateTimeScript>();
		Wire(web, "gasolineScript", always.AddComponent<HCGasolineScript>());
		Wire(web, "carsActivateScript", always.AddComponent<HCCarsActivateScript>());
		Wire(web, "myCarActivateScript", myCarActivate);
		Wire(web, "storyScript", always.AddComponent<HCStoryScript>());
		Wire(web, "mainPageScript", always.AddComponent<HCMainPageScript>());
		Wire(web, "tutorialScript", tutorial);
		always.AddComponent<HCUseItemScript>();

		// Each section wakes once here, so its page events stay registered for the object's life.
		foreach (var kv in sectionScripts)
		{
			var go = root.transform.Find(kv.Key).gameObject;
			foreach (var type in kv.Value) go.AddComponent(type.FullName);
		}
		Wire(root.GetComponentInChildren<HCBattlePageScript>(), "garageScript", root.GetComponentInChildren<HCGarageScript>());
		Wire(root.GetComponentInChildren<HCGarageScript>(), "carsActivateScript", root.GetComponentInChildren<HCCarsActivateScript>());
		Wire(root.GetComponentInChildren<HCTuneUpScript>(), "mycarActivateTimeScript", myCarActivate);
		foreach (Transform child in root.transform)
		{
			child.gameObject.SetActive(false);
		}
		Wire(web, "prefabViewCarUI", ViewCarUIPrefab());

		new GameObject("OutGame").AddComponent<OutGameScript>();
	}

	// A prefab: kept under an inactive holder, so only its instance wakes.
	static GameObject ViewCarUIPrefab()
	{
		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		var ui = Child(holder, "ViewCarUI");
		ui.AddComponent<UIRoot>();
		Child(ui, "Camera").AddComponent<Camera>();
		var label = Child(ui, "CarName");
		label.AddComponent<UILabel>();
		var script = ui.AddComponent<ViewCarUIScript>();
		Wire(script, "buttonObject", Child(ui, "BackButton"));
		Wire(script, "carNameLabelObject", label);
		return ui;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// Sets a serialized field, as the scene file would.
	static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}
}
