/*
 * Simulates one race car's forward speed and its boost effects. Each frame, Update applies air
 * drag and passes a wheel angular speed to the CarEngine for shifting and torque. It turns wheel
 * force minus a speed-squared brake into speed, caps that by a gear-derived top speed, then adds
 * nitro, drift-boost and rocket-start gains, which the Request methods arm and the Update* methods
 * count down. Start must run before any boost request, because it fetches the CarEffect component
 * those requests call; it also builds the 3D sound sources, finds the collider, nose offset and
 * drift pivot, and reparents the chassis, neon and shadow under the pivot. The shadow offset and
 * paused flag are static, so every car instance shares them.
 */
using UnityEngine;

/// <summary>
/// レース中の車の情報を保持するスクリプト
/// </summary>
[System.Serializable]
public class CarScript : MonoBehaviour
{
    //	---------------------------------------------------------------------
    //	定数
    //	---------------------------------------------------------------------
    /// <summary>にじいろ☆ドリームカー 車ID</summary>
    public const int CARID_NIJIIRO = 80100;

    /// <summary>ブレーキ力の係数</summary>
    private const float brakeCoeff = 15.0f;

    /// <summary>車の影の表示位置の補正値（未判定）</summary>
    private const float offsetShadowY_NAN = -999f;
    /// <summary>車の影の表示位置の補正値（ステージ）</summary>
    private const float offsetShadowY_Stage = 0.05f;
    /// <summary>車の影の表示位置の補正値（ガレージ）</summary>
    private const float offsetShadowY_Garage = 0.01f;

    //	---------------------------------------------------------------------
    //	システム変数
    //	---------------------------------------------------------------------
    /// <summary>車の影の表示位置の補正値</summary>
    private static float offsetShadowY = offsetShadowY_NAN;
    /// <summary> プレイヤーが操作する車は true、AI が操作する車は false</summary>
    public  bool isPlayer{ get; private set;}
    /// <summary>停止して動かないか true</summary>
    public static bool	paused;

    /// <summary>エンジン制御</summary>
    public CarEngine	engine{ get; private set;}

    //	---------------------------------------------------------------------
    //	基本性能
    //	---------------------------------------------------------------------
    /// <summary>パワーレベル</summary>
    public int powerLevel = 1000;
    /// <summary>コーナリングレベル</summary>
    public int corneringLevel = 1000;
    /// <summary>ダッシュレベル</summary>
    public int dashLevel = 1000;
    /// <summary>ニトロレベル</summary>
    public int nitroLevel = 1000;
    /// <summary>BOTの強さ（個別）</summary>
    public int aiLevel = 100;
    /// <summary>ニトロ発動判定用の確率（個別）</summary>
    public int aiNitroOdds = 10;


    //	---------------------------------------------------------------------
    //	パフォーマンス特性
    //	---------------------------------------------------------------------

    /// <summary>車の重さ[Kg]</summary>
    public float mass = 1800;
    /// <summary>空気抵抗係数</summary>
    public float dragCoefficient = 0.8f;
    /// <summary>エンジンのレスポンス係数</summary>
    public float engineResponse = 50;
    /// <summary>ロケットスタートのアクセルのふかし始め時のエンジン回転数</summary>
    public float rocketStartMinRpm = 5000.0f;
    /// <summary>ロケットスタートのアクセルのふかし終わり時のエンジン回転数</summary>
    public float rocketStartMaxRpm = 6500.0f;
    /// <summary>ドリフト女神ブーストの確率[%]</summary>
    public int	driftUltimateProbability = 5;
    /// <summary>ドリフト評価（ジャスト）の値</summary>
    public float driftRatingAtJust = 1f;
    /// <summary>ドリフト評価（エクセレント）の値</summary>
    public float driftRatingAtExcellent = 0.8f;
    /// <summary>Drift用サイドオフセットスピードのスケール</summary>
    public float sideOffsetSpeedCoeff = 0.2f;

    //	---------------------------------------------------------------------
    //	ブースト系
    //	---------------------------------------------------------------------
    /// <summary>ロケットスタートのニトロ持続時間</summary>
    public float rocketStartNitroTime = 0.5f;
    /// <summary>ロケットスタートのニトロの加速度[m/s]</summary>
    public float rocketStartAddSpeed = 5.0f;
    /// <summary>ドリフトブーストの持続時間</summary>
    public float driftMiniNitroTime = 0.5f;
    /// <summary>ドリフトブーストの加速度[m/s]</summary>
    public float driftMiniNitroAddSpeed = 5.0f;
    /// <summary>ドリフト女神ブーストの加速度の倍率</summary>
    public float driftUltimateAddSpeed = 10.0f;


