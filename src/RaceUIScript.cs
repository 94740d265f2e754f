/*
 * Keeps the HUD's display state and writes what it shows to the log; most setters have empty
 * bodies. Button input lives in three maps keyed by Button: held is written by Press, Release and
 * Tap, displayed by displayButton, and enabledButtons by enableButton. isOnButton reads all three,
 * with different defaults for buttons that were never set. A Tap is undone in LateUpdate, so only
 * code that runs earlier in the same frame sees the tapped button as held.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The race HUD: loading panel, profiles, countdown, tacho meter, nitro, steering wheel (the drift
/// button), checkpoint gaps, drift ratings and the goal banner. It logs what it shows as `race> ...` lines; the buttons
/// are pressed and released by the touch screen through Press/Release (a tap lasts one frame).
/// </summary>
public class RaceUIScript : MonoBehaviour
{
	public enum FadeLevel
	{
		/// <summary>
		/// This is the only fade level there is.
		/// </summary>
		BackStartGoal,
	}

	public enum Button
	{
		Skip,
		Accel,
		Nitro,
		Drift,
	}

	public enum Start
	{
		Start3,
		Start2,
		Start1,
		StartGo,
	}

	public enum EvalDrift
	{
		None,
		Early,
		Good,
		Excellent,
		Ultimate,
		Late,
	}

	/// ゴールパネルのスプライト(spriteNamesと同じ順)
	public enum Goal
	{
		Win,
		Lose,
	}

	public enum DistanceUnit
	{
		Mile,
		Kilometer,
	}

	public class UserProfile
	{
		public string userName;
		public Texture2D avatarIcon;
		public int driverLevel;
		public string achievementName;
		public string carName;
		public string makerName;
		public int carRP;
		public int carRarity;
	}

	public UIGoalPanelScript goalPanel;

	// 表示状態
	public UserProfile enemyProfile { get; private set; }
	public bool isSteeringWheel { get; private set; }
	/// <summary>
	/// This holds the last countdown step that SetStartPanel received.
	/// </summary>
	public Start startPanel { get; private set; }
	public EvalDrift lastDrift { get; private set; }
	public float lastDriftDiff { get; private set; }
	/// <summary>
	/// Makes enableUseNitro log once per use. disableUseNitro clears it.
	/// </summary>
	bool isUseNitro;

	readonly Dictionary<Button, bool> displayed = new Dictionary<Button, bool>();
	readonly Dictionary<Button, bool> enabledButtons = new Dictionary<Button, bool>();
	readonly Dictionary<Button, bool> held = new Dictionary<Button, bool>();
	/// <summary>
	/// These are the buttons pressed by Tap that LateUpdate must release at the end of the frame.
	/// </summary>
	readonly List<Button> tapped = new List<Button>();

	public static string GetAvatarIconURLFullPath(string avatarIconPath)
	{
		// Plain string concatenation. For example, an avatarIconPath of "a/b.png" is simply
		// appended to the webView base.
		return GARRIREXRacingServerPath.webView + avatarIconPath;
	}

	#region touch
	public void Press(Button button)
	{
		held[button] = true;
	}

	public void Release(Button button)
	{
		held[button] = false;
	}

	/// 押して、このフレームの終わりに離す
	public void Tap(Button button)
	{
		held[button] = true;
		tapped.Add(button);
	}

	void LateUpdate()
	{
		// Every tapped button is released here, even if Press was called for it later in the same
		// frame.
		foreach (Button button in tapped)
		{
			held[button] = false;
		}
		tapped.Clear();
	}
	#endregion

	#region buttons
	public void displayButton(Button button, bool display)
	{
		displayed[button] = display;
	}

	public void enableButton(Button button, bool enable)
	{
		enabledButtons[button] = enable;
	}

	public bool isDisplayButton(Button button)
	{
		// ドリフトボタンはハンドル
		return (button == Button.Drift) ? isSteeringWheel : Get(displayed, button, false);
	}

	/// 表示中で有効なボタンが押されている
	public bool isOnButton(Button button)
	{
		// A button counts as on only when it is held, displayed and enabled. Enabled defaults to
		// true and displayed to false, so a button that was never set up reads as off until
		// displayButton shows it.
		return Get(held, button, false) && isDisplayButton(button) && Get(enabledButtons, button, true);
	}

	static bool Get(Dictionary<Button, bool> dic, Button button, bool def)
	{
		bool value;
		// A missing key gives the default def instead of throwing KeyNotFoundException.
		return dic.TryGetValue(button, out value) ? value : def;
	}
	#endregion

	#region loading
	public void ScreenFadeOut(FadeLevel level, float time) {}
	public void ScreenFadeIn(FadeLevel level, float time) {}
	public void displayLoadingPanel(bool display) {}
	public void setLoadingProgressBar(float rate) {}
	public void setLoadingSubProgressBar(float rate) {}
	public void displayLoadingSubProgressBar(bool display) {}
	public void InitText() {}

	public void SetUserProfileInfo(UserProfile player, UserProfile enemy, GARRIREXRacing.NextRaceParameter.PlayerSide side)
	{
		enemyProfile = enemy;
		// Both profiles are dereferenced, so a null player or enemy throws here.
		Debug.Log("race> " + player.userName + " (" + player.carName + ") vs " + enemy.userName + " (" + enemy.carName + ")");
	}
	#endregion

	#region HUD
	public void displayTachoMeter(bool display) {}
	public void displayRaceTime(bool display) {}
	public void displayEnemyInfo(bool display) {}
	public void setupTachoMeterWarningLamp(float minRpm, float maxRpm) {}
	public void initNitro(int count, float time) {}

	public void SetStartPanel(Start start)
	{
		startPanel = start;
		// Start3, Start2 and Start1 have the values 0, 1 and 2, so they log "3", "2" and "1";
		// StartGo logs "GO".
		Debug.Log("race> " + ((start == Start.StartGo) ? "GO" : (3 - (int)start).ToString()));
	}

	public void displayTutorialMessage(bool display) {}
	public void setTutorialMessage(int no) {}
	public void displayTutorialArrowTopRight(bool display) {}

	public void displaySteeringWheel(bool display)
	{
		isSteeringWheel = display;
	}

	public void displayNavigation(bool display) {}
	public void updateSteeringWheel(float degrees) {}

	public void enableUseNitro(int count, float remaining)
	{
		if (!isUseNitro)
		{
			Debug.Log("race> nitro");
		}
		isUseNitro = true;
	}

	public void disableUseNitro(int count)
	{
		isUseNitro = false;
	}

	public void successRocketStart()
	{
		Debug.Log("race> rocket start");
	}

	public void SetCheckPointTimeDiff(float seconds)
	{
		// The format always shows a sign and two decimals: 1.234 logs "+1.23", -0.5 logs "-0.50",
		// and zero logs "+0.00".
		Debug.Log("race> checkpoint " + seconds.ToString("+0.00;-0.00") + "s");
	}

	public void updateCarPosition(float rate) {}

	public void SetDriftDiff(float dist, EvalDrift drift)
	{
		lastDrift = drift;
		lastDriftDiff = dist;
		// With one decimal and a sign, -1.2 logs as "-1.2" and 0.4 as "+0.4".
		Debug.Log("race> drift " + drift + " " + dist.ToString("+0.0;-0.0") + "m");
	}

	public void displayGoal(Goal goal)
	{
		Debug.Log("race> goal " + goal);
		if (goalPanel != null)
		{
			goalPanel.displaySprite(goal);
			goalPanel.StartTween();
		}
	}

	public bool isGoalTween()
	{
		// Without a goalPanel this is always false, so the goal phase loads OutGame in its first
		// Update.
		return goalPanel != null && goalPanel.isTween();
	}
	#endregion
}
