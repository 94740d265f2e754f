/*
 * Drives the game's web view menus. It picks and loads the first HTML page, switches which child
 * scene objects are active, and relays page transitions and error dialogs through JavaScript and
 * the error dialog service. It also exposes garage car, story, tutorial and sound controls to the
 * page scripts. Awake makes it the shared webController of htmlControllerBase and the UI error
 * handler, and OnDestroy removes both. A scene change can be reserved and is applied on the next
 * NextPage call, while NextScene applies a scene at once and drops any reservation.
 */
using UnityEngine;
using System.Collections;
using JalvoDex.Protocol;

public class WebController : MonoBehaviour
{
	//------------------------------                                        
	public // bgm ID                                       
		enum BGM
	{
		/// <summary>
		/// PlayBGM stops the music for None and never looks it up. Every other value is used as an
		/// index into WebSoundResourceScript's BGM list, so the members must stay in the same order
		/// as that list.
		/// </summary>
		None = -1,		// 停止

		MenuMain = 0,	// メインメニュー
		MenuBattle,		// バトル
	};

	/// <summary>
	/// Each value is used as a position in WebSoundResourceScript's SE table, so adding or
	/// reordering members needs the same change there; a value past the end of that table plays
	/// NONE.
	/// </summary>
	public enum SE
	{
		Decide = 0,
		Cancel,
		Next,
		Check,
		Touch,
		Sell,
		PartsEngine,
		PartsTransmission,
		PartsTire,
		PartsNitroKit,
		PartsECU,
		PartsFree,
		ShortCutMenu,
		UseGasoline,
		UsePartsTicket,
		StartBattle,
		Dealer1,
		Dealer3,
		Dealer5,
		DealerGet,
		Truck,
		Scroll,
		Fanfare,
		LevelUp,
		Information,
	};

	/// <summary>
	/// ChangeScene looks up values above Maintenance (MyPage onward) as children of the MainPage
	/// object and the rest as direct children, so the numeric order matters; each member name must
	/// match its child object's name.
	/// </summary>
	public enum Scene
	{
		None = -1,

		Title = 0,
		Result,
		Story,
		Tutorial,
		Maintenance,
		MyPage,
		Battle,
		Garage,
		Agent,
		Shop,
		PresentBox,
		SerialCode,
		Option,
		Avatar,
		BuyHistory,
		Profile,
		Friend,
		Team,
	};

	[SerializeField]
	private bool editorLocal;

	[SerializeField]
	public Scene startScene;

	[HideInInspector]
	public bool Login;

	[SerializeField]
	private HCGasolineScript gasolineScript;
	[SerializeField]
	private HCCarsActivateScript carsActivateScript;
	[SerializeField]
	private HCMyCarActivateTimeScript myCarActivateScript;
	[SerializeField]
	private HCStoryScript storyScript;
	[SerializeField]
	private HCMainPageScript mainPageScript;
	[SerializeField]
	private HCTutorialScript tutorialScript;
	/// <summary>
	/// Scene to switch to on the next NextPage call; None means nothing is reserved.
	/// </summary>
	private Scene reserveScene = Scene.None;

	private const string titleHtmlName = "title.html";
	private const string RaceSceneName = "Race";
	private const string ApplicationRestartName = "TitleLogo";

	/// <summary>
	/// Added to web view error codes so they fall in a different numeric range from
	/// AsyncRequestError codes, which go to the error dialog unchanged; for example, code 5 becomes
	/// 20005.
	/// </summary>
	public const int offsetWebViewError = 20000;
	#region[debug]
	[System.Diagnostics.Conditional("DEBUG")]
	public void SetEditorLocal(bool flag)
	{
		if (Application.isEditor)
		{
			editorLocal = flag;
		}
	}
	#endregion

	/// <summary>
	/// Wanted web view visibility; Update applies it only when it differs from the current state,
	/// and changeViewCarMode sets it to the opposite of the car view.
	/// </summary>
	private bool isWebViewDisplay = true;