    //	---------------------------------------------------------------------
    //	ニトロ系
    //	---------------------------------------------------------------------
    /// <summary>ニトロ持続時間</summary>
    public float nitroTime = 1.6f;
    /// <summary>ニトロの加速度[m/s]</summary>
    public float nitroAccelerationMs = 5.0f;
    /// <summary>ニトロ中の最高速度の上乗せ分</summary>
    public float nitroOverSpeed = 30.0f;

    //	---------------------------------------------------------------------
    //	パフォーマンス再現係数
    //	---------------------------------------------------------------------

    /// <summary>空ぶかし</summary>
    public float startWheelSpinRate = 0.9f;
    /// <summary>ニトロの使用可能回数</summary>
    public int nitroRemainingCount = 3;
    /// <summary>コースアウト時のブレーキ係数</summary>
    public float courseOutBrake = 0.75f;
    /// <summary>ドリフト時のブレーキ係数</summary>
    public float driftBrake = 0.1f;
    /// <summary>車の先端の座標</summary>
    public float noseOffset = 2.1f;
    /// <summary>タイヤの半径</summary>
    public float wheelRadius = 0.3f;
    /// <summary>計算に使ったDeltaTime</summary>
    public float nowDeltaTime = 0.030f;
    /// <summary> 車ID </summary>
    public int id;
    /// <summary>ダッシュレベルの速度係数</summary>
    public float dashLevelCoeff;
    /// <summary>ニトロレベルの速度係数</summary>
    public float nitroLevelCoeff;
    /// <summary>車固有ドリフト評価基準</summary>
    public float driftRatingAtGood;
    /// <summary>カーブ能力</summary>
    public float corneringAbility;
    //	---------------------------------------------------------------------
    //	入力ボーナスを含む最終性能
    //	---------------------------------------------------------------------
    /// <summary>ドリフトブーストの加速度 [m/s]</summary>
    private float driftAddSpeed;
    /// <summary>エンジン音の元のピッチ</summary>
    private float orgEnginePitch;

    /// <summary> エンジンサウンドを発するかどうか </summary>
    public bool enableEngineSound = true;

    //	---------------------------------------------------------------------
    //	情報リアルタイム更新
    //	---------------------------------------------------------------------
    /// <summary> 計算に使ったスピード</summary>
    public float speed;
    /// <summary> 前の位置、次フレームと比較して速度を図る</summary>
    public Vector3 prevPosi;
    /// <summary> 新しい位置、次フレームと比較して速度を図る</summary>
    public Vector3 nowPosi;
    /// <summary> ドリフト時の横流れの角度に乗るスピード</summary>
    public float sideOffsetSpeed;
    /// <summary> 車本体の回転角度（ハンドル）</summary>
    public float rotationAngle;
    /// <summary> ドリフト時の回転角</summary>
    public float driftAngle;
    /// <summary> ドリフト時の回転角度の速度</summary>
    public float driftAngleSpeed;
    /// <summary> 車の回転中心(ドリフトの回転軸)</summary>
    public GameObject driftPivot;
    /// <summary> アクセル値</summary>
    public float accel;
    /// <summary> ブレーキ値</summary>
    public float brake;
    /// <summary> シフトレバーを動かすリクエスト</summary>
    protected CarEngine.ShiftState shiftRequest;
    /// <summary> エンジン音</summary>
    private AudioDataSet engineSound = new AudioDataSet();
    /// <summary> スキッド音</summary>
    public AudioDataSet skidSound = new AudioDataSet();
    /// <summary> ニトロ開始音</summary>
    private AudioDataSet nitroStartSound = new AudioDataSet();
    /// <summary> ニトロのループ音</summary>
    private AudioDataSet nitroSound = new AudioDataSet();
    /// <summary> ロケットスタート音</summary>
    private AudioDataSet rocketStartSound = new AudioDataSet();

    //	---------------------------------------------------------------------
    //	エフェクト連携
    //	---------------------------------------------------------------------

    /// <summary>車のエフェクトスクリプト</summary>
    [System.NonSerialized]
    public CarEffect carEffectScript;

    //	--ニトロ系-----------------
    /// <summary>使用中か true（ニトロ）</summary>
    public bool isInUseNitro;
    /// <summary>残り時間（ニトロ）</summary>
    public float nitroRemainingTime;

