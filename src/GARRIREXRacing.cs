/*
 * Game-wide singleton component that prepares the app when it first wakes. It claims the static
 * instance, sets the asset cache limits and frame rate, and attaches every service component to
 * its own GameObject. It then loads the language and keeps itself alive across scene loads. Scenes
 * pass race setup through nextRaceParameter, race outcomes through raceResultParameter, and tuning
 * through debugParameters. The static service accessor goes through instance, so it is only usable
 * between Awake and DestroyThis. Static holders for server paths and build information sit
 * alongside it.
 */
using System;

using UnityEngine;

using JalvoDex.JsonSchema.Response;

/// <summary>
/// GARRIREXRacingの初期化やエントリーポイント的な機能を担うクラスです。
///
/// Singletonで1ゲームインスタンスに一つしか存在しません。
/// </summary>
public class GARRIREXRacing : MonoBehaviour
{
    /// <summary>
    /// 外部Garageのテストフラグ
    /// </summary>
    public static bool isTestDrive = false;
    public static bool isTestGarage = false;

    /// <summary>
    /// アップデートURL
    /// </summary>
    public string appUpdateUrl = string.Empty;

    /// <summary>
    /// 審査中判定フラグ
    /// </summary>
    public bool inReview = false;

    /// <summary>
    /// メンテナンス判定フラグ
    /// </summary>
    public bool inMaintenance = false;

    /// <summary>
    /// フォント名 指定無しの場合は既存の物が使われる
    /// </summary>
    public string fontName = null;

    public bool useShaderHolder;
    public GameObject CubemapCamerasPrefab;
    public GameObject MirrorBallPrefab;

    /// <summary>
    /// シーン間でレース結果情報を受け渡すための構造体
    /// </summary>
    [System.Serializable]
    public class NextRaceParameter
    {
        //リザルト画面のtweetUrlで使います
        public string raceId;

        /// <summary>
        /// サーバから受け取ったシナリオ情報
        /// </summary>
        public string scenarioId;

        /// <summary>
        /// サーバから受け取ったステージ番号
        /// </summary>
        public int stageId;

        /// <summary>
        /// サーバから受け取ったBGM番号
        /// </summary>
        public int bgmId;

        /// <summary>
        /// プレイヤーとその乗用車の情報
        /// </summary>
        [System.Serializable]
        public class Player
        {
            /// <summary>
            /// プレイヤー名
            /// </summary>
            public string name;
            /// <summary>
            /// ソーシャルアバター画像URL
            /// </summary>
            public string socialIconUrl;
            /// <summary>
            /// プレイヤーレベル
            /// </summary>
            public int level;
            /// <summary>
            /// プレイヤー称号
            /// </summary>
            public string achievement_name_id;
            /// <summary>
            /// 乗用車情報
            /// </summary>
            public CarParameter car = new CarParameter();
            /// <summary>
            /// ユニーク超ドリフトを発生させた回数
            /// </summary>
            public int driftUltimateProbability;
            /// <summary>
            /// Nitroを使用した回数
            /// </summary>
            public int useNitroNum;
            /// <summary>
            /// ステージ毎の最高経過時間
            /// </summary>
            public float stageBestTime;
            /// <summary>
            /// 最高速度 キロメートル/(時)
            /// </summary>
            public float maxSpeed;
            /// <summary>
            /// 最高速度到達時間 秒
            /// </summary>
            public float maxSpeedTime100;

            public string avatarIconPath = string.Empty;
            public string carIconPath = string.Empty;

            /// <summary>
            /// Each player starts with its own RaceParameter instance, so nested reads don't hit
            /// null before setup code fills it.
            /// </summary>
            public RaceParameter raceParameter = new RaceParameter();
        }

        /// <summary>
        /// 相手プレイヤーとその乗用車の情報
        /// </summary>
        [System.Serializable]
        public class Enemy
        {
            /// <summary>
            /// プレイヤー名 ID
            /// </summary>
            public string nameId;
            /// <summary>
            /// プレイヤー名称
            /// </summary>
            public string name;
            /// <summary>
            /// ソーシャルアバター画像URL
            /// </summary>
            public string socialIconUrl;
            /// <summary>
            /// プレイヤーレベル
            /// </summary>
            public int level;
            /// <summary>
            /// プレイヤー称号
            /// </summary>
            public string achievement_name_id;
            /// <summary>
            /// 乗用車情報
            /// </summary>
            public CarParameter car = new CarParameter();
            /// <summary>
            /// ユニーク超ドリフトを発生させた回数
            /// </summary>
            public int driftUltimateProbability;
            /// <summary>
            /// Nitroを使用した回数
            /// </summary>
            public int useNitroNum;
            /// <summary>
            /// ゴーストデータ
            /// </summary>
            public string ghostData;