	//------------------------------                                  
	// WebView初回表示                             
	public void StartWebView()
	{
		string firstPage;
		// Result starts on result.html with the main page set to the battle page, Maintenance
		// hands over entirely to MaintenancePage, and every other scene starts on the title page.
		switch (startScene)
		{
		case Scene.Result:
			firstPage = "result.html";
			mainPageScript.SetStartPage(HCMainPageScript.StartPage.Battle);
			break;
		case Scene.Maintenance:
			MaintenancePage();
			return;
		default:
			firstPage = titleHtmlName;
			mainPageScript.SetStartPage(HCMainPageScript.StartPage.MyPage);
			break;
		}

		// シーン先行遷移                               
		ChangeScene(startScene);
		// HTML要求                             
		LoadHtml(firstPage);
		if (startScene == Scene.Result)
		{
			// The race's result request (the last one added) hands its answer or error to the loaded result page.
			ResultReqBase[] requests = GARRIREXRacing.instance.gameObject.GetComponents<ResultReqBase>();
			if (requests.Length > 0)
			{
				StartCoroutine(waitRaceResult(requests[requests.Length - 1]));
			}
		}
	}

	/// <summary>
	/// Waits for the page to finish loading before flagging the request as started, then checks
	/// every frame until the response arrives. It passes the response on with NextPage and removes
	/// the request component so it is not used again.
	/// </summary>
	private IEnumerator waitRaceResult(ResultReqBase request)
	{
		yield return StartCoroutine(waitForWebViewLoadFinish(() => request.isStartPage = true));
		while (request.ResponseResult == null)
		{
			yield return null;
		}
		NextPage(request.ResponseResult);
		Destroy(request);
	}

	//------------------------------                                    
	// 開始HTML要求                                   
	public void LoadHtml(string path)
	{
		string url = getURL(path);
		LoadURL(url);
	}

	//------------------------------                                    
	private void LoadURL(string url)
	{
		// Every load also resets the margins to zero and makes the view transparent.
		UIWebViewScript webView = UIWebViewScript.Instance;

		webView.LoadURL(url);
		//                     左   上   右  下の順                      
		webView.SetMargins(0, 0, 0, 0);
		webView.SetTransparent(true);
	}

	//------------------------------
	private string getURL(string path)
	{
		string root = GARRIREXRacingServerPath.webView;

		return root + path;
	}
	private string getMaintenanceURL()
	{
		string maintenanceUrl = GARRIREXRacingServerPath.maintenanceView;

		return maintenanceUrl + "maintenance.html";
	}

	//------------------------------
	//次の指定シーンへ移動し
	// 指定HTMlへ遷移させる
	// 遷移先の指定シーンはHTML内で指定
	public void NextPage(string json = null)
	{
		// A reserved scene is applied and cleared before the page moves on. The json text goes
		// into the script as is, so null gives PageTransition.Next(); and a JSON object becomes a
		// literal argument.
		if (this.reserveScene != Scene.None)
		{
			ChangeScene(this.reserveScene);
			this.reserveScene = Scene.None;
		}

		this.callJavaScript("PageTransition.Next(" + json + ");");
	}

	//------------------------------
	public void ErrorPage(string json = null)
	{
		this.callJavaScript("PageTransition.Error(" + json + ");");
	}

	//------------------------------
	// タイトル画面へ遷移する                       
	public void TitlePage()
	{
		// If the app was started in maintenance mode, going back to the title shows the
		// maintenance page instead.
		if (this.startScene == Scene.Maintenance)
		{
			MaintenancePage();
		}
		else
		{
			mainPageScript.SetStartPage(HCMainPageScript.StartPage.MyPage);
			NextScene(Scene.Title);	// これが呼ばれないとメニューに戻れなくなる
			LoadHtml(titleHtmlName);
		}
	}