    //	--ドリフトブーストノーマル-----------------
    /// <summary> ドリフトブーストを使用中か true（ノーマル）</summary>
    public bool isInUseMiniNitro;
    /// <summary> 残り時間（ドリフトブースト）</summary>
    public float miniNitroRemainingTime;
    /// <summary>  ドリフト結果（ドリフトブースト）</summary>
    public float miniNitroDriftRating;

    //	--ロケットスタート系-----------------

    /// <summary>ロケットスタートを使用中か true</summary>
    public bool isInUseRocketStartNitro;
    /// <summary>ロケットスタートの残り時間</summary>
    private float _rocketStartNitroRemainingTime;
    /// <summary>ロケットスタートの残り時間</summary>
    public float rocketStartNitroRemainingTime
    {
        // Reports 0 whenever the in-use flag is off, even while the private timer is still
        // positive.
        get
        {
            // A failed rocket start sets the timer but not the flag, so UpdateRocketStart still
            // adds the reduced boost while this getter returns 0.
            if (isInUseRocketStartNitro)
                return _rocketStartNitroRemainingTime;
            return 0;
        }
    }
    /// <summary> ロケットスタート失敗時の加速比率</summary>
    public float rocketStartFailedNitroRate;
    /// <summary> ロケットスタートの加速比率</summary>
    private float rocketStartNitroRatio = 1f;


    //	---------------------------------------------------------------------
    //	リザルト等向けのためのパフォーマンス実績記録オブジェクト
    //	---------------------------------------------------------------------
    /// <summary>レースシーンで使用中の車情報</summary>
    public RaceCarInformation carInfo;

    /// <summary>ニトロ能力補正への速度寄与率（つまり、速度が小さいほどニトロ能力は下がる）</summary>
    [System.NonSerialized]
    public float speedNitroCoeff;
    /// <summary>車の当たり判定（BoxCollider）を持っている子供GameObjectのうちXZ面積が最大のもの</summary>
    [System.NonSerialized]
    public GameObject colliderObj;
    /// <summary>colliderObjのワールドスケール</summary>
    [System.NonSerialized]
    public Vector3 colliderScale;
    /// <summary>音が鳴っているCurveID</summary>
    [System.NonSerialized]
    public int iCurve = 0;

    ///<summary>複数の音声データを管理するためにクラスで管理</summary>
    [System.Serializable]
    public class AudioDataSet{
        /// <summary>音声データの再生スクリプトのセット</summary>
        [System.NonSerialized]public AudioSource source;
    }
    /// <summary>
    /// Index i of this array is paired with index i of the SoundID list built in Start, so the two
    /// lists must keep the same order.
    /// </summary>
    private AudioDataSet[] audioDataSets;
    // 3Dサウンド関連
    private GameObject sound3ds;
    /// <summary>
    /// True only when the scene has no object tagged Garage; OnDestroy relies on it to know whether
    /// sound3ds was created.
    /// </summary>
    private bool enable3dsound;

    private float _slipRatio;
    /// <summary>
    /// Update uses this in two ways: it adds the engine's slipping share to the wheel angular
    /// speed, and it scales the engine force by (1 - slipRatio). At 0.25, for example, 75% of the
    /// wheel force reaches the speed. The setter does not limit the range.
    /// </summary>
    public float slipRatio
    {
        get
        {
            return _slipRatio;
        }
        set
        {
            _slipRatio = value;
        }
    }

    /// <summary>
    /// 車ID{@link CarScript#id}が にじいろ☆ドリームカー のものかを判定する。
    /// @return true ならば にじいろ☆ドリームカー、false なら にじいろ☆ドリームカー ではない。
    /// </summary>
    public bool isNijiiro()
    {
        // Inclusive range check: ids 80100 through 80199 return true, and 80200 returns false.
        return (CARID_NIJIIRO <= id) && (80199 >= id);
    }

    /// <summary>
    /// Writes the static offset shared by all cars; Start reads it when it places each shadow.
    /// </summary>
    static public void switchOffsetShadowY(bool onStage)
    {
        offsetShadowY = (onStage ? offsetShadowY_Stage : offsetShadowY_Garage);
    }

