/*
 * Runs the pre-race phase: it attaches the ready camera to the player car, lets its intro
 * animation play, and then counts down to the start. By default (`awaitSkipAlways` is true), and
 * always in a tutorial, the countdown waits for the player to press Skip. Otherwise it begins once
 * the camera animation time runs out. `Update` then counts `readyTime` down, shows the 3-2-1
 * panels and any tutorial messages, and hands control to `RaceControllerRunningScript` when the
 * time reaches zero.
 */
using UnityEngine;
using P31RestKit;

public class RaceControllerReadyScript : RaceControllerComponent
{
	protected const float StartReadyTime = 5.0f;
	protected const float StartTutorialTime = 8.0f;

	protected float readyTime;
	protected float animTime;
	int countDown;
	bool prevInCoundDown;
	StartCameraOffsetScript camScr;
	bool skipped;
	
	public static bool awaitSkipAlways = true;
	public static bool awaitSkipInLoop = true;
	
	/// <summary>
	/// True in a test drive only for stage 10; otherwise it follows the story's tutorial flag, and
	/// it is false when no race parameter or story is set.
	/// </summary>
	public static bool isTutorial
	{
		get 
		{
			if(GARRIREXRacing.instance == null || GARRIREXRacing.instance.nextRaceParameter == null)
			{
				return false;
			}
			if(GARRIREXRacing.isTestDrive)
			{
				return GARRIREXRacing.instance.nextRaceParameter.stageId == 10;
			}
			else if(GARRIREXRacing.instance.nextRaceParameter.story == null)
			{
				return false;
			}
			else
			{
				return GARRIREXRacing.instance.nextRaceParameter.story.isTutorial;
			}
		}
	}
	
	override public void OnEnable()
	{
		skipped = false;
		if(isTutorial)
		{
			// The tutorial gets 13 seconds: 4 seconds for the first message (above 9), 4 for the
			// second (above 5), then the normal countdown.
			readyTime = 13.0f;
		}
		else
		{
			readyTime = StartReadyTime;
		}
		
		foreach(GameObject o in db.raceCameras)
		{
			Camera c = o.GetComponent<Camera>();
			if(c == null)
			{
				continue;
			}
			if(c.name == "ReadyCamera")
			{
				Vector3 trans = o.transform.localPosition;
				Quaternion rotate = o.transform.localRotation;
				// Reparenting changes the local transform, so the saved local position and
				// rotation are restored to keep the same offset, now relative to the car.
				o.transform.parent = db.playerCar.transform;
				o.transform.localPosition = trans;
				o.transform.localRotation = rotate;
				db.mainCamera = c;
				camScr = o.GetComponent<StartCameraOffsetScript>();
				if(camScr != null)
				{
					animTime = camScr.GetAnimationLength();
				}

				break;
			}
		}

		db.RaceUI.ScreenFadeIn(RaceUIScript.FadeLevel.BackStartGoal, 1);
		db.RaceUI.displayButton(RaceUIScript.Button.Skip, true);
		db.RaceUI.enableButton(RaceUIScript.Button.Skip, true);

	}
	
	
	
	override public void Update () 
	{
		// This checks for the first frame of the countdown, so the race HUD is shown and Skip is
		// hidden only once.
		bool inCountDown = inCoundDown();
		if(!prevInCoundDown && inCountDown)
		{
			db.RaceUI.displayButton(RaceUIScript.Button.Accel, true);
			db.RaceUI.displayTachoMeter(true);
			db.RaceUI.displayRaceTime(true);
			db.RaceUI.displayEnemyInfo(true);
			CarScript playerCar = db.playerCar.GetComponent<CarScript>();
			if(playerCar != null)
			{
				db.RaceUI.setupTachoMeterWarningLamp(playerCar.rocketStartMinRpm, playerCar.rocketStartMaxRpm);
				
				// Nitro初期化
				db.RaceUI.initNitro(playerCar.nitroRemainingCount, playerCar.nitroTime);
				
			}
			
			foreach(GameObject guidLine in db.driftGuideLineList)
			{
				guidLine.SetActive(true);
			}
			db.RaceUI.displayButton(RaceUIScript.Button.Skip, false);
			db.RaceUI.enableButton(RaceUIScript.Button.Skip, false);

		}
		prevInCoundDown = inCountDown;
		
		if(animTime > 0.0f)
		{
			animTime -= Time.deltaTime;
		}
		else if(inCountDown)
		{
			// `animTime` is zero or below here, so any overshoot past zero is also taken from
			// `readyTime`. For example, with `animTime` at -0.02 and a delta of 0.016, `readyTime`
			// drops by 0.036.
			readyTime = Mathf.Max(readyTime - (Time.deltaTime - animTime), 0);
			animTime = 0f;
		}
		
		// Skipping ends the camera animation at once by jumping to the start camera and zeroing
		// `animTime`.
		if(!inCountDown && db.RaceUI.isOnButton(RaceUIScript.Button.Skip))
		{
			skipped = true;
			if(camScr != null)
			{
				camScr.ChangeToStartCamera();
			}
			animTime = 0f;
		}
		

		if (inCountDown)
		{
			if (readyTime <= 0)
			{
				SoundManager.Play(SoundManager.SoundID.SE_SIGNAL_START);

				// Setting `raceStarted` before switching state lets the running phase see the race
				// as live.
				db.raceStarted = true;
				db.RaceUI.displayButton(RaceUIScript.Button.Accel, false);
				db.RaceUI.SetStartPanel(RaceUIScript.Start.StartGo);
				
				ChangeNext<RaceControllerRunningScript>();	

				foreach(GameObject o in db.raceCameras)
				{
					Camera c = o.GetComponent<Camera>();
					if(c == null)
					{
						continue;
					}
				}
				
				
			}
			else
			{
				if(isTutorial)
				{
					if(readyTime > 9f)
					{
						db.RaceUI.displayTutorialMessage(true);
						db.RaceUI.setTutorialMessage(0);
					}
					else if(readyTime > 5f)
					{
						db.RaceUI.displayTutorialMessage(true);
						db.RaceUI.setTutorialMessage(1);
						db.RaceUI.displayTutorialArrowTopRight(true);
					}
					else
					{
						db.RaceUI.displayTutorialMessage(false);
						db.RaceUI.displayTutorialArrowTopRight(false);
						
					}
				}
				
				
				bool plaingStartSignal = false;
				// `countDown` remembers the last panel shown, so each panel and beep fires once
				// even though `readyTime` stays inside a band for many frames.
				if (readyTime <= 1)
				{
					if (countDown != 1)
					{
						db.RaceUI.SetStartPanel(RaceUIScript.Start.Start1);
						countDown = 1;
						plaingStartSignal = true;
					}
				}
				else if (readyTime <= 2)
				{
					if (countDown != 2)
					{
						db.RaceUI.SetStartPanel(RaceUIScript.Start.Start2);
						countDown = 2;
						
						plaingStartSignal = true;
					}
				}
				else if(readyTime <= 3)
				{
					if (countDown != 3)
					{
						db.RaceUI.SetStartPanel(RaceUIScript.Start.Start3);
						countDown = 3;
						
						plaingStartSignal = true;
					}
				}
				
				if(plaingStartSignal)
				{
					SoundManager.Play(SoundManager.SoundID.SE_SIGNAl_COUNTDOWN);
				}
				
			}
		}
	}
	
	bool inCoundDown()
	{
		// With skip-waiting on, only a Skip press starts the countdown; otherwise it starts once
		// the camera animation has run out.
		if(awaitSkipAlways || isTutorial)
		{
			return skipped;
		}
		return (animTime <= 0);
	}
	
}