	//------------------------------
	public void MaintenancePage()
	{
		mainPageScript.SetStartPage(HCMainPageScript.StartPage.MyPage);
		NextScene(Scene.Maintenance);	// メニュー無効化

		string maintenanceHtml = getMaintenanceURL();
		// The maintenance page is loaded only if it exists on the server; otherwise the
		// application restarts.
		WebCheckURL check = this.GetComponent<WebCheckURL>();
		check.IsExistUrlAsync(maintenanceHtml, (bool result) =>
		{
			if (result)
			{
				// メンテナンス画面が存在すれば表示
				LoadURL(maintenanceHtml);
			}
			else
			{
				// 再起動
				RestartApplication();
			}
		});
	}

	//------------------------------
	public void RestartApplication()
	{
		// Blanks the web view first and waits for that load to finish before reloading the start
		// level, so the old page is gone before the level changes.
		UIWebViewScript webView = UIWebViewScript.Instance;

		// HTML無効化
		webView.LoadBlankHTML();
		//                     左   上   右  下の順
		webView.SetMargins(0, 0, 0, 0);
		webView.SetTransparent(true);

		// HTMLが読み込み終わったら再起動
		this.StartCoroutine(waitForWebViewLoadFinish(() =>
		{
			Application.LoadLevel(ApplicationRestartName);
		}));
	}

	public void SetInReview(bool inReview)
	{
		System.Text.StringBuilder builder = new System.Text.StringBuilder(128);

		builder.Append("setInReview(");
		builder.Append(inReview.ToJsonString());
		builder.Append(");");

		callJavaScript(builder.ToString());
	}

	/// <summary>
	/// Checks once per frame until the web view is no longer loading, then runs the action; if
	/// nothing is loading, the action runs on the first step.
	/// </summary>
	private IEnumerator waitForWebViewLoadFinish(System.Action action)
	{
		while (UIWebViewScript.Instance.IsLoading)
		{
			yield return null;
		}

		action();
	}

	//------------------------------
	public void CheckExistStoryFileAsync(string filepath, System.Action<bool> callback)
	{
		string url = getURL(filepath);
		WebCheckURL checkURL = this.GetComponent<WebCheckURL>();
		checkURL.IsExistUrlAsync(url, (WebCheckURL.ExistResult result) =>
		{
			// A failed check shows a dialog. Retry repeats the whole check with the same
			// arguments, and any other button goes to the title page without calling the callback.
			// Otherwise the callback gets true only for Exist.
			if (result == WebCheckURL.ExistResult.Error)
			{
				ShowWebViewErrorDialog(WebViewErrorCode.StoryFileCheckError, (ErrorDialogService.ButtonResult btn) =>
				{
					// リトライ確定後に処理                                
					if (btn == ErrorDialogService.ButtonResult.Retry)
					{
						// リトライ                                  
						CheckExistStoryFileAsync(filepath, callback);
					}
					else
					{
						// タイトル遷移                               
						TitlePage();
					}
				});
			}
			else
			{
				callback(result == WebCheckURL.ExistResult.Exist);
			}
		}, 20);
	}

	//------------------------------
	// WebViewの致命的なエラー
	public void WebViewFatalError(WebViewErrorCode err, bool title = true)
	{
		// None shows nothing; otherwise the dialog is shown and, when title is true, any button
		// press leads to the title page.
		if (err != WebViewErrorCode.None)
		{
			ShowWebViewErrorDialog(err, (ErrorDialogService.ButtonResult btn) =>
			{
				if (title)
				{
				// タイトル遷移 
					TitlePage();
				}
			});
		}
	}
	//------------------------------
	// UI表示要求      
	public void ShowWebViewErrorDialog(WebViewErrorCode err, System.Action<ErrorDialogService.ButtonResult> callback)
	{
		int errtype = offsetWebViewError + (int)err;
		GARRIREXRacing.service.errorDialog.ShowErrorMessage(errtype, callback);
	}

	//------------------------------
	// UI表示要求
	public void ShowAsyncRequestErrorDialog(
		AsyncRequestError err,
		System.Action<ErrorDialogService.ButtonResult> callback)
	{
		GARRIREXRacing.service.errorDialog.ShowErrorMessage((int)err, callback);
	}