    //	---------------------------------------------------------------------
    //	初期化処理
    //	---------------------------------------------------------------------
    void Awake()
    {
        // Created in Awake so the engine exists before Start or any Update, since Update
        // dereferences it every frame.
        engine = new CarEngine(this);
    }
    void Start()
    {
        //プレイヤーの車かチェック
        isPlayer = (tag != "Enemy");
        //車の影の位置を補正
        if(this.name != "mirrorCar") { // ミラー用のコピー車両以外
            // The -999 sentinel means no car has decided yet. The first non-mirror car to start
            // picks the stage or garage value, depending on whether a top-level object tagged
            // Stage exists. Later cars reuse that value until OnDestroy resets it.
            if(offsetShadowY == offsetShadowY_NAN) {
                GameObject stage = UtilValsarel.FindTopGameObjectWithTag ("Stage");
                switchOffsetShadowY (stage != null);
            }
            Transform shadow = UtilValsarel.FindPartTransformByName(gameObject, "OffsetShadow");
            if (shadow != null) {
                Vector3 offset = shadow.localPosition;
                // Only the local Y changes; the shadow's X and Z placement is kept.
                offset.y = offsetShadowY;
                shadow.localPosition = offset;
            }
        }
        //停止フラグを初期化
        paused  = false;
        //エフェクトスクリプトを取得
        carEffectScript = gameObject.GetComponent<CarEffect>();
        // A probability of 100 or more turns the aura on at start. This line assumes a CarEffect
        // component is present.
        if(driftUltimateProbability >= 100){
            carEffectScript.EnableUltimateAura(true);
        }
        // シーンにガレージが存在するなら三次元サウンドを使わなくて済むのでメモリ節約のためにオブジェクト生成スキップ
        GameObject[] garegeArray = GameObject.FindGameObjectsWithTag("Garage");
        // Without a Garage-tagged object, each car creates its own positioned sound objects under
        // a child named sound3ds.
        enable3dsound = ((garegeArray == null) || (garegeArray.Length == 0));
        if(enable3dsound) {
            sound3ds = new GameObject();
            sound3ds.name = "sound3ds";
            sound3ds.transform.parent = gameObject.transform;
            UtilValsarel.resetTransform(sound3ds);
            audioDataSets = new AudioDataSet[]{
                engineSound,
                skidSound,
                nitroStartSound,
                nitroSound,
                rocketStartSound,
            };

            // The player car uses the 1P engine and skid sounds and every other car uses 2P; the
            // last three sounds are the same for all cars.
            var slist = new SoundManager.SoundID[]{
                // 3D
                (isPlayer ? SoundManager.SoundID.SE_ENGINE_1P : SoundManager.SoundID.SE_ENGINE_2P),
                (isPlayer ? SoundManager.SoundID.SE_DRIFT_SKID_1P : SoundManager.SoundID.SE_DRIFT_SKID_2P),
                SoundManager.SoundID.SE_NITRO_ON_3D,
                SoundManager.SoundID.SE_NITRO_LOOP,
                SoundManager.SoundID.SE_ROCKET_START,
            };
            for(int i=0; i<slist.Length; ++i) {
                var s = slist[i];
                var obj = SoundManager.InstantiateObj(s);
                // When no object is created, that AudioDataSet keeps a null source. Every playback
                // site checks for null before use, so that sound is simply silent.
                if (obj == null) {
                    // nop
                } else {
                    obj.transform.parent = sound3ds.transform;
                    UtilValsarel.resetTransform(obj);
                    audioDataSets[i].source = obj.GetComponent<AudioSource>();
                }
            }
            if(engineSound.source != null) {
                // Keeps the prefab's pitch as the base for the rpm-driven pitch in Update. Without
                // an engine source it stays 0.
                orgEnginePitch = engineSound.source.pitch;
            }
        }
        //自分と子供のオブジェクトでForeach
        foreach(Transform tmp in this.GetComponentsInChildren<Transform>() ) {
            var obj = tmp.gameObject;
            // Runs for the car itself and every descendant, so the chosen collider can be on any
            // level of the hierarchy.
            checkColliderObj (obj);
            switch(obj.tag){
            case "CarLocator_NoseOffset":
                // The locator's local Z becomes the distance from the car origin to its nose,
                // which CalcNoseOffset uses.
                noseOffset = obj.transform.localPosition.z;
                break;
            case "CarLocator_DriftPivot":
                driftPivot = obj;
                break;
            case "CarParts_SusFrontL":
                // Any child tagged as the front-left suspension sets the radius to this fixed
                // value.
                wheelRadius = 0.3f;
                break;
            }
        }
        //もしDriftPivotが空なら空のものを作っておく
        if(driftPivot == null) {
            // The fallback pivot copies the car's world position and rotation before parenting, so
            // it ends up at the car's origin with the car's orientation.
            driftPivot = new GameObject("DriftPivot");
            driftPivot.tag = "CarLocator_DriftPivot";
            driftPivot.transform.localPosition  = new Vector3(0f, 0f, 0.5f);
            driftPivot.transform.position       = gameObject.transform.position;
            driftPivot.transform.rotation       = gameObject.transform.rotation;
            driftPivot.transform.parent         = gameObject.transform;
            driftPivot.transform.localScale     = Vector3.one;
            // Matching the layer keeps the pivot and its reparented children in the same render
            // and physics layer as the car.
            driftPivot.layer = gameObject.layer; //ドリフトピボットの所属レイヤを車に合わせる
        }
        //シャーシ・ネオン・影をドリフトピボットの子にする
        if(driftPivot != null) {
            // The array is taken before any reparenting, so moving children under the pivot during
            // the loop does not change what gets visited.
            Transform[] childTransforms = this.GetComponentsInChildren<Transform>();
            foreach(Transform tmp in childTransforms ) {
                var obj = tmp.gameObject;
                switch(obj.name){
                case "OffsetChassis": //OffsetChassis: シャーシのこと
                case "OffsetNeon":    //ネオン
                case "OffsetShadow":  //影
                    obj.transform.parent = driftPivot.transform;
                    break;
                }
            }
        }
        //制御系ベクトルを初期化
        prevPosi = nowPosi = transform.position;
        // May be null; RequestNitro and RequestRocketStart check carInfo before writing to it.
        carInfo = gameObject.GetComponent<RaceCarInformation> ();
    }

