// The start program plays the engine's and the device's part. This file stands in for the scene file
// of the in-game test suite: ValvanorTestSuite with the game root as its prefab (recreated between
// tests) and the test cases as children, in the order they run. The cases that never call Success
// (AssetBundlePackageLoad and GarageManager can only call Fail) are held inactive, as the suite skips
// inactive children.
// SuiteReport shows on the console what the editor would show of the run.
using System;
using UnityEngine;

public static partial class PlayerScenes
{
	public static void TestSuite()
	{
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		var root = Child(prefabs, "GARRIREXRacing");
		root.AddComponent<GARRIREXRacing>();

		// Built inactive, so the suite wakes once its children are there.
		var go = new GameObject("ValvanorTestSuite");
		go.SetActive(false);
		go.AddComponent<ValvanorTestSuite>().garrirexRacing = root;
		var report = new GameObject("SuiteReport").AddComponent<SuiteReport>();
		report.cases = new ValvanorTestCase[]
		{
			Case<ValvanorLocalSaveDataTest>(go, true),
			Case<ValvanorAssetBundleVersionCheckTest>(go, true),
			Case<ValvanorHttpWebRequestTest>(go, true),
		};
		Case<ValvanorAssetBundlePackageLoadTest>(go, false);
		Case<ValvanorGarageManagerTest>(go, false);
		Case<ValvanorPartsLocalTimeCalcTest>(go, false);
		Case<ValvanorWebServiceTest>(go, false);
		go.SetActive(true);
	}

	static T Case<T>(GameObject suite, bool active) where T : ValvanorTestCase
	{
		var go = Child(suite, typeof(T).Name);
		go.SetActive(active);
		return go.AddComponent<T>();
	}
}

// Prints each case of the suite as it starts and ends, and how the run ends.
public class SuiteReport : MonoBehaviour
{
	public static Action<string> Output = Console.WriteLine;
	public ValvanorTestCase[] cases;
	int shown;
	bool started, done;

	void Update()
	{
		if (done) return;
		if (shown < cases.Length && !started && (cases[shown].gameObject.activeSelf || cases[shown].isFinished))
		{
			started = true;
			Output?.Invoke("suite> run " + cases[shown].name);
		}
		if (!started || !cases[shown].isFinished) return;
		bool failed = cases[shown].isFailed;
		Output?.Invoke("suite> " + cases[shown].name + (failed ? " failed" : " succeeded"));
		shown++;
		started = false;
		if (failed) Output?.Invoke("suite> stopped: " + (cases.Length - shown) + " case(s) not run");
		else if (shown == cases.Length) Output?.Invoke("suite> all " + shown + " case(s) succeeded");
		done = failed || shown == cases.Length;
	}
}