	//------------------------------
	// UI表示要求
	// キャンセルボタンのみのエラーUIを表示する
	public void ShowAsyncRequestErrorDialogCancelButton(
		AsyncRequestError err,
		System.Action callback)
	{
		GARRIREXRacing.service.errorDialog.ShowErrorMessageOneButton(
			(int)err, callback, ErrorDialogService.ButtonResult.Cancel);
	}

	public void ShowErrorDialog(string title, string message, System.Action callback)
	{
		GARRIREXRacing.service.errorDialog.ShowErrorMessage(title, message, callback);
	}

	//------------------------------
	public void webviewErrorHandler(int code)
	{
		// Registered with the UI manager in Awake; raw web view codes get the same offset as
		// WebViewErrorCode values, and any button returns to the title page.
		int errtype = offsetWebViewError + code;

		GARRIREXRacing.service.errorDialog.ShowErrorMessage(
			errtype,
			(ErrorDialogService.ButtonResult btn) =>
		{
			this.TitlePage();
		});
	}

	#region[scene-transition]
	//------------------------------
	private static Scene ConvertSceneString(string str)
	{
		return (Scene)System.Enum.Parse(typeof(Scene), str);
	}

	//------------------------------
	// シーン遷移
	public void NextScene(string str)//遷移したいシーン名を指定させる                                    
	{
		// Enum.Parse throws for a name that is not a Scene member; the exception is swallowed, so
		// the scene and any reservation stay unchanged.
		try
		{
			Scene scene = ConvertSceneString(str);
			NextScene(scene);
		}
		catch (System.Exception)
		{
			return;
		}
	}
	public void NextScene(Scene scene)
	{
		ChangeScene(scene);
		reserveScene = Scene.None;
	}

	//------------------------------
	// シーン遷移の予約
	// 予約実施は上記の通常シーンチェンジをおこなう時に行う
	public void ReserveNextScene(string str)
	{
		Scene scene;
		try
		{
			// An unknown name reserves None, which cancels any earlier reservation.
			scene = ConvertSceneString(str);
		}
		catch (System.Exception)
		{
			scene = Scene.None;
		}

		ReserveNextScene(scene);
	}
	public void ReserveNextScene(Scene scene)
	{
		this.reserveScene = scene;
	}

	private void ChangeScene(Scene scene)
	{
		string scene_str = scene.ToString();

		// For Garage (7), the Garage child under MainPage is activated and its siblings are
		// hidden, then the top-level MainPage is activated. For Title (0), only the top-level
		// Title child is active, apart from children whose names start with an underscore.
		if (4 < (int)scene)
		{
			// メインページの場合はその下を検索する                         
			Transform mainPageTrans = this.transform.FindChild("MainPage");
			foreach (Transform trans in mainPageTrans)
			{
				SetChildObjectActive(trans, scene_str);
			}

		//メインページのオンオフ処理         

			scene_str = "MainPage";
		}

		foreach (Transform trans in this.transform)
		{
			SetChildObjectActive(trans, scene_str);
		}
	}

	private void SetChildObjectActive(Transform child, string name)
	{
		if (child.name[0] == '_')
		{
			child.gameObject.SetActive(true); // アンダーバー付きは特殊オブジェクトなので、常にアクティブ
		}
		else
		{
			child.gameObject.SetActive(child.name == name);
		}
	}
	#endregion

	//------------------------------
	#region[story&tutorial]
	public void SetupStoryScenario(HCStoryScript.Mode mode, string scenarioID, GARRIREXRacing.RaceType raceType, bool isWin = false)
	{
		this.storyScript.mode = mode;
		this.storyScript.scenarioID = scenarioID;
		this.storyScript.raceType = raceType;
		this.storyScript.isWin = isWin;
	}

	public void SetTutorialForceEnd()
	{
		this.storyScript.requestTutorialEnd();
	}

	public void SetTutorialStartPhase(int phase)
	{
		this.tutorialScript.startPhase = phase;
	}