    //オーディオクリップを読み込む
    private AudioClip GetAudioClip(string prefabName){
        // Loads a prefab by resource path and returns the clip of its AudioSource, or null if
        // either the prefab or the component is missing.
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        if (prefab == null){
            return null;
        }else{
            AudioSource audioSource = prefab.GetComponent<AudioSource>();
            if (audioSource == null){
                return null;
            }else{
                return audioSource.clip;
            }
        }
    }

    #region "最大の当たり判定オブジェクトの選択"
    //子オブジェクトのBoxColliderのうち、XZ面積が最大のものを記録する
    void checkColliderObj(GameObject obj){
        //BoxColliderじゃないなら処理する必要がない
        if((obj.collider == null) || !(obj.collider is BoxCollider)){
            // Objects without a collider, or with a non-box collider, are skipped.
            return;
        }
        //ワールドスケールを取得
        Vector3 scale = obj.transform.lossyScale;
        //XとZを使った面積で比較
        if(colliderObj == null){
            colliderObj = obj;
            colliderScale = scale;
        }else{
            // Compares world-scale X×Z, not the box's own size. With a kept scale of (2,1,3), area
            // 6, a new (1,1,5), area 5, loses; equal areas keep the earlier object.
            float lastArea = colliderScale.x * colliderScale.z;
            float arriveArea = scale.x * scale.z;
            if(arriveArea > lastArea){
                colliderObj = obj;
                colliderScale = scale;
            }
        }
    }
    #endregion