            public string carIconPath = string.Empty;
            public string avatarIconPath = string.Empty;

            /// <summary>
            /// The enemy also gets its own RaceParameter, separate from the player's.
            /// </summary>
            public RaceParameter raceParameter = new RaceParameter();
        }

        /// <summary>
        /// プレイヤーの情報
        /// </summary>
        public Player player = new Player();
        /// <summary>
        /// 相手プレイヤーの情報
        /// </summary>
        public Enemy enemy = new Enemy();

        /// <summary>
        /// Left is 0 and Right is 1, the same order as RaceReady.player_side, which the server
        /// sends as 0 for left and 1 for right.
        /// </summary>
        public enum PlayerSide
        {
            Left,
            Right
        }
        public PlayerSide playerSide;
        public bool unlockNitro;

        /// <summary>
        /// Carries the same two values as RaceReady.StoryMission: the tutorial flag and boss_flag.
        /// </summary>
        public class Story
        {
            /// <summary>
            /// チュートリアル
            /// </summary>
            public bool isTutorial;
            public int bossFlag;
        }
        /// <summary>
        /// story and weekMission have no initializer, so they stay null unless setup code assigns
        /// them. player and enemy, by contrast, always exist.
        /// </summary>
        public Story story;

        public class WeekMission
        {
            public int bossFlag;
        }
        public WeekMission weekMission;

        public bool handleTouch;
    }

    /// <summary>
    /// Names the kind of race. RaceResultParameter.raceType starts at StoryMission unless set.
    /// </summary>
    public enum RaceType
    {
        StoryMission,
        TutorialRace,
        VSBattle,
        NPCBattle,
        Challenge,
        WeekMission,
        MakerMission,
        SystemMission,
        RaceGeneric
    }

    public NextRaceParameter nextRaceParameter = new NextRaceParameter();

    /// <summary>
    /// レース結果情報
    /// </summary>
    public class RaceResultParameter
    {
        //レース終了データ送信時のリトライ用：シングルトン
        public RaceType raceType = RaceType.StoryMission;
        /// <summary>
        /// Typed as object, so whoever reads it for a retry must cast it back to the request type
        /// they stored.
        /// </summary>
        public object savedRequest = null;

        //UI表示用&シナリオ再生用
        public bool isWin;
        public bool isRocketStart;
        /// ナイトロ使用回数
        public int useNitro;
        /// 超ドリフト決めた回数
        public int numUltimate;
        public int numExcellent;
        public int numGood;
        /// 超ドリフト最大コンボ
        public int maxUltimateCombo;
        /// 最高速度 時速(キロメートル)
        public float maxSpeed;
        /// 時速100km到達時間
        public float timeTo100;
        /// ゴール直前時間(秒)
        public float goalTime;
        //ゴースト
        public string ghostData;
    }
    /// <summary>
    /// No initializer, so this stays null until a race result is stored.
    /// </summary>
    public RaceResultParameter raceResultParameter;

    public class DebugParameters
    {
        //タイヤ煙常時発生させるか？
        public bool alwaysTireSmoke = false;
        //火花を描くか？
        public bool alwaysSparkle = false;
        //ドリフト予想線を描くか？
        public bool isDispDebugLine;
        //プレイヤーの走り方 0:通常 1:エンジョイ 2:煽り
        public int playerMode;
        //AIのナイトロ使用を制御
        public bool disableAINitro;
        //データロガー常時出力設定
        public bool enableDataLogger;

        public bool isUseProductionCamera = true; //本番ゲームカメラ機能を使うか？
        public bool isDispTireSmoke = true; //タイヤの煙を表示をするか？
        public bool isDispHeadLight = true; //ヘッドライトを表示をするか？

        public bool webviewUseEditorLocal = true;

        public SoundManager.SoundID bgmID;

        public string lastPlayerGhostDataBase64;

        /// <summary>
        /// Both nitro odds fields start at -1, which sits outside the non-negative range of the
        /// server's nitro_odds field.
        /// </summary>
        public int playerNitroOdds = -1;

        public int enemyNitroOdds = -1;

        public bool enableRaceDebugDraw = true;

        /// <summary>
        /// AIのロケットスタート動作の許可
        /// </summary>
        public bool enabledAiRocketStart = true;
    }

    #region singleton initializer

    /// <summary>
    /// Set by the first Awake and cleared by DestroyThis. At most one live component owns it at a
    /// time.
    /// </summary>
    static GARRIREXRacing _instance;

    /// <summary>
    /// Returns null before any Awake and after DestroyThis.
    /// </summary>
    public static GARRIREXRacing instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Serialized so a scene or prefab can override the default of 60. Awake applies it.
    /// </summary>
    [SerializeField]
    int targetFrameRate = 60;

    public GameLanguage gameLanguage = new GameLanguage();
    public PlayerDataScript playerData = new PlayerDataScript();