	public HCTransferScript GetTransferScript()
	{
		return this.tutorialScript.gameObject.GetComponent<HCTransferScript>();
	}
	#endregion

	//------------------------------
	// バトル開始時にRaceSceneへ遷移
	public void StartRaceScene()
	{
		// BGM完全停止してからレースシーンに行く.
		StopBGM();
		// Waits while the engine ignition sound is playing, then loads the race level and blanks
		// the web view.
		this.StartCoroutine(waitEndRaceStartSE(() =>
		{
			UnityEngine.Application.LoadLevel(RaceSceneName);
			UIWebViewScript.Instance.LoadBlankHTML();
		}));
	}

	private IEnumerator waitEndRaceStartSE(System.Action action)
	{
		while (SoundManager.isPlaying(SoundManager.SoundID.SE_IGNITION_START_ENGINE))
		{
			yield return null;
		}

		action();
	}

	public void callJavaScript(string js)
	{
		UIWebViewScript.Instance.CallJavaScript(js);
	}

	public void SyncGasoline()
	{
		this.gasolineScript.SyncGasoline();
	}

	public bool EnableCarPartsResultWindow(bool enable)
	{
		// Returns the previous setting so a caller can restore it after a temporary change.
		bool last_enable = this.carsActivateScript.enableWindow;
		this.carsActivateScript.enableWindow = enable;
		return last_enable;
	}

	public void EnableUpdateCallJavascript(bool enable)
	{
		this.gasolineScript.enabled = enable;
		this.carsActivateScript.enabled = enable;
		this.myCarActivateScript.enabled = enable;
	}

	// ********************                                                     
	[SerializeField]
	private GameObject prefabViewCarUI;
	private ViewCarUIScript viewCarUI;
	private WebSoundResourceScript soundResource;

	private GarageManager garageManager;
	private bool isGarageDisplay = false;
	/// <summary>
	/// Together with myCarHaveId, records whether a car is loaded in the garage and which owned-car
	/// id it came from; ChangeMyCarObject compares that id with the player data to detect a switch.
	/// </summary>
	private bool loadMyCar = false;
	private int myCarHaveId = 0;

	//-----------------------------------
	// 車庫の表示管理
	public void displayCarGarage(bool display)
	{
		this.isGarageDisplay = display;
	}

	//-----------------------------------
	// 車庫のマイカー状況が変更されているか
	public void ChangeMyCarObject()
	{
		// A different owned-car id clears loadMyCar so LoadMyCarObject reloads instead of
		// returning early.
		if (this.myCarHaveId != GARRIREXRacing.instance.playerData.myCarHaveId)
		{
			this.loadMyCar = false;
			this.LoadMyCarObject();
		}
	}

	//-----------------------------------
	// 車庫:マイカー読み込み
	public void LoadMyCarObject()
	{
		if (!this.loadMyCar)
		{
			CarParameter param = GARRIREXRacing.instance.playerData.myCarParameter;
			// With no car parameters nothing loads and loadMyCar stays false, so a later call
			// tries again.
			if (param != null)
			{
				this.garageManager.LoadCar(param);

				this.loadMyCar = true;
				this.myCarHaveId = GARRIREXRacing.instance.playerData.myCarHaveId;
			}
		}
	}

	//-----------------------------------
	// 車庫:マイカー破棄
	public void UnloadMyCarObject()
	{
		if (this.loadMyCar)
		{
			this.garageManager.UnloadCar();

			this.loadMyCar = false;
			this.myCarHaveId = 0;
		}
	}

	//-----------------------------------
	// 車庫:カメラを変更する
	public void ChangeGarageCamera(GarageCameraController.CameraMode camera)
	{
		if (this.garageManager != null)
		{
			if (this.garageManager.cameraMode != camera)
			{
				this.garageManager.cameraMode = camera;
			}
		}
	}

	//-----------------------------------
	// 車庫;現在のカーのボディカラーを指定番号のカラーにする
	public void ChangeCarObjectColor(int index)
	{
		changeCarObjectMethod<int>(this.garageManager.ChangeColor, index);
	}