    //	---------------------------------------------------------------------
    //	毎フレームの更新
    //	---------------------------------------------------------------------
    void Update()
    {
        // A zero delta (for example a time scale of 0) skips the whole frame, including the
        // position history, so getRealSpeed keeps reporting the previous frame.
        if (Time.deltaTime == 0.0f) {
            return;
        }

        //------------------------------------------------------------
        //空気抵抗の処理
        //------------------------------------------------------------
        float airDensity = 1.225f;
        float CarSectionalArea = 2.25f;    //空気抵抗を受ける車体の前面の面積
        // Drag force is 0.5·ρ·v²·A·Cd. At 30 m/s with Cd 0.8 this gives 0.5·1.225·900·2.25·0.8 ≈
        // 992 N, which on 1800 kg over 0.03 s removes about 0.017 m/s.
        float f = 0.5f*airDensity*(speed*speed)*CarSectionalArea*dragCoefficient;
        speed -= f / mass * Time.deltaTime;
        // Drag can slow the car but never reverse it.
        speed = Mathf.Max(0f, speed);

        //------------------------------------------------------------
        //タイヤ回転数分を足した表現
        //------------------------------------------------------------
        float wheelOmega = speed / wheelRadius + Mathf.Abs(engine.EngineOmega / engine.totalGearRatio * slipRatio);

        //------------------------------------------------------------
        //制御系
        //------------------------------------------------------------
        CarEngine.ShiftControlInput shiftInput = new CarEngine.ShiftControlInput();
        // Fed the wheel angular speed computed just above: the rolling speed divided by the
        // radius, plus the slipping share of the engine's angular speed through the total gear
        // ratio.
        shiftInput.mtShiftState         = shiftRequest;
        shiftInput.deltaTime            = Time.deltaTime;
        shiftInput.shiftChangeTime      = 1.0f;
        shiftInput.wheelOmega           = wheelOmega;
        engine.ShiftControl(shiftInput);
        // Clearing the request makes each RequestShift or RequestNeutral act for one frame only.
        shiftRequest = CarEngine.ShiftState.NONE;

        //------------------------------------------------------------
        //物理演算系
        //------------------------------------------------------------
        CarEngine.UpdateInput engineInput = new CarEngine.UpdateInput();
        engineInput.accel = accel;
        engineInput.deltaTime = Time.deltaTime;
        engineInput.gravity = 9.8f;
        engineInput.wheelWidth = 0.38f;
        // The wheels are always treated as touching the ground, and the current speed and wheel
        // angular speed go to the engine update.
        engineInput.isWheelGround = true;
        engineInput.wheelOmega = wheelOmega;
        engineInput.speedMs = speed;
        engine.Update(engineInput);

        //------------------------------------------------------------
        //速度処理
        //------------------------------------------------------------

        float engineForce = engine.WheelOutForce * (1f - slipRatio);

        //ブレーキで受ける力を求める
        float brakeForce = brake * Mathf.Pow(speed,2) * brakeCoeff;
        // Brake force grows with the square of speed. With brake 1 at 20 m/s, 1·400·15 = 6000 N,
        // which on 1800 kg is about 3.3 m/s² of slowing.
        float force = engineForce - brakeForce;
        speed += force / mass * Time.deltaTime;

        // Engine rpm divided by gear and final ratio gives wheel rpm; times the circumference and
        // divided by 60 gives m/s. For 6000 rpm, gear 1.0, final 4.0 and radius 0.3, that is
        // 1500·1.885/60 ≈ 47 m/s.
        float maxSpeed = engine.EngineRpm
                         / (engine.performance.gearRatios[engine.ShiftPos] * engine.performance.finalGearRatio)
                         * (2f * wheelRadius * Mathf.PI) / 60f;
        maxSpeed += isInUseNitro ? nitroOverSpeed : 0f;
        // The cap comes before the boost updates, so boost gains added this frame go uncapped
        // until the next frame's clamp.
        speed = Mathf.Clamp(speed, 0f, maxSpeed);

        //------------------------------------------------------------
        //後押し表現
        //------------------------------------------------------------
        UpdateNitro();
        UpdateMiniNitro();
        UpdateRocketStart();

        if (engineSound.source != null) {
            if (enableEngineSound) {
                if (!engineSound.source.isPlaying) {
                    engineSound.source.Play();
                }
            } else {
                if (engineSound.source.isPlaying) {
                    engineSound.source.Stop();
                }
            }
            // Pitch rises linearly with rpm. With a base pitch of 1, 3500 rpm gives 0.2 + 1 = 1.2.
            engineSound.source.pitch = 0.2f + orgEnginePitch * (engine.EngineRpm / 3500.0f);
        }
        //ニトロ中なら車体を揺らす
        if(isInUseNitro) {
            var suspension = gameObject.GetComponent<CarSuspension>();
            if(suspension != null) {
                // Sent every frame while nitro is active, so the shaking lasts as long as the
                // nitro does.
                suspension.SendMessage( "EnableBodyShake" );
            }
        }
        //データロガーにデータ送る  debug
        DataLogger dlogger = gameObject.GetComponent<DataLogger>();
        // Only cars with a DataLogger component record the frame's forces and rpm.
        if(dlogger != null) {
            dlogger.current.accel   = engineForce;
            dlogger.current.brake   = brakeForce ;
            dlogger.current.rpm     = engine.EngineRpm;
        }
        //ベロシティ記録
        prevPosi = nowPosi;
        // These two positions span one frame; getFrameSpeed and getRealSpeed measure from them.
        nowPosi = transform.position;
        var deltaTime = Time.deltaTime;
        nowDeltaTime = deltaTime;
        // Runs last, so while paused, any speed gained this frame is discarded. The boost timers
        // still count down.
        if(paused) {
            //停止中は速度を0にする
            speed = 0f;
        }
    }
    public float getRealSpeed() {
        // Measured speed from actual movement: 0.9 m moved over a 0.03 s frame gives 30 m/s. A
        // zero delta gives 0 rather than dividing by zero.
        var speed = ((nowDeltaTime == 0) ? 0f : getFrameSpeed() / nowDeltaTime);
        return speed;
    }
    //1フレームの移動距離を取る
    public float getFrameSpeed() {
        var dis = Vector3.Distance(prevPosi, nowPosi);
        return dis;
    }

