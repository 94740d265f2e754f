/*
 * An on-screen test panel for driving SoundManager and a NativeSoundPlayer by hand. Start spawns
 * the looping 3D effects as children, plays them, then mutes looping effects. OnGUI redraws every
 * GUI pass: sliders write the master volumes, selection grids pick BGM and SE entries, and buttons
 * call SoundManager or the native player. The label arrays and SoundID arrays are parallel, so
 * each pair must keep the same length and order.
 */
using UnityEngine;


public class TestSound : MonoBehaviour {

	public int bgmIndex;
	public int seIndex;

	private NativeSoundPlayer nsp;

	void Awake() {
		Application.targetFrameRate = 30;
	}


	// Use this for initialization
	void Start() {
		// Each id gets its own object; a null result is skipped, and parenting keeps the objects
		// under this one.
		foreach (SoundManager.SoundID sid in sid3ds) {
			GameObject obj = SoundManager.InstantiateObj(sid);
			if (obj == null) continue;
			obj.transform.parent = transform;
			AudioSource ass = obj.GetComponent<AudioSource>();
			ass.Play();
		}

		// The native BGM buttons below need a NativeSoundPlayer on this same GameObject.
		nsp = this.gameObject.GetComponent<NativeSoundPlayer>();

		// The engine and skid loops just started are muted at once, so they stay silent until a
		// MuteLoopSe(false) button is pressed.
		SoundManager.MuteLoopSe(true, SoundManager.SoundID.NONE);
	}
	
	// Update is called once per frame
	void Update() {
	}


	/// <summary>
	/// Entry i labels bgmSids[i], so "MENU01" at index 3 plays BGM_MENU01.
	/// </summary>
	private static string[] bgmStrs = new string[]{
		"STORY",
		"VS",
		"BOSS",
		"MENU01",
		"MENU02",
		"EX1",
		"EX2",
		"EX3",
		"EX4",
	};
	private static SoundManager.SoundID[] bgmSids = new SoundManager.SoundID[]{
		SoundManager.SoundID.BGM_RACE_STORY,
		SoundManager.SoundID.BGM_RACE_VS,
		SoundManager.SoundID.BGM_RACE_BOSS,
		SoundManager.SoundID.BGM_MENU01,
		SoundManager.SoundID.BGM_MENU02,
		SoundManager.SoundID.BGM_EX1,
		SoundManager.SoundID.BGM_EX2,
		SoundManager.SoundID.BGM_EX3,
		SoundManager.SoundID.BGM_EX4,
	};

	private static string[] seStrs = new string[]{
		"NEXT",
		"IGNITION",
		"COUNTDOWN",
		"ENGINE",
		"SKID",
	};
	private static SoundManager.SoundID[] seSids = new SoundManager.SoundID[]{
		SoundManager.SoundID.SE_NEXT,
		SoundManager.SoundID.SE_IGNITION_START_ENGINE,
		SoundManager.SoundID.SE_SIGNAl_COUNTDOWN,
		SoundManager.SoundID.SE_ENGINE_1P,
		SoundManager.SoundID.SE_DRIFT_SKID_1P,
	};
	/// <summary>
	/// A subset of seSids; only these are instantiated in Start.
	/// </summary>
	private static SoundManager.SoundID[] sid3ds = new SoundManager.SoundID[]{
		SoundManager.SoundID.SE_ENGINE_1P,
		SoundManager.SoundID.SE_DRIFT_SKID_1P,
	};

	void OnGUI() {
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		{
			GUILayout.Label("BGM vol=" + SoundManager.BGMMasterVolume.ToString("F3"));
			SoundManager.BGMMasterVolume = GUILayout.HorizontalSlider(SoundManager.BGMMasterVolume, 0f, 1f);
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		{
			int old = bgmIndex;
			// The index is clamped before use, so an inspector value of 12 shows entry 8; old is
			// 12, so Play fires on the first pass. Five columns lay the nine labels out as rows of
			// 5 and 4.
			bgmIndex = GUILayout.SelectionGrid(Mathf.Min(Mathf.Max(0,bgmIndex),bgmStrs.Length-1), bgmStrs, 5);
			if (old != bgmIndex) {
				SoundManager.Play(bgmSids[bgmIndex]);
			}
			GUILayout.Label("　" + bgmStrs[bgmIndex]);
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		{
			if (GUILayout.Button("StopBGM()")) {
				SoundManager.StopBGM();
			}
			GUILayout.Space(10);
			if (GUILayout.Button("MuteBGM(true)")) {
				SoundManager.MuteBGM(true);
			}
			if (GUILayout.Button("MuteBGM(false)")) {
				SoundManager.MuteBGM(false);
			}
		}
		GUILayout.EndHorizontal();


		GUILayout.Space(20);
		GUILayout.BeginHorizontal();
		{
			GUILayout.Label("SE vol=" + SoundManager.SEMasterVolume.ToString("F3"));
			SoundManager.SEMasterVolume = GUILayout.HorizontalSlider(SoundManager.SEMasterVolume, 0f, 1f);
		}
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		{
			int old = seIndex;
			// All SE labels sit in one row; changing the selection only picks the entry, and
			// Play(SE) plays it.
			seIndex = GUILayout.SelectionGrid(Mathf.Min(Mathf.Max(0,seIndex),seStrs.Length-1), seStrs, seStrs.Length);
			if (old != seIndex) {
			}
			GUILayout.Label("　" + seStrs[seIndex]);
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		{
			if (GUILayout.Button("Play(SE)")) {
				SoundManager.Play(seSids[seIndex]);
			}
			if (GUILayout.Button("Stop(SE)")) {
				SoundManager.Stop(seSids[seIndex], 0f);
			}
			if (GUILayout.Button("MuteLoopSe(true)")) {
				SoundManager.MuteLoopSe(true, SoundManager.SoundID.NONE);
			}
			if (GUILayout.Button("MuteLoopSe(false)")) {
				SoundManager.MuteLoopSe(false, SoundManager.SoundID.NONE);
			}
			// Mutes and unmutes in the same click.
			if (GUILayout.Button("MuteLoopSe(true->false)")) {
				SoundManager.MuteLoopSe(true, SoundManager.SoundID.NONE);
				SoundManager.MuteLoopSe(false, SoundManager.SoundID.NONE);
			}
		}
		GUILayout.EndHorizontal();


		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		{
			if (GUILayout.Button("BGM_RACE1")) {
				// These bypass SoundManager, passing a .caf path under SoundRes with the same true
				// and 1f arguments.
				nsp.Play("SoundRes/BGM_RACE1.caf", true, 1f);
			}
			if (GUILayout.Button("BGM_RACE2")) {
				nsp.Play("SoundRes/BGM_RACE2.caf", true, 1f);
			}
			if (GUILayout.Button("BGM_BOSS")) {
				nsp.Play("SoundRes/BGM_BOSS.caf", true, 1f);
			}
			if (GUILayout.Button("BGM_MENU01")) {
				nsp.Play("SoundRes/BGM_MENU01.caf", true, 1f);
			}
			if (GUILayout.Button("BGM_MENU02")) {
				nsp.Play("SoundRes/BGM_MENU02.caf", true, 1f);
			}
		}
		GUILayout.EndHorizontal();
	}
}