	//-----------------------------------
	// 車庫:カーのウイングを変更
	public void ChangeCarWingObject(int index)
	{
		changeCarObjectMethod<int>(this.garageManager.ChangeWing, index);
	}

	//-----------------------------------
	// 車庫:カーのエアロを変更
	public void ChangeCarAeroObject(int index)
	{
		changeCarObjectMethod<int>(this.garageManager.ChangeAero, index);
	}

	//-----------------------------------
	// 車庫:カーのホイールを変更
	public void ChangeCarWheelObject(int id)
	{
		changeCarObjectMethod<int>(this.garageManager.ChangeWheel, id);
	}

	//-----------------------------------
	// 車庫:ネオンパーツ変更
	public void ChangeCarNeonObject(int id)
	{
		//none
	}

	//-----------------------------------
	// 車庫:ステッカーの表示処理
	public void ChangeCarSticker(bool remove)
	{
		changeCarObjectMethod<bool>(this.garageManager.ChangeSticker, remove);
	}

	public void ChangeCarWingAero(int dressUpCarId, int colorIndex, int wingAeroIndex, bool removeSticker)
	{
		if (this.garageManager != null && this.loadMyCar)
		{
			this.garageManager.ChangeDressupInfo(dressUpCarId, colorIndex, wingAeroIndex, removeSticker);
		}
	}

	//-----------------------------------
	// 車庫に関するメソッドをまとめたもの
	private void changeCarObjectMethod<Type>(System.Action<Type> action, Type obj)
	{
		// Garage actions run only while a car is loaded; calls made before LoadMyCarObject
		// succeeds or after UnloadMyCarObject are ignored.
		if (this.garageManager != null && this.loadMyCar)
		{
			action(obj);
		}
	}

	//-----------------------------------
	// 車庫:車を表示する
	private void updateGarageDisplay()
	{
		// Runs each frame and writes the flag set by displayCarGarage into the manager only when
		// the two differ.
		if (this.isGarageDisplay != this.garageManager.enableDraw)
		{
			this.garageManager.enableDraw = this.isGarageDisplay;
		}
	}

	//-----------------------------------
	// 車庫用のデモコンポーネントを追加                          
	private void addCarGarage()
	{
		// An existing GarageManager is reused; the error callback is attached only when the
		// component is created here.
		GarageManager g = this.gameObject.GetComponent<GarageManager>();
		if (g == null)
		{
			g = this.gameObject.AddComponent<GarageManager>();//なければ追加                                 
			g.onError += this.callbackGarageError;
		}
		this.garageManager = g;
	}

	//-----------------------------------
	// 車庫用エラーハンドラー
	private void callbackGarageError(AsyncRequestError err)
	{
	}
	#region[sound]
	public void PlayBGM(BGM bgm)
	{
		if (bgm == BGM.None)
		{
			SoundManager.StopBGM();
		}
		else
		{
			SoundManager.SoundID soundid = soundResource.GetSoundID(bgm);
			SoundManager.Play(soundid);
		}
	}

	public void StopBGM()
	{
		SoundManager.StopBGM();
	}

	public void PauseBGM(bool pause)
	{
		SoundManager.MuteBGM(pause);
	}

	public void PlaySE(SE se)
	{
		SoundManager.SoundID soundid = soundResource.GetSoundID(se);
		SoundManager.Play(soundid);
	}

	//-----------------------------------
	public void SetupVolumeBGM(int volume)
	{
		SoundManager.BGMMasterVolume = convertFloatSoundVolume(volume);
	}

	//-----------------------------------
	public void SetupVolumeSE(int volume)
	{
		SoundManager.SEMasterVolume = convertFloatSoundVolume(volume);
	}