    //ギアチェンジ要求
    public void RequestShift(CarEngine.ShiftState shift)
    {
        // Consumed and cleared by the next Update; a second call before then replaces the first.
        shiftRequest = shift;
    }
    public void RequestNeutral()
    {
        shiftRequest = CarEngine.ShiftState.NEUTRAL;
    }
    //車の先端位置を考慮したパス上の位置の比率を求める
    public float CalcNoseOffset(float rate, float outRate, float driftAngle)
    {
        // Without a RaceCarInformation or a path, the given rate is returned unchanged.
        RaceCarInformation cinfo = gameObject.GetComponent<RaceCarInformation>();
        if(cinfo && cinfo.path) {
            // ドリフト角を考慮した先端までの距離
            float offset = Mathf.Cos(Mathf.Deg2Rad * driftAngle) * noseOffset;
            return cinfo.path.IteratePathPosisionRatio(rate, outRate, offset);
        }
        return rate;
    }

    //通常ニトロ要求
    public void RequestNitro()
    {
        // Ignored while nitro is running or when no uses remain; each accepted call uses up one
        // charge.
        if (!isInUseNitro && nitroRemainingCount > 0)
        {
            nitroRemainingCount--;
            nitroRemainingTime = nitroTime;
            isInUseNitro = true;
            // Assumes Start has already fetched a CarEffect for this car.
            carEffectScript.EffectNitro();
            if (nitroStartSound.source != null) {
                nitroStartSound.source.Play();
            }
            //ニトロを使った位置を記録する
            if(carInfo) {
                // Stores the car's nose path ratio at the moment of use in carInfo's list.
                carInfo.nitroUseHistory.Add(carInfo.nowNosePosRate);
            }
        }
    }

    //ドリフトブーストの走り出し要求
    public void RequestMiniNitro(bool exellent, float driftRating)
    {
        _requestMiniNitro(false, exellent, driftRating);
    }

    //ドリフト女神ブーストの走り出し要求
    public void RequestUltimateNitro()
    {
        // The ultimate boost always uses a rating of 1 and plays the ultimate sound instead of the
        // good or excellent one.
        _requestMiniNitro(true, false, 1);
    }

    //ドリフトブースト共通処理
    void _requestMiniNitro(bool ultimate, bool exellent, float driftRating) {
        //プレイヤーの車のみ効果音を鳴らす
        if (tag != "Enemy") {
            // The player sound plays only for cars not tagged Enemy, the same rule Start uses for
            // isPlayer.
            if (ultimate) {
                SoundManager.Play(SoundManager.SoundID.SE_DRIFT_ULTIMATE);
            } else {
                SoundManager.SoundID sid = (exellent ? SoundManager.SoundID.SE_DRIFT_EXCELENT : SoundManager.SoundID.SE_DRIFT_GOOD);
                SoundManager.Play(sid);
            }
        }

        miniNitroDriftRating = driftRating;
        miniNitroRemainingTime = driftMiniNitroTime;
        // The ultimate boost multiplies the normal gain. With the default values, 5 × 10 = 50 m/s²
        // instead of 5.
        driftAddSpeed = ((!ultimate) ? driftMiniNitroAddSpeed: driftMiniNitroAddSpeed * driftUltimateAddSpeed);
        // A duration of 0 or less shows no effect; UpdateMiniNitro then clears the flag on its
        // next run.
        if(0 < driftMiniNitroTime) {
            carEffectScript.EffectMiniNitro();
        }
        // A new request during a running boost restarts the timer and replaces the rating and
        // gain.
        isInUseMiniNitro = true;
        // A static flag for the camera script, set by whichever car boosts.
        DefaultCurveCameraScript.miniNitroTrigger = true;
    }