    public DebugParameters debugParameters = new DebugParameters();

    #endregion

    #region Services
    /// <summary>
    /// Created by the field initializer, so StartupServices always has a holder to fill.
    /// DestroyThis sets it to null.
    /// </summary>
    Services _service = new Services();
    /// <summary>
    /// Dereferences instance with no check, so reading this while instance is null throws a
    /// NullReferenceException.
    /// </summary>
    public static Services service
    {
        get
        {
            return instance._service;
        }
    }
    /// <summary>
    /// Holds the components that StartupServices attaches. Fields typed by interface let
    /// StartupServices pick the concrete Android or English implementation.
    /// </summary>
    public class Services
    {
        [NonSerialized]
        public AssetBundleLoadService assetBundleLoad;
        [NonSerialized]
        public AssetBundlePathService assetBundlePath;
        [NonSerialized]
        public AssetBundleVersionCheckService assetBundleVersionCheck;
        [NonSerialized]
        public CarFactoryService carFactory;
        [NonSerialized]
        public StageFactoryService stageFactory;
        [NonSerialized]
        public EffectFactoryService effectFactory;
        [NonSerialized]
        public LocalSaveDataService localSaveData;
        public WwwRequestService wwwRequest;
        [NonSerialized]
        public IBsConnectionService bsConnection;
        [NonSerialized]
        public GarageFactoryService garageFactory;
        [NonSerialized]
        public StageModelFactoryService stageModelFactory;
        [NonSerialized]
        public WheelFactoryService wheelFactory;
        [NonSerialized]
        public WaitingCarsService waitingCars;
        [NonSerialized]
        public PlayerPrefsService playerPrefs;
        [NonSerialized]
        public TextListService textList;
        [NonSerialized]
        public AssetBundleTextFactoryService assetBundleTextFactory;
        [NonSerialized]
        public ClockService clockService;
        [NonSerialized]public IInGameStoreService inGameStore;
        [NonSerialized]public ErrorDialogService errorDialog;
        [NonSerialized]
        public PendingTransactionProcessService pendingTransactionProcess;
        [NonSerialized]public TOSService termsOfService;
        [NonSerialized]
        public IContributionService contributionService;
        [NonSerialized]
        public SNSAvatarService snsAvatarService;
        [NonSerialized]
        public IAchievementService achievementService;
        [NonSerialized]
        public PackageInfomationService packageInfomationService;
        [NonSerialized]
        public INotificationService notificationService;
        [NonSerialized]
        public IAdvertiseService advertiseService;
        public GCCollectService gccollectService;
    }
    #endregion

    /// <summary>
    /// Attaches every service to this GameObject in a fixed order. On an active object, Unity runs
    /// each new component's Awake inside AddComponent. Because _instance is already set, services
    /// are initialized in exactly this order.
    /// </summary>
    void StartupServices()
    {
        NotificationHandler.Initialize ();

        _service.assetBundleLoad = gameObject.AddComponent<AssetBundleLoadService>();
        _service.carFactory = gameObject.AddComponent<CarFactoryService>();
        _service.stageFactory = gameObject.AddComponent<StageFactoryService>();
        _service.effectFactory = gameObject.AddComponent<EffectFactoryService>();
        _service.assetBundlePath = gameObject.AddComponent<AssetBundlePathService>();
        _service.assetBundleVersionCheck = gameObject.AddComponent<AssetBundleVersionCheckService>();
        _service.localSaveData = gameObject.AddComponent<LocalSaveDataService>();
        _service.wwwRequest = gameObject.AddComponent<WwwRequestService>();
        _service.bsConnection = gameObject.AddComponent<BsConnectionService>();
        _service.garageFactory = gameObject.AddComponent<GarageFactoryService>();
        _service.stageModelFactory = gameObject.AddComponent<StageModelFactoryService>();
        _service.wheelFactory = gameObject.AddComponent<WheelFactoryService>();
        _service.waitingCars = gameObject.AddComponent<WaitingCarsService>();
        _service.playerPrefs = gameObject.AddComponent<PlayerPrefsService>();
        _service.textList = gameObject.AddComponent<TextListService>();
        _service.assetBundleTextFactory = gameObject.AddComponent<AssetBundleTextFactoryService>();
        _service.clockService = gameObject.AddComponent<ClockService>();

        // The social plugins are initialized here, before the store, contribution and avatar
        // components that follow are added.
        FacebookAndroid.init(true);

        TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET", "twitterplugin");

        // The interface-typed slots receive their Android-specific implementations here.
        _service.inGameStore = gameObject.AddComponent<InGameStoreServiceAndroid>();
        _service.contributionService = gameObject.AddComponent<ContributionServiceAndroid>();
        _service.snsAvatarService = gameObject.AddComponent<SNSAvatarFacebookAndroid>();
        _service.achievementService = gameObject.AddComponent<AchievementServiceImpl>();

        _service.errorDialog = gameObject.AddComponent<ErrorDialogService>();
        _service.pendingTransactionProcess = gameObject.AddComponent<PendingTransactionProcessService>();
        _service.termsOfService = gameObject.AddComponent<TOSService>();
        _service.packageInfomationService = gameObject.AddComponent<PackageInfomationService>();
        _service.notificationService = gameObject.AddComponent<NotificationService>();

        // Attached without being stored in _service, so it can only be found through GetComponent
        // on this object.
        gameObject.AddComponent<SmartBeatService>();

        // advertiseService gets the English implementation, which matches Region.English in the
        // build information.
        _service.advertiseService = gameObject.AddComponent<AdvertiseServiceEnglish>();
        _service.gccollectService = gameObject.AddComponent<GCCollectService>();
    }