	//-----------------------------------
	private float convertFloatSoundVolume(int volume)//0~100をを小数値0.0~1.0に変換する                                
	{
		// Maps the 0 to 100 setting to 0 to 1: 50 gives 0.5, while 150 and -10 are clamped to 1
		// and 0.
		float fvolume = volume * 0.01f;	// 0.00~1.00でくる                               
		return Mathf.Clamp(fvolume, 0, 1);	//一応設定                               
	}
	#endregion

	//-----------------------------------
	// webの表示管理
	private void updateWebViewDisplay()
	{
		UIWebViewScript webView = UIWebViewScript.Instance;

		if (this.isWebViewDisplay != webView.IsVisible)
		{
			webView.SetVisibility(this.isWebViewDisplay);
		}
	}

	public void changeViewCarMode(bool viewcar)
	{
		// The car view overlay and the web view are shown in turn, never together, and the garage
		// camera follows the mode; the web view change takes effect in the next Update.
		this.viewCarUI.display = viewcar;
		this.isWebViewDisplay = !viewcar; // WebViewの逆
		this.ChangeGarageCamera(viewcar ? GarageCameraController.CameraMode.ViewCar : GarageCameraController.CameraMode.Normal);
	}

	//-----------------------------------
	private void initViewCarUI()
	{
		GameObject tempGameobject = Instantiate(this.prefabViewCarUI) as GameObject;
		this.viewCarUI = tempGameobject.GetComponent<ViewCarUIScript>();
		this.viewCarUI.webController = this;
		this.viewCarUI.display = false;
	}

	public void adjustViewCarUIScreenSize(int height)
	{
		this.viewCarUI.screenHeight = height;
	}

	public void setViewCarUICarName(string name)
	{
		this.viewCarUI.carName = name;
	}

	//-----------------------------------
	#region[unity]
	void Start()
	{
		// Start runs after Awake, so the garage manager and the car view UI exist before the first
		// Update uses them.
		this.addCarGarage();
		this.initViewCarUI();
	}

	void Update()
	{
		this.updateGarageDisplay();
		this.updateWebViewDisplay();
	}

	void Awake()
	{
		// The static flag keeps its value across level loads, so the blank page is loaded here
		// only until IsInitCompleted has once seen the web view finish.
		if (!isInitCompleted)
		{
			UIWebViewScript webView = UIWebViewScript.Instance;
			webView.LoadBlankHTML(false);
			webView.SetMargins(0, 0, 0, 0);
			webView.SetTransparent(true);
		}

		UIManagerScript.Instance.ErrorHandler += this.webviewErrorHandler;

		//-----setup static param
		htmlControllerBase.webController = this;

		// NOTE:find関数は初めからActiveでなくても取得できるっぽい                              
		//      start前のawake関数でないと取得できませんでした                                     

		foreach (Transform trans in this.transform)
		{
			// All scene children start inactive; ChangeScene later activates the one for the
			// current scene.
			trans.gameObject.SetActive(false);
		}

		// サウンド読み込み                         
		this.soundResource = this.GetComponent<WebSoundResourceScript>();

		// URL確認用コンポーネント
		if (this.GetComponent<WebCheckURL>() == null)
		{
			this.gameObject.AddComponent<WebCheckURL>();
		}
	}

	private static bool isInitCompleted = false;

	public bool IsInitCompleted()
	{
		UIWebViewScript webView = UIWebViewScript.Instance; // スクリプト参照

		// Turns true the first time the web view reports Finished; hardware acceleration is
		// switched only at that moment, and the flag is never reset.
		if (!isInitCompleted &&  (webView != null) && webView.State == UIWebViewScript.WebViewState.Finished)
		{
			isInitCompleted = true;
			webView.SwitchHWAccelerated();
		}

		return isInitCompleted;
	}

	void OnDestroy()
	{
		// Undoes what Awake registered, so the UI manager and page controllers no longer call this
		// destroyed controller.
		UIManagerScript.Instance.ErrorHandler -= this.webviewErrorHandler;
		htmlControllerBase.webController = null;

		UIWebViewScript.Instance.SetVisibility(false); // 非表示（Activeもfalseになる）

	}
	#endregion
}