    //ロケットスタートの走り出し要求
    public void RequestRocketStart(bool isSuccess)
    {
        // Ignored while a successful rocket start is active. Because failures leave the flag off,
        // a later call can still replace a failed one.
        if (!isInUseRocketStartNitro)
        {
            _rocketStartNitroRemainingTime = rocketStartNitroTime;
            if (isSuccess) {
                // The after-fire effect is skipped for cars whose id falls in the isNijiiro range.
                if(!isNijiiro()){
                    carEffectScript.EnableAfterFire(rocketStartNitroTime);
                }
                // The sound and the recorded success both need carInfo and an engine-start source;
                // without either, the boost still applies.
                if(carInfo && rocketStartSound.source != null) {
                    rocketStartSound.source.Play();
                    carInfo.rocketStartResult = true;
                }
                isInUseRocketStartNitro = true;
                rocketStartNitroRatio = 1.0f;
            }
            else {
                // On failure the boost runs for the same time but scaled by this rate.
                rocketStartNitroRatio = rocketStartFailedNitroRate;
            }
        }
    }

    //ニトロの更新処理
    void UpdateNitro()
    {
        if (isInUseNitro)
        {
            // The expiry check comes before the decrement, so the frame that ends nitro still
            // applies the acceleration below.
            if (nitroRemainingTime <= 0)
            {
                if (nitroStartSound.source != null) nitroStartSound.source.Stop();
                if (nitroSound.source != null) nitroSound.source.Stop();
                isInUseNitro = false;
            }else{
                nitroRemainingTime -= Time.deltaTime;
                //開始音の後にループ音が始まるようにする
                if (nitroSound.source != null && !nitroSound.source.isPlaying){
                    if(nitroStartSound.source != null){
                        if (!nitroStartSound.source.isPlaying){
                            nitroSound.source.Play();
                        }
                        else if(nitroStartSound.source.time > 1.0f){
                            nitroSound.source.Play();
                        }
                    }else{
                        nitroSound.source.Play();
                    }
                }
            }
            // Speed in m/s is turned into a display speed (×3.6, then ×SPEEDMAG), capped at 100,
            // then scaled to 0–1, so a slow car gains less. For example, if the product is 72 the
            // coefficient is 0.72, giving 5·0.72·0.03 ≈ 0.11 m/s per frame.
            speedNitroCoeff = Mathf.Min(speed * 3.6f * RaceCarInformation.SPEEDMAG, 100.0f) / 100.0f;
            float acceleration = nitroAccelerationMs * speedNitroCoeff * Time.deltaTime ;
            speed += acceleration;
        }
    }
    //一定時間加速を保持処理
    void UpdateMiniNitro()
    {
        if (miniNitroRemainingTime > 0)
        {
            miniNitroRemainingTime -= Time.deltaTime;
            // The gain scales with the drift rating. Rating 0.8 with gain 5 over 0.03 s adds 0.12
            // m/s.
            speed += driftAddSpeed * Time.deltaTime * miniNitroDriftRating;
        }else{
            isInUseMiniNitro = false;
        }
    }
    //一定時間加速を保持処理
    void UpdateRocketStart()
    {
        // The speed gain depends only on this timer, not on the in-use flag, so failed starts also
        // accelerate.
        if (_rocketStartNitroRemainingTime > 0)
        {
            _rocketStartNitroRemainingTime -= Time.deltaTime;
            // With the defaults over 0.5 s, a success adds 5·1·0.5 = 2.5 m/s in total.
            speed += rocketStartAddSpeed * rocketStartNitroRatio * Time.deltaTime;
        }else{
            isInUseRocketStartNitro = false;
        }
    }

    #region "エンジン音系"
    //エンジン音を止めるメソッド
    public void StopEngineSound(){
        // Only sets the flag; the next Update stops the playing source.
        enableEngineSound = false;
    }
    #endregion

    #region "三次元サウンド処理"
    void OnDestroy() {
        // Resets the shared shadow offset so the next car to start decides it again for the new
        // scene.
        offsetShadowY = offsetShadowY_NAN;
        if (enable3dsound) {
            // Children whose names start with SE_ are released through SoundManager before the
            // parent object is destroyed.
            foreach(Transform child in sound3ds.transform) {
                var cn = child.name;
                if(cn.StartsWith( "SE_" )) {
                    SoundManager.remove3D(child.gameObject);
                }
            }
            Destroy(sound3ds);
        }
    }
    #endregion

    #region private/protected func
    void MPRINT(string s) {
    }
    void MWARN(string s) {
    }
    #endregion
}