    /// <summary>
    /// Copies the text of each pending Unity crash report into an array of the same length, then
    /// deletes them all. A null report leaves a null slot, and with no reports the result is empty.
    /// Because of the removal, a second call only returns reports made after the first.
    /// </summary>
    public string[] GetAndRemoveCrashReports()
    {
        var result = new string[UnityEngine.CrashReport.reports.Length];

        for (int i = 0; i < UnityEngine.CrashReport.reports.Length; i++) {
            if(null != UnityEngine.CrashReport.reports[i]) {
                result[i] = UnityEngine.CrashReport.reports[i].text;
            }
        }
        UnityEngine.CrashReport.RemoveAll();

        return result;
    }

    /// <summary>
    /// A second copy destroys its own GameObject and returns before touching any static state, so
    /// the first instance always wins. _instance is set before StartupServices so that the services
    /// attached during it can already reach it.
    /// </summary>
    public void Awake()
    {
        if(_instance != null)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;

        // Unity takes this value in bytes: 2147483648 is 2^31 bytes, or 2 GiB, of cached asset
        // bundles.
        Caching.maximumAvailableDiskSpace = 2147483648L;

        // Unity takes this in seconds: 2592000 is 30 × 86400, so unused cache entries expire after
        // 30 days.
        Caching.expirationDelay = 2592000;

        //ゲームの目標fpsは60Hzとするので変更しない
        Application.targetFrameRate = targetFrameRate;

        StartupServices();

        // Loaded after the services exist, in case language loading uses them.
        gameLanguage.Load();

        // Keeps the component's GameObject, and with it every attached service, alive when scenes
        // change.
        DontDestroyOnLoad(_instance);
    }

    /// <summary>
    /// Clears the static references first, so a new GARRIREXRacing can pass the duplicate check in
    /// its own Awake. Unity's Destroy only takes effect at the end of the frame. Until a new
    /// instance wakes, service throws.
    /// </summary>
    public void DestroyThis()
    {
        _instance = null;
        _service = null;
        Destroy(gameObject);
    }
}

#region Server URLs
/// <summary>
/// Static base addresses for asset bundles, web views, the game server and the maintenance page.
/// Each path is built by joining a base with a subdirectory when it is read.
/// </summary>
public static class GARRIREXRacingServerPath
{
    public static string viewHackSubDir = null;

    public static string assetBundleBase = "http://cdn.racing.example/";
    public static string assetBundleSubDir = "N9jUi5tm";
    /// <summary>
    /// Built fresh on each read, so changing assetBundleBase or assetBundleSubDir at runtime
    /// affects every later request.
    /// </summary>
    public static string assetBundle { get { return assetBundleBase + assetBundleSubDir; } }

    public static string webViewBase = "http://cdn.racing.example/";
    public static string webViewSubDir = "d0e9663e24f43e384b0a440df8025e07c42d6fed/";
    public static string webView
    {
        get
        {
            // Any non-null viewHackSubDir replaces webViewSubDir. Setting it back to null restores
            // the default.
            if (viewHackSubDir != null)
            {
                return webViewBase + viewHackSubDir;
            }
            return webViewBase + webViewSubDir;
        }
    }

    public static string game = "https://game.racing.example/game_server/";

    public static string maintenanceView = "http://maintenance.racing.example/html/";
}
#endregion

#region versioninfo

/// <summary>
/// Static build metadata: version, build profile and target Region.
/// </summary>
public static class GARRIREXRacingBuildInfomation
{

        public static string bundleVersion = "1.8.1";

        public static string date = "06/15/2015 17:28:47";

        public static string buildProfile = "Release";

        public static Region region = Region.English;

        public static string buildUser = "ci_build_user";

}

#endregion

#region server cert
public static class GARRIREXRacingServerCertDump
{
    public static byte[] raw = new byte[]
    {
    };
}
#endregion
