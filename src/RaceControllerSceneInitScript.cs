/*
 * Runs the race scene's loading sequence as a per-frame state machine. Update calls whichever step
 * method is stored in updateFunction. Each step either moves on at once or starts an async request
 * whose callback picks the next step or StateError. The order is: asset bundle path, version
 * check, BGM, text, stage and cameras, player car, enemy car, both avatar icons, UI profiles, the
 * server race-start call, then handing off to RaceControllerReadyScript. Each completed step
 * raises loadingStep, which drives the progress bar, while Update also shows asset bundle download
 * progress as a sub-bar.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using JalvoDex.Protocol;

public class RaceControllerSceneInitScript : RaceControllerComponent
{
	/// <summary>
	/// The current state. A null value runs nothing, which is how a step keeps itself from being
	/// re-entered while its request is pending; the empty Wait methods do the same job.
	/// </summary>
	delegate void UpdateFunction();
	UpdateFunction updateFunction;

	Texture2D playerAvatarIcon;
	Texture2D enemyAvatarIcon;

	public GameObject CubemapCamerasPrefab;

	protected StageScript instanceStageScript;

	/// <summary>
	/// A full run through every step raises loadingStep 11 times. A test drive skips the server
	/// call and stops at 10.
	/// </summary>
	int MAX_LOADING_STEP = 11;
	/// <summary>
	/// Filled in just before switching to StateError, which passes it as an int to the error
	/// dialog.
	/// </summary>
	AsyncRequestError lastError = AsyncRequestError.None;
	float loadingTime;
	float loadingRatio;
	int _loadingStep;
	int loadingStep
	{
		get {return _loadingStep;}
		// Clamps the step to MAX_LOADING_STEP and sets the bar to step/11. For example, step 3
		// gives about 0.273. If RaceUI is null, loadingRatio keeps its old value too, not only the
		// bar.
		set
		{
			_loadingStep = value;
			_loadingStep = System.Math.Min(_loadingStep, MAX_LOADING_STEP);
			if (db.RaceUI != null)
			{
				loadingRatio = (1f / MAX_LOADING_STEP) * _loadingStep;
				db.RaceUI.setLoadingProgressBar(loadingRatio);
			}
		}
	}

	/// <summary>
	/// True while an asset bundle download reports progress strictly between 0 and 1. Update uses
	/// it to tell that a download it was showing has just finished.
	/// </summary>
	bool isSubProgressDisplay;

	/// <summary>
	/// Set when the enemy's ghost data fails to import. It is sent with whichever race-start
	/// request StateRaceStart makes.
	/// </summary>
	bool isGhostDataBroken = false;

	// ----------------------------------------------------------------------------
	void SetInitPathTransform(GameObject obj, string pathName, float rate)
	{
		// Puts the object at the given rate along the path (side offset 0) and turns it to face
		// along the path's slope there. If the path is not found, the transform is left as it is.
		PathScript path = PathScript.GetPath(pathName);
		if (path == null)
		{
			return;
		}
		obj.transform.position = path.GetPoint(rate, 0.0f);
		Vector3 slope = path.GetSlope(rate).normalized;
		Quaternion quat = Quaternion.LookRotation(slope);
		obj.transform.rotation = quat;
	}
	// ----------------------------------------------------------------------------
	void SetupCar(GameObject obj, string pathName, RaceParameter raceParam
		, int driftUltimateProbability, int ai_level, int nitro_odds, int nitroNum)
	{
		// Configures a spawned car for racing: part scaling, AI and nitro settings, lighting, the
		// path-following component, start placement, and boost, drift, cornering and nitro tuning
		// taken from raceParam. A null object is ignored, and nothing past the part scaling
		// happens without a CarScript.
		if (obj == null)
		{
			return;
		}

		SetupAntiPakatsuki(obj);

		CarScript carScript = obj.GetComponent<CarScript>();
		if (carScript != null)
		{
			carScript.aiLevel = ai_level;
			carScript.aiNitroOdds = nitro_odds;

			CarLighting ligting = obj.AddComponent<CarLighting>();
			ligting.CreateCarLight();

			CarMoveRaceScript carMove = obj.AddComponent<CarMoveRaceScript>();
			carMove.pathName = pathName;
			carScript.enableEngineSound = true;

			RaceCarInformation raceCarInfo = obj.GetComponent<RaceCarInformation>();
			if (raceCarInfo != null)
			{
				raceCarInfo.path = PathScript.GetPath(pathName);
				raceCarInfo.ultimateProbability = driftUltimateProbability;
				raceCarInfo.JustPosIndicator_Init();
			}

			// The start rate is pulled back by the nose offset converted to a path fraction. For
			// example, startPosRate 0.1, noseOffset 5 and spline length 1000 give 0.095, which is
			// then clamped to 0..1. The length check avoids dividing by zero. Without
			// RaceCarInformation the car is placed at rate 0.
			float startRate = 0;
			if (raceCarInfo != null)
			{
				startRate = raceCarInfo.startPosRate;
				PathScript path = PathScript.GetPath(pathName);
				if (path != null && path.centerSpline.Length != 0f)
				{
					startRate -= carScript.noseOffset / path.centerSpline.Length;
				}
				startRate = Mathf.Clamp(startRate, 0f, 1f);
				raceCarInfo.InitInformation(startRate, carScript.CalcNoseOffset(startRate, 0f, 0f));
			}
			SetInitPathTransform(obj, pathName, startRate);

			carScript.rocketStartNitroTime = raceParam.rocketStartNitroTime;
			// The level coefficient is dashLevel/dashLevelMax, clamped to 0..1; for example, 3 of
			// 10 gives 0.3. A max of 0 means full strength (1). The same pattern is used for
			// cornering and nitro below.
			if (raceParam.dashLevelMax != 0)
			{
				carScript.dashLevelCoeff = Mathf.Clamp01((float)carScript.dashLevel / (float)raceParam.dashLevelMax);
			}
			else
			{
				carScript.dashLevelCoeff = 1f;
			}
			if (raceParam.dashLevelMax != 0)
			{
				// Interpolates the rocket-start boost by dash level. For example, a min of 10, a
				// max of 20 and a coefficient of 0.3 give 13. With no max defined, the top speed
				// is used, matching a coefficient of 1.
				carScript.rocketStartAddSpeed = Mathf.Lerp(raceParam.rocketStartNitroSpeedMin, raceParam.rocketStartNitroSpeedMax, carScript.dashLevelCoeff);
			}
			else
			{
				carScript.rocketStartAddSpeed = raceParam.rocketStartNitroSpeedMax;
			}
			carScript.rocketStartFailedNitroRate = raceParam.rocketStartFailedNitroRate;

			carScript.driftMiniNitroTime = raceParam.driftMiniNitroTime;
			carScript.driftMiniNitroAddSpeed = raceParam.driftMiniNitroAddSpeed;
			carScript.driftUltimateAddSpeed = raceParam.driftUltimateAddSpeed;
			carScript.driftUltimateProbability = driftUltimateProbability;
			carScript.driftRatingAtJust = raceParam.driftRatingAtJust;
			carScript.driftRatingAtExcellent = raceParam.driftRatingAtExcellent;
			carScript.driftRatingAtGood = raceParam.driftRatingAtGood;

			if (raceParam.corneringLevelMax != 0)
			{
				carScript.corneringAbility = Mathf.Clamp01((float)carScript.corneringLevel / (float)raceParam.corneringLevelMax);
			}
			else
			{
				carScript.corneringAbility = 1f;
			}
			carScript.sideOffsetSpeedCoeff = raceParam.sideOffsetSpeedCoeff;

			carScript.nitroTime = raceParam.nitroTime;
			if (raceParam.nitroLevelMax != 0)
			{
				carScript.nitroLevelCoeff = Mathf.Clamp01((float)carScript.nitroLevel / (float)raceParam.nitroLevelMax);
			}
			else
			{
				carScript.nitroLevelCoeff = 1f;
			}
			// Nitro acceleration is scaled by the nitro level coefficient. For example, 50 at a
			// coefficient of 0.5 gives 25.
			carScript.nitroAccelerationMs = raceParam.nitroAccelerationMs * carScript.nitroLevelCoeff;
			carScript.nitroOverSpeed = raceParam.nitroOverSpeed;

			carScript.nitroRemainingCount = nitroNum;
			
			carScript.startWheelSpinRate = raceParam.startWheelSpinRate;
			carScript.courseOutBrake = raceParam.courseOutBrake;
			carScript.driftBrake = raceParam.driftBrake;

			CarFactoryService.setRenderQueues(obj, null);	//ライブ計画にてエフェクトオフのため
		}
	}

	void SetupAntiPakatsuki(GameObject carObject)
	{
		// Without a part named Chassis, nothing is changed.
		var chassis = UtilValsarel.FindPartByName(carObject, "Chassis");
		if (chassis == null)
		{
			return;
		}
		// Checks the chassis and all of its active descendants. Only transforms whose
		// chassis-local z lies within ±0.5 are considered.
		Transform[] trans = chassis.GetComponentsInChildren<Transform>(false);
		foreach (var tra in trans)
		{
			Vector3 pos = chassis.transform.InverseTransformPoint(tra.position);
			if (Mathf.Abs(pos.z) > 0.5f)
			{
				continue;
			}
			// A value of -1 means no name pattern matched, so that transform's scale is left
			// alone.
			float scaleZ = -1;
			if (CarFactoryService.NumberPlateRegex.IsMatch(tra.name))
			{ //ナンバー、ディールだけでいいみたいだが・・・
				scaleZ = 1.0002f;
			}
			else if (CarFactoryService.AlphaitaRegex.IsMatch(tra.name))
			{ //アルファベット、数字シート
				scaleZ = 1.0002f;
			}
			else if (CarFactoryService.AdditaRegex.IsMatch(tra.name))
			{ //追加パーツ
				scaleZ = 1.005f;
			}
			// Multiplies the local z scale, so calling this again on the same car compounds the
			// change, for example 1.0002 twice gives about 1.0004.
			if (scaleZ > 0)
			{
				Vector3 scale = tra.localScale;
				scale.z *= scaleZ;
				tra.localScale = scale;
			}
		}
	}

	public override void OnEnable()
	{
		// 多重シーンロードでこれ行くので何時いちいちやるかなやんだけど数フレームで終了するのでこっちに、、
		db.RaceUI.ScreenFadeOut(RaceUIScript.FadeLevel.BackStartGoal, 0f);
		db.RaceUI.displayLoadingPanel(true);

		// Clears both car bounding-volume slots, which the two car-loading steps fill (index 0
		// player, index 1 enemy).
		carvols[0] = carvols[1] = null;

		// Sets the first state, so the whole sequence starts over each time the component is
		// enabled.
		updateFunction = StatePathCheck;
	}
	public override void OnDisable()
	{
		db.RaceUI.displayLoadingPanel(false);
	}

	void StatePathCheck()
	{
		// Resets progress to zero at the start of the sequence.
		loadingStep = 0;
		// Clearing the state stops the request from being sent again next frame while the callback
		// is still pending. A callback error equal to the enum default counts as success.
		updateFunction = null;
		GARRIREXRacing.service.assetBundlePath.Request(null, delegate(object o, AsyncRequestError err) 
		{
			if (err == default(AsyncRequestError))
			{
				++loadingStep;
				updateFunction = StateVersionCehck;
			}
			else
			{
				lastError = err;
				updateFunction = StateError;
			}
		} );
	}

	void StateVersionCehck() //リモートとバージョン&アセットバンドル一致確認
	{
		updateFunction = null;
	
		GARRIREXRacing.service.assetBundleVersionCheck.Request(null, delegate(object o, AsyncRequestError err) 
		{
			if (err == default(AsyncRequestError))
			{
				// Runs only after a successful version check, before moving on to BGM.
				GARRIREXRacing.service.assetBundleVersionCheck.TouchChachedAssetBundle();
				
				++loadingStep;
				updateFunction = StateSetupBGM;
			}
			else
			{
				lastError = err;
				updateFunction = StateError;
			}
		} );
	}
	void StateSetupBGM()
	{
		// This step is synchronous, so the next state is set in the same frame.
		StartBGM();
		++loadingStep;
		updateFunction = StartLoadText;
	}
	void StartBGM()
	{
		// Priority order: a non-default debug BGM wins outright. Otherwise a story race uses story
		// BGM for tutorials or bossFlag 0 and boss BGM for other stories. Other races go by type:
		// VSBattle and Challenge use VS, NPCBattle uses boss, anything else uses story.
		SoundManager.SoundID bgmId;
		if (GARRIREXRacing.instance.debugParameters != null && GARRIREXRacing.instance.debugParameters.bgmID != default(SoundManager.SoundID))
		{
			bgmId = GARRIREXRacing.instance.debugParameters.bgmID;
		}
		else
		{
			if (GARRIREXRacing.instance.nextRaceParameter.story != null)
			{
				if (GARRIREXRacing.instance.nextRaceParameter.story.isTutorial)
				{
					bgmId = SoundManager.SoundID.BGM_RACE_STORY;
				}
				else if (GARRIREXRacing.instance.nextRaceParameter.story.bossFlag == 0)
				{
					bgmId = SoundManager.SoundID.BGM_RACE_STORY;
				}
				else
				{
					bgmId = SoundManager.SoundID.BGM_RACE_BOSS;
				}
			}
			else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.VSBattle)
			{
				bgmId = SoundManager.SoundID.BGM_RACE_VS;
			}
			else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.NPCBattle)
			{
				bgmId = SoundManager.SoundID.BGM_RACE_BOSS;
			}
			else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.Challenge)
			{
				bgmId = SoundManager.SoundID.BGM_RACE_VS;
			}
			else
			{
				bgmId = SoundManager.SoundID.BGM_RACE_STORY;
			}
			// A non-zero bgmId from the race parameters replaces the type-based choice, but only
			// if it is a defined SoundID. For example, a Challenge race with bgmId 0 keeps
			// BGM_RACE_VS.
			if (GARRIREXRacing.instance.nextRaceParameter.bgmId != 0 && Enum.IsDefined(typeof(SoundManager.SoundID), GARRIREXRacing.instance.nextRaceParameter.bgmId))
			{
				bgmId = (SoundManager.SoundID)GARRIREXRacing.instance.nextRaceParameter.bgmId;
			}
		}
		SoundManager.Play(bgmId);
	}
	void StartLoadText()
	{
		GARRIREXRacing.service.textList.LoadText();
		// Loading the text runs in the background, so the next state polls for it.
		updateFunction = WaitLoadText;
	}
	void WaitLoadText()
	{
		// While lastLoadError equals None, this state repeats every frame. Any other value ends
		// the wait, with the enum default counting as success.
		if (GARRIREXRacing.service.textList.lastLoadError != AsyncRequestError.None)
		{
			if (GARRIREXRacing.service.textList.lastLoadError != default(AsyncRequestError))
			{
				lastError = GARRIREXRacing.service.textList.lastLoadError;
				updateFunction = StateError;
			}
			else
			{
				++loadingStep;
				// Runs once the text list has loaded, before any step below that looks up text by
				// id.
				db.RaceUI.InitText();
				updateFunction = StateLoadStage;
			}
		}
	}

	// サーバトーク続き(1)
	void StateLoadStage()
	{
		// Switches to the idle wait state before sending the request, so this step runs only once.
		updateFunction = StateLoadingWait;
		StageFactoryService.RequestContext context = new StageFactoryService.RequestContext();
		context.id = GARRIREXRacing.instance.nextRaceParameter.stageId;
		GARRIREXRacing.service.stageFactory.Request(context, delegate(StageFactoryService.ResultContext resultContext, AsyncRequestError err) 
		{
			if (err == default(AsyncRequestError))
			{
				++loadingStep;
				GameObject[] stages = resultContext.stageObjects;
				if (stages != null)
				{
					// Uses the first returned stage object that has a StageScript. The race
					// cameras are collected from under that object.
					foreach (var stage in stages)
					{
						instanceStageScript = stage.GetComponent<StageScript>();
						if (instanceStageScript != null)
						{
							break;
						}
					}
				}
				db.raceCameras = SetupCamera(instanceStageScript.gameObject);

				updateFunction = StateLoadPlayerCar;
			}
			else
			{
				lastError = err;
				updateFunction = StateError;
			}
		});
	}

	GameObject[] SetupCamera(GameObject parent)
	{
		List<GameObject> resultOfList = new List<GameObject>();;
		// Walks the tree depth-first: the parent is added before its children, and children are
		// visited in index order. Each object tagged RaceCamera has its GameObject deactivated but
		// its Camera component enabled.
		if (parent.tag == "RaceCamera")
		{
			Camera cam = parent.GetComponent<Camera>();
			resultOfList.Add(parent);
			parent.SetActive(false);
			cam.enabled = true;
		}

		for (var i = 0; i < parent.transform.childCount; ++i)
		{
			var child = parent.transform.GetChild(i);
			GameObject[] childObjs = SetupCamera(child.gameObject);
			if (childObjs != null)
			{
				resultOfList.AddRange(childObjs);
			}
		}

		// Returns an empty array, not null, when no camera is found.
		return resultOfList.ToArray();
	}

	// サーバトーク続き(2)(プレイヤーカー)
	void StateLoadPlayerCar()
	{
		updateFunction = StateLoadingWait;
		CarFactoryService.RequestContext context = new CarFactoryService.RequestContext();
		context.carParameter = GARRIREXRacing.instance.nextRaceParameter.player.car;
		context.raceParameter = GARRIREXRacing.instance.nextRaceParameter.player.raceParameter;
		GARRIREXRacing.service.carFactory.Request(context, delegate(CarFactoryService.ResultContext resultContext, AsyncRequestError err) 
		{
			if (err == default(AsyncRequestError))
			{
				var obj = resultContext.car;
				obj.tag = "Player";
				// Release builds use fixed values of 100 for AI level and 10 for nitro odds for
				// the player car. Debug builds take the player's level and nitroOdds instead.
				int ai_level = 100;
				int nitro_odds = 10;
				int useNitro = GARRIREXRacing.instance.nextRaceParameter.player.useNitroNum;
				if (Debug.isDebugBuild)
				{
					ai_level = GARRIREXRacing.instance.nextRaceParameter.player.level;
					nitro_odds = GARRIREXRacing.instance.nextRaceParameter.player.raceParameter.nitroOdds;
				}

				SetupCar(obj, db.playerPathName, GARRIREXRacing.instance.nextRaceParameter.player.raceParameter
					, GARRIREXRacing.instance.nextRaceParameter.player.driftUltimateProbability
					, ai_level, nitro_odds, useNitro);

				// Slot 0 holds the player car's volume. It must be filled after SetupCar, which
				// positions the car.
				carvols[0] = new CarBoundingVolume(obj);

				++loadingStep;
				updateFunction = StateLoadEnemyCar;
			}
			else
			{
				lastError = err;
				updateFunction = StateError;
			}
		});
	}

	// サーバトーク続き(3)(エネミーカー)
	void StateLoadEnemyCar()
	{
		updateFunction = StateLoadingWait;
		CarFactoryService.RequestContext context = new CarFactoryService.RequestContext();
		context.carParameter = GARRIREXRacing.instance.nextRaceParameter.enemy.car;
		context.raceParameter = GARRIREXRacing.instance.nextRaceParameter.enemy.raceParameter;
		GARRIREXRacing.service.carFactory.Request(context, delegate(CarFactoryService.ResultContext resultContext, AsyncRequestError err) 
		{
			if (err == default(AsyncRequestError))
			{
				var obj = resultContext.car;
				obj.tag = "Enemy";
				// The enemy always uses its own level and nitro odds, in every build.
				int ai_level = GARRIREXRacing.instance.nextRaceParameter.enemy.level;
				int nitro_odds = GARRIREXRacing.instance.nextRaceParameter.enemy.raceParameter.nitroOdds;
				int useNitro = GARRIREXRacing.instance.nextRaceParameter.enemy.useNitroNum;

				SetupCar(obj, db.enemyPathName, GARRIREXRacing.instance.nextRaceParameter.enemy.raceParameter
					, GARRIREXRacing.instance.nextRaceParameter.enemy.driftUltimateProbability
					, ai_level, nitro_odds, useNitro);

				#region グーストデータのアタッチ処理
				CarMoveRaceScript carMove = obj.GetComponent<CarMoveRaceScript>();
				if (carMove != null)
				{
					// An empty or null ghost string means ordinary AI.
					if (String.IsNullOrEmpty(GARRIREXRacing.instance.nextRaceParameter.enemy.ghostData))
					{
						// 通常のAi搭乗
						// AI起動
						carMove.EnableAI();
					}
					else
					{
						// ゴースト搭乗処理
						CarGhostData ghostData = new CarGhostData();
						// The decoded data here is used only to check the string. If it imports,
						// the same string is passed on, so the ghost AI decodes it again. If it
						// fails, the flag is set and the race falls back to ordinary AI.
						if(ghostData.ImportBase64(GARRIREXRacing.instance.nextRaceParameter.enemy.ghostData))
						{
							carMove.EnableGhostAiFromBase64(GARRIREXRacing.instance.nextRaceParameter.enemy.ghostData);
						}
						else
						{
							// バグがあったとき通常のAIへ移行する。バグったよってシグナルをBSに送ることになる
							isGhostDataBroken = true;
							carMove.EnableAI();
						}
					}
				}
				#endregion

				// Slot 1 holds the enemy car's volume.
				carvols[1] = new CarBoundingVolume(obj);

				++loadingStep;
				updateFunction = StateLoadPlayerAvatar;
			}
			else
			{
				lastError = err;
				updateFunction = StateError;
			}
		});
	}

	// サーバトーク続き(4)(プレイヤーアバター画像)
	void StateLoadPlayerAvatar()
	{
		updateFunction = StateLoadingWait;
		WwwRequestService.RequestContext context = new WwwRequestService.RequestContext();

		bool useSocialIcon = false;
		// A non-empty social icon URL takes priority over the avatar icon path. Social icons also
		// pass through CheckSocialIconResponse.
		if (GARRIREXRacing.instance.nextRaceParameter.player.socialIconUrl != null && GARRIREXRacing.instance.nextRaceParameter.player.socialIconUrl.Length > 0)
		{
			context.url = MakeSocialIconUrl(GARRIREXRacing.instance.nextRaceParameter.player.socialIconUrl);
			useSocialIcon = true;
		}
		else
		{
			context.url = RaceUIScript.GetAvatarIconURLFullPath(GARRIREXRacing.instance.nextRaceParameter.player.avatarIconPath);
		}
		GARRIREXRacing.service.wwwRequest.Request(context, delegate(WwwRequestService.ResultContext result, AsyncRequestError err) 
		{
			if (err == default(AsyncRequestError))
			{
				if (useSocialIcon)
				{
					playerAvatarIcon = CheckSocialIconResponse(result.www);
				}
				else
				{
					playerAvatarIcon = result.www.texture;
				}
			}
			// Runs whether or not the download worked. A failed icon leaves the texture null and
			// the sequence still goes on.
			++loadingStep;
			updateFunction = StateLoadEnemyAvatar;
		});
	}

	// サーバトーク続き(5)(エネミーアバター画像)
	void StateLoadEnemyAvatar()
	{
		updateFunction = StateLoadingWait;
		WwwRequestService.RequestContext context = new WwwRequestService.RequestContext();

		bool useSocialIcon = false;
		// Same selection as for the player, writing to enemyAvatarIcon.
		if (GARRIREXRacing.instance.nextRaceParameter.enemy.socialIconUrl != null && GARRIREXRacing.instance.nextRaceParameter.enemy.socialIconUrl.Length > 0)
		{
			context.url = MakeSocialIconUrl(GARRIREXRacing.instance.nextRaceParameter.enemy.socialIconUrl);
			useSocialIcon = true;
		}
		else
		{
			context.url = RaceUIScript.GetAvatarIconURLFullPath(GARRIREXRacing.instance.nextRaceParameter.enemy.avatarIconPath);
		}
		GARRIREXRacing.service.wwwRequest.Request(context, delegate(WwwRequestService.ResultContext result, AsyncRequestError err) 
		{
			if (err == default(AsyncRequestError))
			{
				if (useSocialIcon)
				{
					enemyAvatarIcon = CheckSocialIconResponse(result.www);
				}
				else
				{
					enemyAvatarIcon = result.www.texture;
				}
			}
			// As with the player icon, a failed download does not stop loading.
			++loadingStep;
			updateFunction = StateSetupUIProfile;
		});
	}

	// サーバトーク後(UIプロフィール表示)
	void StateSetupUIProfile()
	{
		RaceUIScript.UserProfile player = new RaceUIScript.UserProfile();
		var playerInfo = GARRIREXRacing.instance.nextRaceParameter.player;

		player.userName = playerInfo.name;
		player.avatarIcon = playerAvatarIcon;
		player.driverLevel = playerInfo.level;
		player.achievementName = ConvertAchievementName(playerInfo.achievement_name_id);
		SetUIProfileFromCarParameter(player, playerInfo.car);

		RaceUIScript.UserProfile enemy = new RaceUIScript.UserProfile();
		var enemyInfo = GARRIREXRacing.instance.nextRaceParameter.enemy;
		// Uses the enemy's literal name when present, and otherwise looks the name up in the text
		// list by nameId.
		if (enemyInfo.name != null)
		{
			enemy.userName = enemyInfo.name;
		}
		else
		{
			enemy.userName = GARRIREXRacing.service.textList.GetText(enemyInfo.nameId);
		}
		enemy.avatarIcon = enemyAvatarIcon;
		enemy.driverLevel = enemyInfo.level;
		enemy.achievementName = ConvertAchievementName(enemyInfo.achievement_name_id);
		SetUIProfileFromCarParameter(enemy, enemyInfo.car);
		
		// The player side is passed through so the UI can place the two profiles.
		db.RaceUI.SetUserProfileInfo(player, enemy, GARRIREXRacing.instance.nextRaceParameter.playerSide);

		++loadingStep;
		updateFunction = StateRaceStart;
	}


	// サーバトーク含む(6)(レーススタート)
	void StateRaceStart()
	{
		string raceId = GARRIREXRacing.instance.nextRaceParameter.raceId;	//先にここでパラメータを取得しておかないと、残り要素が使われてしまうと構わない考えると、微妙なので。
		// The default next state is the idle wait. Each branch below either replaces it at once or
		// sets it from its request callback.
		updateFunction = StateRaceStartWawit;
		// A test drive goes straight to StateNext without any server call and without raising
		// loadingStep.
		if (GARRIREXRacing.isTestDrive)	//通信なしモード
		{
			updateFunction = StateNext;
			return;
		}
		else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.StoryMission
			|| GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.TutorialRace)
		{	//ストーリーの場合 (RaceStart.*はチュートリアルでも使われる。RaceType=TutorialRaceだが)
			// StoryMission and TutorialRace share this request. Every branch sends the same three
			// fields: raceId, the ghost-broken flag and the player data.
			StoryMissionsStart.Request req = new StoryMissionsStart.Request();
			req.raceId = raceId;
			req.brokenGhostData = isGhostDataBroken;
			req.reference = GARRIREXRacing.instance.playerData;
			GARRIREXRacing.service.bsConnection.StoryMissionsStart(req, delegate(StoryMissionsStart.Response context, AsyncRequestError err)
			{
				if (err == default(AsyncRequestError))
				{
					++loadingStep;

					updateFunction = StateNext;
				}
				else
				{
					lastError = err;
					updateFunction = StateError;
				}
			});
		}
		else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.VSBattle)
		{
			VsBattleStart.Request req = new VsBattleStart.Request();
			req.raceId = raceId;
			req.brokenGhostData = isGhostDataBroken;
			req.reference = GARRIREXRacing.instance.playerData;
			GARRIREXRacing.service.bsConnection.VsBattleStart(req, delegate(VsBattleStart.Response context, AsyncRequestError err)
			{
				if (err == default(AsyncRequestError))
				{
					++loadingStep;
				
					updateFunction = StateNext;
				}
				else
				{
					lastError = err;
					updateFunction = StateError;
				}
			});
		}
		else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.NPCBattle)
		{
			NpcBattleStart.Request req = new NpcBattleStart.Request();
			req.raceId = raceId;
			req.brokenGhostData = isGhostDataBroken;
			req.reference = GARRIREXRacing.instance.playerData;
			GARRIREXRacing.service.bsConnection.NpcBattleStart(req, delegate(NpcBattleStart.Response context, AsyncRequestError err)
			{
				if (err == default(AsyncRequestError))
				{
					++loadingStep;

					updateFunction = StateNext;
				}
				else
				{
					lastError = err;
					updateFunction = StateError;
				}
			});
		}
		else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.Challenge)
		{
			ChallengeBattleStart.Request req = new ChallengeBattleStart.Request();
			req.raceId = raceId;
			req.brokenGhostData = isGhostDataBroken;
			req.reference = GARRIREXRacing.instance.playerData;
			GARRIREXRacing.service.bsConnection.ChallengeBattleStart(req, delegate(ChallengeBattleStart.Response context, AsyncRequestError err)
			{
				if (err == default(AsyncRequestError))
				{
					++loadingStep;

					updateFunction = StateNext;
				}
				else
				{
					lastError = err;
					updateFunction = StateError;
				}
			});

		}
		else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.WeekMission)
		{
			WeekMissionStart.Request req = new WeekMissionStart.Request();
			req.raceId = raceId;
			req.brokenGhostData = isGhostDataBroken;
			req.reference = GARRIREXRacing.instance.playerData;
			GARRIREXRacing.service.bsConnection.WeekMissionStart(req, delegate(WeekMissionStart.Response context, AsyncRequestError err)
			{
				if (err == default(AsyncRequestError))
				{
					++loadingStep;

					updateFunction = StateNext;
				}
				else
				{
					lastError = err;
					updateFunction = StateError;
				}
			});
		}
		else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.MakerMission)
		{
			MakerMissionStart.Request req = new MakerMissionStart.Request();
			req.raceId = raceId;
			req.brokenGhostData = isGhostDataBroken;
			req.reference = GARRIREXRacing.instance.playerData;
			GARRIREXRacing.service.bsConnection.MakerMissionStart(req, delegate(MakerMissionStart.Response context, AsyncRequestError err)
			{
				if (err == default(AsyncRequestError))
				{
					++loadingStep;
					
					updateFunction = StateNext;
				}
				else
				{
					lastError = err;
					updateFunction = StateError;
				}
			});

		}
		else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.SystemMission)
		{
			SystemMissionStart.Request req = new SystemMissionStart.Request();
			req.raceId = raceId;
			req.brokenGhostData = isGhostDataBroken;
			req.reference = GARRIREXRacing.instance.playerData;
			GARRIREXRacing.service.bsConnection.SystemMissionStart(req, delegate(SystemMissionStart.Response context, AsyncRequestError err)
			{
				if (err == default(AsyncRequestError))
				{
					++loadingStep;

					updateFunction = StateNext;
				}
				else
				{
					lastError = err;
					updateFunction = StateError;
				}
			});

		}
		else if (GARRIREXRacing.instance.raceResultParameter.raceType == GARRIREXRacing.RaceType.RaceGeneric)
		{
			RaceStart.Request req = new RaceStart.Request();
			req.raceId = raceId;
			req.brokenGhostData = isGhostDataBroken;
			req.reference = GARRIREXRacing.instance.playerData;
			// The generic start takes its API name from savedApiNameStart, which is stored on the
			// earlier RaceReady request kept in raceResultParameter.
			RaceReady.Request saveReq = GARRIREXRacing.instance.raceResultParameter.savedRequest as RaceReady.Request;
			//通信を減らすのでそのAPI毎の名前をそのまま渡す
			req.apiName = saveReq.savedApiNameStart;
			GARRIREXRacing.service.bsConnection.RaceStart(req, delegate(RaceStart.Response context, AsyncRequestError err)
			{
				if (err == default(AsyncRequestError))
				{
					++loadingStep;
					
					updateFunction = StateNext;
				}
				else
				{
					lastError = err;
					updateFunction = StateError;
				}
			});

		}
		else
		{
			// A race type with no matching branch is reported as a RaceStartStart error.
			lastError = AsyncRequestError.RaceStartStart;
			updateFunction = StateError;
		}
	}

	/// <summary>
	/// Keeps the machine idle until a race-start callback sets the next state.
	/// </summary>
	void StateRaceStartWawit()
	{
		// 何もしない
	}

	void SetUIProfileFromCarParameter(RaceUIScript.UserProfile profile, CarParameter carParam)
	{
		// Car and maker names are looked up as text ids. RP and rarity are copied across
		// unchanged.
		profile.carName = GARRIREXRacing.service.textList.GetText(carParam.nameId);
		profile.makerName = GARRIREXRacing.service.textList.GetText(carParam.makerNameId);
		profile.carRP = carParam.rp;
		profile.carRarity = carParam.rarity;
	}

	string ConvertAchievementName(string name_id)
	{
		// A null id gives an empty string instead of a text lookup.
		if (name_id != null) return GARRIREXRacing.service.textList.GetText(name_id);	//nullが来る場合は何かがおかしい、、、
		return string.Empty;
	}

	void StateNext()
	{
		#region デバッグ用のコントロールライン表示
		// Draws the full OnJust-to-OffJust stretches (offset 0, length ratio 1) only when the
		// debug flag is set.
		if (GARRIREXRacing.instance.debugParameters != null && GARRIREXRacing.instance.debugParameters.isDispDebugLine)
		{
			CreateControl2RoadLine(PathDataScript.EventID.OnJust, PathDataScript.EventID.OffJust, Color.yellow, 0f, 1f);
		}
		#endregion

		// Hands control to the ready-phase component, which ends this loading sequence.
		ChangeNext<RaceControllerReadyScript>();
	}

	void StateError()
	{
		// Switches to the wait state first, so the dialog is shown only once.
		updateFunction = StateErrorDialogWait;
		GARRIREXRacing.service.errorDialog.ShowErrorMessage((int)lastError, delegate(ErrorDialogService.ButtonResult btn) 
		{
			// Retry reloads the Race scene, which runs this sequence again from the start. Any
			// other answer clears the race result and returns to the Boot scene.
			if (btn == ErrorDialogService.ButtonResult.Retry)
			{
 				Application.LoadLevel("Race");
			}
			else
			{
				GARRIREXRacing.instance.raceResultParameter = null;
 				Application.LoadLevel("Boot");
			}
		});
	}

	void StateErrorDialogWait()
	{
		// なにもしない
	}

	void StateLoadingWait()
	{
		// なにもしない
	}

	public override void Update()
	{
		// Runs the current state, then updates the sub-progress bar from any active asset bundle
		// load.
		loadingTime += Time.deltaTime;

		if (updateFunction != null)
		{
			updateFunction();
		}

		if (GARRIREXRacing.service.assetBundleLoad != null)
		{
			float sub = GARRIREXRacing.service.assetBundleLoad.GetProgressCurrent();
			if (sub <= 0.0f)
			{
				isSubProgressDisplay = false;
			}
			else if (sub >= 1.0f)
			{
				if (isSubProgressDisplay)
				{
					// When a download that was being shown reaches 1, a quarter of a step is
					// added: 1/11/4, about 0.023. The next loadingStep change recalculates the
					// ratio from the step count and drops this extra.
					loadingRatio += ((1f / MAX_LOADING_STEP) / 4);
					db.RaceUI.setLoadingProgressBar(loadingRatio);
				}
				isSubProgressDisplay = false;
			}
			else
			{
				isSubProgressDisplay = true;
				db.RaceUI.setLoadingSubProgressBar(GARRIREXRacing.service.assetBundleLoad.GetProgressCurrent());
			}
		}
		// The sub-bar is hidden whenever no download is in progress, including when
		// assetBundleLoad is null.
		db.RaceUI.displayLoadingSubProgressBar(isSubProgressDisplay);
	}

	//デバッグ用:コントロールポイント間にラインを引く
	protected void CreateControl2RoadLine(PathDataScript.EventID startEvent, PathDataScript.EventID endEvent, Color color, float startOffsetRatio, float lengthRatio)
	{
		// Drawing needs db.debugRoadLineMaterial; without it nothing is created.
		if (db.debugRoadLineMaterial == null)
		{
			return;
		}
		PathScript path = PathScript.GetPath(db.playerPathName);
		if (path != null)
		{
			Control2RoadLinePair[] pairs = GetControl2RoadLines(path, startEvent, endEvent, startOffsetRatio, lengthRatio);

			foreach (var pair in pairs)
			{
				LineRenderer renderer = null;

				GameObject obj = new GameObject();
				obj.name = "ControlLine" + startEvent + "to" + endEvent;
				renderer = obj.AddComponent<LineRenderer>();
				renderer.SetWidth(0.5f, 0.5f);
				renderer.castShadows = false;
				renderer.receiveShadows = false;
				renderer.material = db.debugRoadLineMaterial;
				renderer.SetColors(color, color);
				// Positions are local, but the new object sits at the origin with no rotation, so
				// they match points on the spline.
				renderer.useWorldSpace = false;

				//ライン引き
				float controlStart = pair.startRate;
				float controlEnd = pair.endRate;
				float controlDistance = pair.endRate - pair.startRate;
				// Points are placed every 3 units of spline length, plus a closing point. For
				// example, a spline of 1200 and a pair from 0.1 to 0.15 give 60 units, 20
				// intervals and 22 points. Points 0 to 20 step by 0.0025 from 0.1, and the last
				// point is set exactly at 0.15.
				float totalDistance = path.centerSpline.Length * controlDistance;
				float LineInterval = 3;
				float LineIntervalRate = LineInterval / path.centerSpline.Length;
				int LineNum = (int)(totalDistance/LineInterval);
				int pointNum = LineNum + 1 + 1;
				renderer.SetVertexCount(pointNum);
				for (int i = 0; i < pointNum - 1; ++i)
				{
					renderer.SetPosition(i, path.centerSpline.GetPoint(controlStart + (i * LineIntervalRate)));
				}
				renderer.SetPosition(pointNum - 1, path.centerSpline.GetPoint(controlEnd));	//最後

				// Lines are created inactive and added to db.driftGuideLineList, so showing them
				// is up to the code that reads that list.
				obj.SetActive(false);
				db.driftGuideLineList.Add(obj);
			}
		}
	}

	public class Control2RoadLinePair
	{
		/// <summary>
		/// -1 marks a pair that was never filled.
		/// </summary>
		public float startRate = -1;
		public float endRate = -1;
	}
	public static Control2RoadLinePair[] GetControl2RoadLines(PathScript path, PathDataScript.EventID startEvent, PathDataScript.EventID endEvent, float startOffsetRatio, float lengthRatio)
	{
		List<Control2RoadLinePair> result = new List<Control2RoadLinePair>();

		// A null path gives an empty array.
		if (path != null)
		{
			float controlStart = -1;
			// Event points are read in list order. Every point holding startEvent moves the start,
			// so the latest start wins. Every later point holding endEvent adds a pair. A point
			// holding both yields a zero-length pair at its own rate.
			foreach(PathDataScript.EventsPoint evP in path.pathSource.eventsPointList)
			{
				PathDataScript.Event matchJE = evP.FindEvent(startEvent);
				if (matchJE != null)
				{
					controlStart = evP.rate;
				}
				matchJE = evP.FindEvent(endEvent);
				if(matchJE != null && controlStart >= 0)
				{
					Control2RoadLinePair pair = new Control2RoadLinePair();
					float controlEnd = evP.rate;

					//ライン引き
					controlStart += (controlEnd - controlStart) * startOffsetRatio;
					float lineKyori = ((controlEnd - controlStart) * lengthRatio);

					controlEnd = controlStart + lineKyori;

					pair.startRate = controlStart;
					pair.endRate = controlEnd;
					result.Add(pair);
				}
			}
		}
		return result.ToArray();
	}

	private string MakeSocialIconUrl(string baseUrl)
	{
		// Returns the URL exactly as given.
		string result = baseUrl;

		return result;
	}

	private Texture2D CheckSocialIconResponse(WWW www)
	{
		Texture2D result = null;
		// A texture is returned only when a CONTENT-TYPE header is present and its value is not
		// exactly "image/gif". Otherwise the result is null, and the profile gets no icon.
		if (www.responseHeaders.ContainsKey("CONTENT-TYPE") && www.responseHeaders["CONTENT-TYPE"] != "image/gif")
		{
			result = www.texture;
		}

		return result;
	}		
}
