/*
 * Runs one Unity scene of a falling-ball shooting game. Start caches the manager components, loads
 * settings, localization, sound and ads, then shows either the first-launch intro or the title
 * screen. StartGame resets the run and launches the StageLoop coroutine. StageLoop times
 * sub-stages, changes gravity, triggers boss, bonus, HEXA and stealth stages, and spawns or
 * recycles balls. When the bit panel's sum changes or a ball becomes eligible, matching balls are
 * locked nearest first up to GL_LockOnMax, each lock pairing a line with a missile, and HitBitBall
 * scores the kill and picks the next target. Game over, continues, tutorial chapters, ads and
 * review prompts all lead back to InitAndAppearTitle or to a fresh StageLoop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TextFx;
using UnityEngine.Advertisements;

/// <summary>
/// GL_ fields are public but hidden from the Inspector, so other scene components can read run
/// state such as the ball list, stage number and lock limits. GI_ fields are Inspector references,
/// and the ones used below are dereferenced without null checks.
/// </summary>
public class GameManager : SceneBase
{
    ///< ゲーム管理クラス
    #region Const定義

    ///< ポップアップウィンドウの開く時間
    private const float DEF_OPEN_ANIME_DURATION = 0.3f;

    ///< ポップアップウィンドウの消える時間
    private const float DEF_HIDE_ANIME_DURATION = 0.3f;

    #endregion

    #region Public変数

    [Header("=====【Public変数】=====")]

    // テストモード
    public bool GI_TestMode;

    // テストモードパラメータ
    public TestParameter GI_TestParam;

    // スター総数
    public int GI_TotalStar;

    [Header("=====【シーン参照オブジェクト】=====")]

    // インスペクタ参照オブジェクト : PlayerPrefsManager
    public GameObject GI_PlayerPrefsManager;

    // インスペクタ参照オブジェクト : AudioSource
    public GameObject GI_AudioManager;

    // インスペクタ参照オブジェクト : ランキング管理
    public RankingManager GI_RankingManager;

    // インスペクタ参照オブジェクト : アプリ内課金リスナー
    public GameObject GI_IAPListener;

    [Header("=====【Prefab参照オブジェクト】=====")]

    // インスペクタ参照オブジェクト : ロック線管理Prefab
    public GameObject GI_LockOnPrefab;

    // インスペクタ参照オブジェクト : ロックミサイルPrefab
    public GameObject GI_MissilePrefab;

    // インスペクタ参照オブジェクト : BitBall Prefab
    public GameObject GI_BallPrefab1;

    // インスペクタ参照オブジェクト : BitBall Prefab
    public GameObject GI_BallPrefab2;

    // インスペクタ参照オブジェクト : BitBall Prefab
    public GameObject GI_BallPrefab3;

    // インスペクタ参照オブジェクト : BitBall Prefab
    public GameObject GI_BallPrefab4;

    // インスペクタ参照オブジェクト : BitBall Prefab
    public GameObject GI_BallPrefab5;

    // インスペクタ参照オブジェクト : BitBall Prefab
    public GameObject GI_BallPrefab6;

    // インスペクタ参照オブジェクト : BitBall Prefab
    public GameObject GI_BallPrefab8;

    // ロボ破壊演出Prefab
    public GameObject GI_RoboDestroyPrefab;

    // ボール破壊演出Prefab
    public GameObject GI_BallDestroyPrefab;

    // ボス破壊演出Prefab
    public GameObject GI_BossDestroyPrefab;

    // インスペクタ参照オブジェクト：BitRobo
    public GameObject GI_BitRobo;

    // インスペクタ参照オブジェクト : StageTopObject
    public GameObject GI_StageTop;

    // インスペクタ参照オブジェクト : BitBallCreateTopObject
    public GameObject GI_BitBallTop;

    // インスペクタ参照オブジェクト : BitPanelTopObject
    public GameObject GI_BitPanel;

    // インスペクタ参照オブジェクト : ゲーム画面背景
    public SpriteRenderer GI_BackGame;

    // インスペクタ参照オブジェクト : チュートリアル画面背景
    public SpriteRenderer GI_BackTutor;

    // インスペクタ参照オブジェクト : PowerUpBaloonPanel
    public Image GI_PowerUpBaloon;

    // インスペクタ参照オブジェクト : RemoveAdsBaloonPanel
    public Image GI_RemoveAdsBaloon;

    // インスペクタ参照オブジェクト : Stage管理オブジェクト
    public GameObject GI_StageManager;

    [Header("=====【Canvas参照オブジェクト】=====")]

    // インスペクタ参照オブジェクト : Bitパネル用Canvas
    public Canvas GI_BitPanelCanvas;

    // インスペクタ参照オブジェクト : オーバーレイ用Canvas
    public Canvas GI_OverRayCanvas;

    // インスペクタ参照オブジェクト : ScreenRect
    public RectTransform GI_ScreenRect;

    // インスペクタ参照オブジェクト : ロックラインのスタート位置
    public RectTransform GI_ScopeTop;

    // インスペクタ参照オブジェクト : 目視用位置オブジェクト
    public RectTransform GI_VisibleAnchor;

    // インスペクタ参照オブジェクト : 広告バナー表示用
    public RectTransform GI_AdsPanel;

    // インスペクタ参照オブジェクト : パワーアップ・ボタン
    public Button GI_PowerUpButton;

    // インスペクタ参照オブジェクト : 広告消去・ボタン
    public Button GI_RemoveAdsButton;

    // インスペクタ参照オブジェクト : Popupウィンドウ表示用Canvas
    public Canvas GI_PopupCanvas;

    // インスペクタ参照オブジェクト : Infoウィンドウ表示用Canvas
    public Canvas GI_InfoCanvas;

    // インスペクタ参照オブジェクト : パワーアップウィンドウ表示用Canvas
    public Canvas GI_PowerUpCanvas;

    // インスペクタ参照オブジェクト : 終了確認画面パネル
    public Image GI_ExitPanel;

    // インスペクタ参照オブジェクト : ゲームオーバー表示用画像
    public Image GI_GameOverPanel;

    // インスペクタ参照オブジェクト : ログイン・パネル
    public Image GI_LoginPanel;

    // インスペクタ参照オブジェクト : オープニング表示用Canvas
    public Canvas GI_IntroCanvas;

    // インスペクタ参照オブジェクト : ボス警戒演出用Canvas
    public Canvas GI_BossCanvas;

    // インスペクタ参照オブジェクト : ボス表示位置測定オブジェクト
    public GameObject GI_MeasureAnchor;

    // インスペクタ参照オブジェクト : デバッグパネル
    public Image GI_DebugPanel;

    // インスペクタ参照オブジェクト : デバック機能１
    public Button GI_DebugButton1;

    // インスペクタ参照オブジェクト : デバック機能２
    public Button GI_DebugButton2;

    // インスペクタ参照オブジェクト : デバック機能３
    public Button GI_DebugButton3;

    // インスペクタ参照オブジェクト : デバック機能４
    public Button GI_DebugButton4;

    // インスペクタ参照オブジェクト : デバック機能５
    public Button GI_DebugButton5;

    [Header("=====【画面表示テキスト】=====")]

    // インスペクタ参照オブジェクト : スコア表示テキスト
    public Text GI_ScoreTitle;

    // インスペクタ参照オブジェクト : High表示テキスト
    public Text GI_ScoreTitleHigh;

    // インスペクタ参照オブジェクト : スコア表示テキスト
    public Text GI_ScoreText;

    // インスペクタ参照オブジェクト : スター表示テキスト
    public Text GI_StarText;

    // インスペクタ参照オブジェクト : RANK表示テキスト
    public Text GI_RankTitle;

    // インスペクタ参照オブジェクト : High表示テキスト
    public Text GI_RankTitleHigh;

    // インスペクタ参照オブジェクト : ランク表示テキスト
    public Text GI_RankText;

    // インスペクタ参照オブジェクト : 得点ランク表示テキスト
    public Text GI_RankGameOverText;

    [Header("=====【FX系テキスト】=====")]

    // インスペクタ参照オブジェクト : 得点獲得時に表示するスターPrefab
    public GameObject GI_StarPrefab;

    // インスペクタ参照オブジェクト : ボス到来表示用
    public TextFxUGUI GI_BossWarning;

    // インスペクタ参照オブジェクト : HEXA到来表示用
    public TextFxUGUI GI_HexaWarning;

    // インスペクタ参照オブジェクト : STEALTH到来表示用
    public TextFxUGUI GI_StealthWarning;

    // インスペクタ参照オブジェクト : 掛け声表示用
    public TextFxUGUI GI_StageDialog;

    // インスペクタ参照オブジェクト : ボスステージ警告
    public TextFxUGUI GI_BossStageWarning;

    // インスペクタ参照オブジェクト : ボスステージクリア表示
    public TextFxUGUI GI_BossStageClearDialog;

    // インスペクタ参照オブジェクト : ボーナスステージ警告
    public TextFxUGUI GI_BonusWarning;

    // インスペクタ参照オブジェクト : トレーニングモード表示
    public TextFxUGUI GI_TrainingText;

    // インスペクタ参照オブジェクト : 誉め言葉１
    public TextFxUGUI GI_PraiseText01;

    // インスペクタ参照オブジェクト : 誉め言葉２
    public TextFxUGUI GI_PraiseText02;

    // インスペクタ参照オブジェクト : 誉め言葉３
    public TextFxUGUI GI_PraiseText03;

    // インスペクタ参照オブジェクト : 誉め言葉４
    public TextFxUGUI GI_PraiseText04;

    // インスペクタ参照オブジェクト : 誉め言葉５
    public TextFxUGUI GI_PraiseText05;

    // インスペクタ参照オブジェクト : ポップアップコントローラー
    public PopupHowToController GI_PopupHowTo;

    // インスペクタ参照オブジェクト : アラートコントローラー
    public AlertController GI_AlertCon;

    #endregion Public変数

    #region Struct定義

    //! @struct stLockOn
    //! @brief ロックオンパラメータ
    public struct stLockOn
    {
        /// <summary>
        /// Lock slots are reused. LockOff clears Enabled and TargetBall but keeps LockLine and
        /// MyMissile. LockOn fills the first disabled slot before CreateLockLine appends a new one,
        /// so this class never removes entries from GL_Locks.
        /// </summary>
        public bool Enabled;                         ///< 使用中かどうか
        public LockOnController LockLine;   ///< ロック線パラメーター
        public BitBallController TargetBall;     ///< ロック対象
        public MissileController MyMissile;     ///< ミサイルパラメーター
        public Image CrossHair;             ///< 照星
    }

    #endregion Struct定義

    #region Protected定義（子クラスからこの変数にアクセルする）

    /// <summary>
    /// Set in Start from GI_PlayerPrefsManager. Every method that reads prefs depends on Start
    /// having run first.
    /// </summary>
    [HideInInspector]
    public PlayerPrefsManager GL_Prefs;

    // ミュージックコントローラー
    [HideInInspector]
    public MusicManager GL_MusicMan;

    // BitPanel
    [HideInInspector]
    public BitPanelController GL_BitPanel;

    // ボールの格納リスト
    [HideInInspector]
    public List<BitBallController> GL_Balls;

    // ロックパラメータ
    [HideInInspector]
    public List<stLockOn> GL_Locks;

    // 現在のステージ番号
    [HideInInspector]
    public int GL_StageNumber;

    // ロックオン上限数
    [HideInInspector]
    public int GL_LockOnMax;

    // ミサイルのスピードMAX
    [HideInInspector]
    public float GL_MissileSpeed;

    // ゲームモードフラグ
    [HideInInspector]
    public bool GL_IsGameMode;

    // ボール撃墜数
    [HideInInspector]
    public int GL_BallDestroyCount;

    // ゲーム開始からスコア
    [HideInInspector]
    public int GL_TotalScore;

    //! フラグ：2x動画視聴したか
    [HideInInspector]
    public bool GL_ViewedDoublePointAd;

    //! コンティニュー回数
    [HideInInspector]
    public int GL_ContinueCount;

    // 掛け声表示時間制御用ワーク
    [HideInInspector]
    public TextFxUGUI[] GL_WarningList;

    // 誉め言葉制御用ワーク
    [HideInInspector]
    public TextFxUGUI[] GL_PraiseList;

    // チャプターパラメーター
    [HideInInspector]
    public ChapterParameter GL_ChapterParam;

    // HEXA ON/OFF
    [HideInInspector]
    public bool GL_IsHexaMode;

    #endregion Protected定義

    #region Private定義

    // オーバーレイ管理
    private OverRayManager PV_OverRayMan;

    // ステージ管理
    private StageManager PV_StageMan;

    // イントロ管理
    private IntroManager PV_IntroMan;

    // 広告コントローラー
    private AdsPanelManager PV_AdsMan;

    // ポップアップコントローラー
    private PopupManager PV_PopupMan;

    // インフォメーションコントローラー
    private InfoManager PV_InfoMan;

    // パワーアップコントローラー
    private PowerUpManager PV_PowerMan;

    // ログインコントローラー
    private PopupLoginController PV_LoginCon;

    // アニメーションコントローラー
    private BitRoboAnimeController PV_RoboCon;

    // ボス状態ON/OFFフラグ
    private bool PV_IsBossMode;

    // ゲームオーバーフラグ
    private bool PV_IsGameOver;

    // チュートリアル終了フラグ
    private bool PV_IsTutorFinish;

    // 総ボールカウンター
    private int PV_TotalBallCount;

    // ロックオンカウンター
    private int PV_LockCount;

    // SE音ウェイト
    private float PV_SoundInterval;

    // ボールの落下速度
    private BALL_GRAVITY PV_BallGravity;

    // 重力
    private float PV_WorldGravity;

    // ボーナスステージフラグ
    private bool PV_IsBonusStage;

    // 総ゲーム時間
    private float PV_TotalGameDuration;

    // ボス撃破時間
    private float PV_BossTime;

    // ボーナス撃破時間
    private float PV_BonusTime;

    // 現れるボス
    private List<BIT_TYPE> PV_BossList;

    // ボスビットナンバー
    private List<int> PV_BossNumList;

    // 現在の重力
    private float PV_currentGravity;

    // ビットロボ消滅エフェクト
    private ParticleSystem PV_DeadEffect;

    // テストモード：被弾しないフラグ
    private bool PV_TestNoDamage;

    // ビット表示フラグ
    private bool PV_IsBitVisible = true;

    // ボール生成フラグ
    private bool PV_ProduceBalls = true;

    // メインステージ番号
    private int PV_MainStageNum = 1;

    #endregion Private定義

    #region MonoBehaviour Methods

    /// <summary>
    /// アプリケーション初期起動
    /// </summary>
    void Start()
    {
        // 各種管理クラスをキャッシュ
        GL_Prefs = GI_PlayerPrefsManager.GetComponent<PlayerPrefsManager>();
        // All components are cached before any init call, because the managers set up further down
        // receive these references. Until PV_PopupMan is assigned, Update skips its Escape
        // handling.
        GL_MusicMan = GI_AudioManager.GetComponent<MusicManager>();
        GL_BitPanel = GI_BitPanel.GetComponent<BitPanelController>();
        PV_OverRayMan = GI_OverRayCanvas.GetComponent<OverRayManager>();
        PV_StageMan = GI_StageManager.GetComponent<StageManager>();
        PV_IntroMan = GI_IntroCanvas.GetComponent<IntroManager>();
        PV_AdsMan = GI_AdsPanel.GetComponent<AdsPanelManager>();
        PV_PopupMan = GI_PopupCanvas.GetComponent<PopupManager>();
        PV_InfoMan = GI_InfoCanvas.GetComponent<InfoManager>();
        PV_PowerMan = GI_PowerUpCanvas.GetComponent<PowerUpManager>();
        PV_LoginCon = GI_LoginPanel.GetComponent<PopupLoginController>();
        PV_RoboCon = GI_BitRobo.GetComponent<BitRoboAnimeController>();

        // 最初はOff
        GI_PopupCanvas.gameObject.SetActive(false);
        // These four canvases start hidden whatever state the scene was saved in, so no panel or
        // intro shows until something activates it.
        GI_IntroCanvas.gameObject.SetActive(false);
        GI_InfoCanvas.gameObject.SetActive(false);
        GI_PowerUpCanvas.gameObject.SetActive(false);

        // デバッグパネル
        InitDebugPanel();

        // PlayerPrefの初期化
        GL_Prefs.Init();

        // 定数情報(ビットボス属性)
        CommonConsts.InitBossParam();

        // ローカライズ情報初期化
        CommonLocalizer.Init();

        // BGM・SEの初期化
        SoundPlayer.Init();

        // サーバーから取得した情報で上書き
        CommonData.InitRemoteSetting(
            GL_Prefs,
            PV_StageMan.GL_DefaultGravity,
            PV_StageMan.GL_GravityPlus,
            PV_StageMan.GL_GravityMax,
            PV_StageMan.GL_HexaStage,
            PV_StageMan.GL_StealthStage);

        // GA計測完了
        CommonData.SendTrackEvent(TRACK_TYPE.SESSION_START);
        Debug.Log("計測情報[CommonData.SendTrackEvent] : TRACK_TYPE.SESSION_START");

        //ランキングの初期化
        GI_RankingManager.Auth();

        // BGM準備
        GL_MusicMan.Init(GL_Prefs);

        // パラメーターの読み込み
        SetMusicVolume();
        // Volumes come from the prefs loaded by GL_Prefs.Init above. MusicManager has already been
        // given those prefs by its own Init, so its volume can be set now.
        SetSoundVolume();

        // 初回起動の場合
        if (CommonData.GL_IsFirstContact)
        {
            // ローカライズ言語をアルゴリズムで選ぶ
            CommonLocalizer.ChoiceLocalize();

            // ローカライズをPlayerPrefに書く
            int lang = CommonLocalizer.GetLocalizeIndex();
            // On first launch the language chosen by CommonLocalizer is written to prefs and then
            // read back through GL_Prefs.GL_LocalizeIndex. Both branches therefore apply the
            // language from the same prefs field.
            GL_Prefs.SetPrefsLocalizeIndex(lang);

            // ローカライズ
            CommonLocalizer.SetLocalizeIndex(GL_Prefs.GL_LocalizeIndex);
        }
        else
        {
            // ローカライズ
            CommonLocalizer.SetLocalizeIndex(GL_Prefs.GL_LocalizeIndex);
        }

        // 各シーン共通の初期化処理
        InitSceneCommon();

        // 管理システムの初期化
        PV_RoboCon.InitBitRobo(this);

        // BitBallの親
        GI_StageTop.SetActive(true);

        // ブロックパラメータ設定
        PV_StageMan.InitStageParameter();

        // 背景色
        PV_StageMan.SetBackColor(0, false);

        // ball総数
        PV_TotalBallCount = 0;

        // Ads初期化
        PV_AdsMan.InitAppAds(this);

        // PopupManager初期化
        PV_PopupMan.InitPopup(this, GL_Prefs);

        // InfoManager初期化
        PV_InfoMan.InitPopup(this, GL_Prefs);

        // PowerManager初期化
        PV_PowerMan.InitPopup(this, GL_Prefs);

        // GI_TotalStar is the in-memory star count, copied from prefs here. It is written back
        // through SetTotalPoints in three places: UpdateTotalStar under its conditions,
        // DestroyBitRobo, and the fifth debug button.
        GI_TotalStar = GL_Prefs.GL_TotalPoints;
        GI_StarText.text = GL_Prefs.GL_TotalPoints.ToString();

        //広告の初期化
        if (Advertisement.isSupported) {
            // Unity Ads is initialised only on platforms where it reports support. PlayGameOverAds
            // later checks IsReady before showing anything.
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", true);
        }

        // ボタン：パワーアップ
        GI_PowerUpButton.onClick.AddListener(() => { TapPowerUpButton(); });

        // ボタン：広告消去
        GI_RemoveAdsButton.onClick.AddListener(() => { OpenRemoveAdsPanel(); });

        // 掛け声テキスト
        GL_WarningList = new TextFxUGUI[]
        {
            GI_BossWarning,
            GI_HexaWarning,
            GI_StealthWarning,
            GI_StageDialog
        };

        // GL_PraiseList holds the five praise texts in a fixed order. DestroyBitBall picks entries
        // by index, so reordering this array changes which texts can appear at the halfway point.
        GL_PraiseList = new TextFxUGUI[]
        {
            GI_PraiseText01,
            GI_PraiseText02,
            GI_PraiseText03,
            GI_PraiseText04,
            GI_PraiseText05
        };

        //ボス撃破制御用
        PV_BossList = new List<BIT_TYPE>();
        // PV_BossList holds the boss types expected on screen. PV_BossNumList holds the bit
        // numbers already given to bosses, so CreateBossBitBall can avoid handing two bosses the
        // same number.
        PV_BossNumList = new List<int>();

        //ビットロボ消滅エフェクト
        GameObject obj = Instantiate(GI_RoboDestroyPrefab);
        // The robot's destruction effect is created once here, parented to the stage with its
        // world position kept, and left inactive. DestroyBitRobo activates and replays this same
        // instance at every game over.
        obj.transform.SetParent(GI_StageTop.transform, true);
        obj.transform.position = GI_BitRobo.transform.position;
        obj.SetActive(false);
        PV_DeadEffect = obj.GetComponent<ParticleSystem>();

        // 初回起動時、オーバーレイを見えない状態にする
        if (CommonData.GL_IsFirstContact)
        {
            // On first launch the playfield, bit panel and overlay stay hidden while the intro
            // tutorial plays. Otherwise the title screen is set up at once, without its appearance
            // animation because anime is false.
            PV_StageMan.gameObject.SetActive(false);
            GI_BitPanelCanvas.gameObject.SetActive(false);
            GI_OverRayCanvas.gameObject.SetActive(false);
            Camera.main.backgroundColor = Color.black;

            // イントロ再生：初回起動時
            PV_IntroMan.StartIntroTutorial(TUTOR_TYPE.INTRODUCTION, GI_OverRayCanvas, this, GL_MusicMan);
        }
        else
        {
            GI_IntroCanvas.gameObject.SetActive(false);

            // ステージ開始
            InitAndAppearTitle(false);
        }
        Debug.Log("スタート処理終了");
    }

    /// <summary>
    /// 毎フレーム更新
    /// </summary>
    void Update()
    {
        // SEインターバル用
        PV_SoundInterval += Time.deltaTime;

        // ポップアップ管理が無い場合は、以下の処理を無視
        if (PV_PopupMan == null) return;

        // Escape to Back
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // ポップアップが表示されている場合は、ポップアップを閉じる
            if (PV_PopupMan.GL_PopupType != POPUP_TYPE.NONE)
            {
                // Escape closes only the topmost layer, in this fixed order: popup, info panel,
                // power-up panel, chapter panel, then the pause check. Only when none applies does
                // it open the exit confirmation. A pause popup is resumed through its own resume
                // button handler rather than closed.
                if (PV_PopupMan.GL_PopupType == POPUP_TYPE.PAUSE)
                {
                    // ポーズ中ならポーズ解除
                    PV_PopupMan.GL_PauseCon.TapResumeButton();
                }
                else
                {
                    // Closing the HEXA or stealth warning popup also puts Time.timeScale back to
                    // 1, so play continues at normal speed after dismissing them with Escape.
                    if ((PV_PopupMan.GL_PopupType == POPUP_TYPE.WARN_HEXA) || (PV_PopupMan.GL_PopupType == POPUP_TYPE.WARN_STEALTH)) SetNormalTimeScale();
                    PV_PopupMan.ClosePanel();
                }
            }
            // インフォメーション画面
            else if (PV_InfoMan.GL_PopupType != POPUP_TYPE.NONE)
            {
                PV_InfoMan.ClosePanel();
            }
            // パワーアップ画面
            else if (PV_PowerMan.GL_PopupType != POPUP_TYPE.NONE)
            {
                PV_PowerMan.ClosePanel();
            }
            // チャプターが表示されている場合、チャプターを閉じる
            else if (PV_OverRayMan.CheckChapterEnable())
            {
                PV_OverRayMan.CloseChapterPanel(true);
            }
            // ポーズ状態
            else if (PV_OverRayMan.CheckPauseEnable())
            {
                // This is the same handler the on-screen pause button uses.
                PV_OverRayMan.TapPauseButton();
            }
            // 終了パネルを表示する
            else
            {
                // Reached only when no popup or panel is open, no chapter list is shown and the
                // pause check is false.
                PV_PopupMan.OpenPanel(POPUP_TYPE.EXIT);
            }
        }
    }

    #endregion MonoBehaviour Methods

    #region Public Methods

    //! デバッグパネル初期設定
    private void InitDebugPanel()
    {
        // 本番ではデバッグパネル消す
        if (!Debug.isDebugBuild)
        {
            // Release builds hide the debug panel and register no debug listeners, so the prefs
            // deletes, the no-damage toggle and the star grant exist only in development builds.
            GI_DebugPanel.gameObject.SetActive(false);
            return;
        }

        // Debugパネル設定
        if (GI_DebugPanel.gameObject.activeSelf)
        {
            // Listeners are attached only when the panel itself is active in the scene, so a
            // development build with the panel disabled gets no debug actions.
            GI_DebugButton1.onClick.AddListener(() => { TapDebugButton01(); });
            GI_DebugButton2.onClick.AddListener(() => { TapDebugButton02(); });
            GI_DebugButton3.onClick.AddListener(() => { TapDebugButton03(); });
            GI_DebugButton4.onClick.AddListener(() => { TapDebugButton04(); });
            GI_DebugButton5.onClick.AddListener(() => { TapDebugButton05(); });
        }
    }

    // デバッグボタン操作１
    private void TapDebugButton01()
    {
        // Each of the first three debug buttons passes its own index to DebugPrefsDelete: 0, 1 or
        // 2.
        GL_Prefs.DebugPrefsDelete(0);
    }

    // デバッグボタン操作２
    private void TapDebugButton02()
    {
        GL_Prefs.DebugPrefsDelete(1);
    }

    // デバッグボタン操作３
    private void TapDebugButton03()
    {
        GL_Prefs.DebugPrefsDelete(2);
    }

    // デバッグボタン操作４
    private void TapDebugButton04()
    {
        // Toggles the flag that DestroyBitRobo checks first. The button turns yellow while robot
        // deaths are ignored and white again when the toggle is off.
        if (PV_TestNoDamage == false)
        {
            PV_TestNoDamage = true;
            GI_DebugButton4.GetComponent<Image>().color = Color.yellow;
        }
        else
        {
            PV_TestNoDamage = false;
            GI_DebugButton4.GetComponent<Image>().color = Color.white;
        }
    }

    // デバッグボタン操作５
    private void TapDebugButton05()
    {
        // Adds 3000 to the live star count and writes the new total to prefs at once.
        GI_TotalStar = GI_TotalStar + 3000;
        GL_Prefs.SetTotalPoints(GI_TotalStar);
    }

    //! デバッグ用ボタン表示非表示
    //! @param stat 表示ステータス
    private void DebugButtonSetting(bool stat)
    {
        // Called with true on the title screen and false in StartGame, so the debug buttons are
        // visible only outside play.
        GI_DebugButton1.gameObject.SetActive(stat);
        GI_DebugButton2.gameObject.SetActive(stat);
        GI_DebugButton3.gameObject.SetActive(stat);
        GI_DebugButton4.gameObject.SetActive(stat);
        GI_DebugButton5.gameObject.SetActive(stat);
    }

    // タイトル画面：ゲーム初期化と表示
    public override void InitAndAppearTitle(bool anime)
    {
        // デバッグ用
        DebugButtonSetting(true);

        // ブロック
        PV_StageMan.gameObject.SetActive(true);
        GI_BitPanelCanvas.gameObject.SetActive(true);
        GI_OverRayCanvas.gameObject.SetActive(true);
        Camera.main.backgroundColor = Color.black;

        // Setting GL_IsGameMode to false makes any running StageLoop exit on its next frame. It
        // also stops LockOn, CheckAutoLockOn, HitBitBall and DestroyBitRobo from acting while the
        // title is shown.
        GL_IsGameMode = false;
        PV_IsGameOver = false;
        GL_ContinueCount = 0;

        // BitPanel
        GL_BitPanel.Init(this);

        // オーバーレイ
        PV_OverRayMan.InitOverRayManager(this, PV_StageMan);
        PV_OverRayMan.UpdateChapter(this);

        // ランキング、スコアの表示
        GI_RankTitle.gameObject.SetActive(false);
        GI_RankTitleHigh.gameObject.SetActive(true);

        //ランキングの取得
        string ranktext = GI_RankingManager.UpdateRank();
        // The rank text falls back in three steps. First the ranking service's current rank, then
        // a rank computed from the stored high score, then the stored rank number if it is above
        // zero. "-" marks a step as having no result, and it is shown as is if all three fail.
        if ("-".Equals(ranktext))
        {
            ranktext = GI_RankingManager.GetRank(GL_Prefs.GL_HighScore);
        }
        if ("-".Equals(ranktext))
        {
            if (GL_Prefs.GL_Ranking > 0)
            {
                ranktext = GL_Prefs.GL_Ranking.ToString();
            }
        }
        GI_RankText.text = ranktext;

        // ハイスコア
        GI_ScoreTitle.gameObject.SetActive(false);
        GI_ScoreTitleHigh.gameObject.SetActive(true);
        GI_ScoreText.text = GL_Prefs.GL_HighScore.ToString();

        // パワーアップボタンを見せる
        OpenPowerUpPanel();

        //広告削除ボタン
        ShowRemoveAdsPanel();

        //ログインボーナスチェック
        if (GL_Prefs.CheckLoginBonusDate())
        {
            // The bonus popup appears only on a new bonus day, and only while the lock-on count or
            // the missile speed is below its maximum level. The date is saved only in that case,
            // so a fully upgraded player is checked again on every title visit.
            if (GL_Prefs.GL_LockOnCount < CommonConsts.GetLockOnLevelMax() ||
                GL_Prefs.GL_MissileSpeed < CommonConsts.GetMissileSpeedLevelMax())
            {
                // The login controller needs this manager before the BONUS popup opens.
                PV_LoginCon.GL_GameMan = this;
                PV_PopupMan.OpenPanel(POPUP_TYPE.BONUS);
                GL_Prefs.SetLoginBonusDate();
            }
        }

        // 背景色
        PV_StageMan.SetBackColor(0, true);

        // 広告
        GI_AdsPanel.gameObject.SetActive(true);

        // オーバーレイオブジェクト
        PV_OverRayMan.StartLogoAnimation();
        PV_OverRayMan.AppearPlayButton();
        PV_OverRayMan.HidePauseButton();

        // ビットロボット描画開始
        GI_BitRobo.SetActive(true);
        // The robot is scaled up from zero to 0.5 over the hide-duration constant.
        // CloseGameOverPanel uses the same pop-in after a continue.
        GI_BitRobo.transform.localScale = Vector3.zero;
        GI_BitRobo.transform.DOScale(0.5f, DEF_HIDE_ANIME_DURATION);

        // ボールの出現
        if (GL_Balls == null)
        {
            GL_Balls = new List<BitBallController>();
        }
        else
        {
            // Balls are passed to DestroyBall rather than removed from the list. CreateBitBall and
            // CreateBossBitBall reuse any entry that is inactive and of the same type in the next
            // run.
            for (int i = 0; i < GL_Balls.Count; i++)
            {
                GL_Balls[i].DestroyBall(true, false, false);
            }
        }

        // ロックパラメータの初期化
        if (GL_Locks == null)
        {
            GL_Locks = new List<stLockOn>();
        }
        // Existing lock slots are kept. Only the counter of active locks is reset to zero here.
        PV_LockCount = 0;

        // メモリの開放
        System.GC.Collect();

        // 背景
        if (GI_BackGame.gameObject.activeSelf == false)
        {
            // When the game background is hidden, as after a tutorial, it is made transparent
            // first and then faded to full alpha. The tutorial background below fades out and
            // deactivates when its tween completes.
            GI_BackGame.gameObject.SetActive(true);
            Color buff = GI_BackGame.color;
            buff.a = 0.0f;
            GI_BackGame.color = buff;
            GI_BackGame.DOFade(1.0f, DEF_OPEN_ANIME_DURATION);
        }

        // チュートリアル画面
        if (GI_BackTutor.gameObject.activeSelf)
        {
            GI_BackTutor.DOFade(0.0f, DEF_HIDE_ANIME_DURATION).OnComplete(() =>
            {
                GI_BackTutor.gameObject.SetActive(false);
            });
        }

        // タイトル用パラメータ取得
        GL_ChapterParam = PV_StageMan.GetChapterParameter(CHAPTER_ID.TITLE);

        //BGやBitのカラー決定
        PV_StageMan.SetLayoutPath(PATH_INDEX.TITLE, anime);

        // ステージの大きさ調整etc
        PV_StageMan.SetStageScale(GL_ChapterParam.StageScale, anime);

        // BitPanel
        GL_BitPanel.SetBitCount(4, anime);
    }

    // ゲーム開始
    public void StartGame()
    {
        // GL_StageNumber is the sub-stage within a round, and PV_MainStageNum is the round shown
        // before the dash in "STAGE m-s". Both restart at 1 for each new game, together with
        // score, boss, bonus, HEXA and stealth state.
        GL_StageNumber = 1;
        PV_MainStageNum = 1;
        GL_TotalScore = 0;
        PV_IsBossMode = false;
        PV_ProduceBalls = true;
        GL_IsGameMode = true;
        PV_IsGameOver = false;
        PV_IsTutorFinish = false;
        GL_IsHexaMode = false;
        PV_IsBitVisible = true;
        GL_BallDestroyCount = 0;
        PV_BossTime = 0;
        PV_BonusTime = 0;
        PV_IsBonusStage = false;
        PV_BallGravity = BALL_GRAVITY.ULTRA_SLOW;
        // Ball gravity starts at the slowest level and world gravity at the configured start
        // value. SetStageStatus below applies PV_WorldGravity to Physics2D.gravity.
        PV_WorldGravity = CommonData.GL_GravityStart;
        // Only the type queue is cleared here. PV_BossNumList is cleared later, when a boss stage
        // begins or when WarnAndCreateBoss runs.
        PV_BossList.Clear();

        // ランキングのため表示
        GI_RankTitle.gameObject.SetActive(true);
        GI_RankTitleHigh.gameObject.SetActive(false);
        // During play the rank shows "-" until the first sub-stage change, when StageLoop fills it
        // from the running score.
        GI_RankText.text = "-";

        // スコアの表示
        GI_ScoreTitle.gameObject.SetActive(true);
        GI_ScoreTitleHigh.gameObject.SetActive(false);
        GI_ScoreText.text = GL_TotalScore.ToString();

        // デバッグ用
        DebugButtonSetting(false);

        // 広告を止める
        PV_AdsMan.StopAdsLoop();
        PV_OverRayMan.HideTitleLogo();

        // The title UI is swapped for the play UI. The power-up and remove-ads balloons shrink out
        // and deactivate when their tweens complete.
        PV_OverRayMan.CloseChapterPanel(false);
        PV_OverRayMan.HidePlayButton();
        PV_OverRayMan.AppearPauseButton();
        HidePowerUpPanel();
        HideRemoveAdsPanel();

        //ステージ情報の初期化
        if (GI_TestMode)
        {
            // In test mode the stage table index is the configured StageNumber minus 2. Lock and
            // missile limits come straight from the test parameters instead of the upgrade levels
            // in prefs.
            PV_StageMan.UpdateStageParameter((int)GI_TestParam.StageNumber - 2);
            GL_LockOnMax = GI_TestParam.LockOnMax;
            GL_MissileSpeed = GI_TestParam.MissileSpeed;
        }
        else
        {
            // The upgrade levels stored in prefs are turned into the actual lock-on count and
            // missile speed through the CommonConsts tables.
            GL_LockOnMax = CommonConsts.GetLockOnCount(GL_Prefs.GL_LockOnCount);
            GL_MissileSpeed = CommonConsts.GetMissileSpeed(GL_Prefs.GL_MissileSpeed);
        }

        // ステージ設定を更新
        SetStageStatus();

        // The chapter saved in prefs decides the branch. A tutorial chapter swaps in the tutorial
        // background and opens the two-bit how-to popup, and its StageLoop starts later from
        // CloseHowToPanel. Any other chapter announces the stage and starts StageLoop now.
        if (GL_ChapterParam.Type == CHAPTER_TYPE.TUTORIAL)
        {
            // チュートリアル画面
            if (GI_BackGame.gameObject.activeSelf)
            {
                GI_BackGame.DOFade(0.0f, DEF_HIDE_ANIME_DURATION).OnComplete(() =>
                {
                    GI_BackGame.gameObject.SetActive(false);
                });
            }
            if (GI_BackTutor.gameObject.activeSelf == false)
            {
                Color buff = GI_BackTutor.color;
                buff.a = 0.0f;
                GI_BackTutor.color = buff;
                GI_BackTutor.gameObject.SetActive(true);
                GI_BackTutor.DOFade(1.0f, DEF_OPEN_ANIME_DURATION);
            }

            // チュートリアル表示
            GL_Prefs.SetPrefsTutorialFlag(true);
            GI_PopupHowTo.GL_Type = HOWTO_TYPE.BIT_2;
            PV_PopupMan.OpenPanel(POPUP_TYPE.HOW_TO);
        }
        else
        {
            // ステージ表示
            GI_StageDialog.SetText("STAGE " + PV_MainStageNum + "-" + GL_StageNumber);
            GI_StageDialog.gameObject.SetActive(true);
            GI_StageDialog.AnimationManager.PlayAnimation();

            // ステージ処理開始
            StartCoroutine(StageLoop());
        }
    }

    // ランキング更新
    public void UpdateRanking(string ranktext, int highscore)
    {
        // Score and rank fields change only while the loaded chapter parameters are of GAME type;
        // after InitAndAppearTitle they are the TITLE parameters. The game-over rank text is
        // updated in every case.
        if (GL_ChapterParam.Type == CHAPTER_TYPE.GAME)
        {
            GI_ScoreText.text = highscore.ToString();
            GI_RankText.text = ranktext;
        }
        GI_RankGameOverText.text = ranktext;
    }

    //! ステージ設定を更新
    //! 初回設定とウィンドウサイズ変更
    void SetStageStatus()
    {
        // Reloads the chapter parameters for the chapter saved in prefs, which overwrites changes
        // made during a run. It then applies the current PV_WorldGravity and resets ball gravity
        // to the slowest level.
        GL_ChapterParam = PV_StageMan.GetChapterParameter(GL_Prefs.GL_CurrentChapter);
        PV_BallGravity = BALL_GRAVITY.ULTRA_SLOW;
        Physics2D.gravity = new Vector2(0, PV_WorldGravity);
        float scale = GL_ChapterParam.StageScale;

        // Camera aspect is width over height, so portrait screens are below 1. Above 0.70 (3:4 is
        // 0.75) and between 0.51 and 0.70 the chapter scale is kept. Below 0.51 it shrinks by
        // 0.82: a scale of 1.0 on a 9:19.5 screen (about 0.46) becomes 0.82.
        if (Camera.main.aspect > 0.70f)
        {
            // 4:3あたり
        }
        else if (Camera.main.aspect < 0.51f)
        {
            // 縦長
            scale = scale * 0.82f;
        }

        PV_StageMan.SetStageScale(scale, true);
        // The boss canvas is scaled with the stage so its contents keep the same proportion to the
        // playfield.
        GI_BossCanvas.transform.localScale = new Vector3(scale, scale, scale);
        GL_BitPanel.SetBitCount(4, true);
        PV_StageMan.SetLayoutPath(GL_ChapterParam.PathIndex, true);
    }

    #endregion Public Methods


    #region SceneBaseMethods

    //ステージ進行処理開始
    public IEnumerator StageLoop()
    {
        // BGMを再生
        GL_MusicMan.PlayMusic(MUSIC_TYPE.GAME_NORMAL);

        // Waits half a second of scaled game time after the music starts before anything is
        // measured or spawned.
        yield return new WaitForSeconds(0.5f);

        // Stage parameters are reloaded only on a fresh run, from the test stage in test mode. After
        // a continue, the current stage's parameters stay as they were.
        if ((GL_ChapterParam.Type == CHAPTER_TYPE.GAME) && (GL_ContinueCount == 0))
        {
            // ステージ設定更新
            PV_StageMan.UpdateStageParameter(GI_TestMode ? (int)GI_TestParam.StageNumber - 2 : GL_StageNumber - 1);
            // The HEXA and stealth flags kept in this class are copied into the chapter
            // parameters, which are passed to every new ball.
            GL_ChapterParam.BitVisible = PV_IsBitVisible;
            GL_ChapterParam.HexaMode = GL_IsHexaMode;
        }

        // ボスが表示される高さを決定する
        Vector3 vis_pos = Vector3.zero;
        // The visibility anchor's screen position is projected into world space. The measure
        // anchor is then detached, placed at that height on x = 0 and reparented to the ball
        // container with its world position kept. Its local Y is therefore that height in
        // ball-container space, which is handed to CommonConsts.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(GI_ScreenRect, GI_VisibleAnchor.transform.position, Camera.main, out vis_pos);
        GI_MeasureAnchor.transform.SetParent(null);
        GI_MeasureAnchor.transform.position = new Vector3(0, vis_pos.y, 0);
        GI_MeasureAnchor.transform.SetParent(GI_BitBallTop.transform, true);
        CommonConsts.SetBallVisiblePosY(GI_MeasureAnchor.transform.localPosition.y);

        /////////////////////////
        // Game main loop
        /////////////////////////
        float stagetime = 0;
        // interval starts at CreateInterval, so the first frame that reaches the spawn check
        // creates balls at once instead of waiting a full interval.
        float interval = GL_ChapterParam.CreateInterval;
        bool force_flg = false;
        // boost_cnt and boost_lim count spawn ticks spent in boost mode since a boost last fired.
        // force_flg makes the next check fire once boost_lim reaches BoostIntervalLimit.
        int boost_cnt = 0;
        int boost_lim = 0;
        int count = 0;
        // destroy_num is read again at every stage advance, for the new sub-stage.
        int destroy_num = GetDestroyCount();
        // Runs once per frame until game over or the title. yield break ends the coroutine, so a
        // continue or a tutorial restart must start a new StageLoop, which runs the setup above
        // again.
        for (; ; )
        {
            // break loop
            if (PV_IsGameOver || GL_IsGameMode == false) yield break;

            // ゲーム全体の時間測定
            if (GL_ChapterParam.Type == CHAPTER_TYPE.GAME)
            {
                // Play time builds up over GAME chapters only and is not reset by StartGame.
                // CloseGameOverPanel compares it with the ad threshold and zeroes it only after
                // calling PlayGameOverAds.
                PV_TotalGameDuration += Time.deltaTime;
            }
            // Boss time counts only during the sub-stage 9 boss fight. Bonus time is what ends a
            // bonus stage below.
            if ((PV_IsBossMode) && (GL_StageNumber == 9))
            {
                PV_BossTime += Time.deltaTime;
            }
            if (PV_IsBonusStage)
            {
                PV_BonusTime += Time.deltaTime;
            }

            // ボスモードでないときにステージチェンジ
            if ((GI_TestMode == false) && (PV_IsBossMode == false) && (GL_ChapterParam.Type == CHAPTER_TYPE.GAME))
            {
                // Sub-stages advance only in normal GAME play, outside test mode and boss fights.
                // They advance once kills exceed destroy_num, strictly, so 25 kills when the
                // target is 24, or once bonus time passes DEF_BONUS_TIME.
                stagetime += Time.deltaTime;
                // Changing stage count.
                if ((GL_BallDestroyCount > destroy_num) || (PV_BonusTime > CommonConsts.DEF_BONUS_TIME))
                {
                    GL_StageNumber++;
                    stagetime = 0;

                    // End of bonus stage.
                    if (PV_IsBonusStage)
                    {
                        // Ending a bonus stage restores the world gravity saved when it began,
                        // clears both timers and reloads the kill target.
                        destroy_num = GetDestroyCount();
                        PV_BonusTime = 0;
                        PV_BossTime = 0;
                        PV_IsBonusStage = false;
                        // 重力を元に戻す
                        Physics2D.gravity = new Vector2(0, PV_currentGravity);
                    }

                    // Judge stage changing.
                    GL_BallDestroyCount = 0;
                    // Past the last sub-stage, the round number rises, the background changes, and
                    // world gravity is lowered by GL_GravityMinus and clamped at
                    // GL_GravityMinimum. With -20 and a step of 2, the next round uses -22, until
                    // the minimum is reached.
                    if (GL_StageNumber > PV_StageMan.GetStageCount())
                    {
                        GL_StageNumber = 1;
                        PV_MainStageNum++;
                        PV_StageMan.SetBackColor(PV_MainStageNum, true);

                        PV_WorldGravity = PV_WorldGravity - CommonData.GL_GravityMinus;
                        if (PV_WorldGravity < CommonData.GL_GravityMinimum)
                        {
                            PV_WorldGravity = CommonData.GL_GravityMinimum;
                        }
                        Physics2D.gravity = new Vector2(0, PV_WorldGravity);
                    }
                    destroy_num = GetDestroyCount();

                    // ステージ番号
                    int stageNum;
                    // Boss and miniboss types are looked up with the round capped at 10.
                    if (PV_MainStageNum >= 11)
                    {
                        stageNum = 10;
                    }
                    else
                    {
                        stageNum = PV_MainStageNum;
                    }

                    // ボスステージ
                    if (GL_StageNumber >= 9)
                    {
                        // Sub-stage 9 and above is a full boss stage. Spawning stops, balls near
                        // the robot are cleared, and this round's boss types are queued in
                        // PV_BossList for WarnAndCreateBoss, which creates them after a one-second
                        // warning.
                        PV_IsBossMode = true;
                        PV_ProduceBalls = false;
                        ClearBalls();

                        // ボス生成
                        PV_BossNumList.Clear();
                        PV_BossTime = 0f;
                        BIT_TYPE[] boss = CommonConsts.GetBossTypes(stageNum);
                        for (int i = 0; i < boss.Length; i++)
                        {
                            PV_BossList.Add(boss[i]);
                        }
                        StartCoroutine(WarnAndCreateBoss());
                    }

                    // ボスパスに入ったか
                    if ((PV_MainStageNum >= PV_StageMan.GL_BossStage) && (GL_StageNumber == (int)PV_StageMan.GL_BossPath))
                    {
                        // From round GL_BossStage on, the sub-stage equal to GL_BossPath adds a
                        // single miniboss at once while normal spawning continues. The bit panel
                        // is set to the miniboss type's integer value and the boss alert plays.
                        PV_IsBossMode = true;

                        // ミニボス生成
                        BIT_TYPE miniboss = CommonConsts.GetMinibossType(stageNum);
                        CreateBossBitBall(miniboss);
                        GL_BitPanel.SetBitCount((int)miniboss, true);
                        GI_AlertCon.StartAlert(AlertBoss);
                    }

                    // ステージパラメータ更新
                    PV_StageMan.UpdateStageParameter(GL_StageNumber - 1);
                    PV_StageMan.SetLayoutPath(GL_ChapterParam.PathIndex, true);
                    // After the parameters are reloaded for the new sub-stage, CreateLimit is
                    // raised by the current round number: +3 in round 3.
                    GL_ChapterParam.CreateLimit = GL_ChapterParam.CreateLimit + PV_MainStageNum;

                    // HEXAモード中
                    if ((PV_MainStageNum == CommonData.GL_StageHexa) && (GL_StageNumber == (int)PV_StageMan.GL_HexaPath))
                    {
                        // HEXA turns on at one fixed round and sub-stage taken from the common
                        // settings. The alert controller then runs AlertHexaMode.
                        GL_IsHexaMode = true;
                        GI_AlertCon.StartAlert(AlertHexaMode);
                    }

                    // ボーナスステージ
                    bool bonustage = false;
                    // Every round after the first opens with a bonus on sub-stage 1. Rounds 2 to 9
                    // each have their own base gravity between -36 and -44, and rounds 10 and
                    // above use -44.
                    float bonusGrav = -25;
                    if ((PV_MainStageNum > 1) &&
                            (GL_StageNumber == 1))
                    {
                        bonustage = true;
                        switch (PV_MainStageNum)
                        {
                            case 2: bonusGrav = -38.0f; break;
                            case 3: bonusGrav = -41.0f; break;
                            case 4: bonusGrav = -44.0f; break;
                            case 5: bonusGrav = -36.0f; break;
                            case 6: bonusGrav = -38.0f; break;
                            case 7: bonusGrav = -40.0f; break;
                            case 8: bonusGrav = -40.0f; break;
                            case 9: bonusGrav = -42.0f; break;
                            default: bonusGrav = -44.0f; break;
                        }
                    }

                    // No bonus starts while a boss is up or a bonus is already running.
                    // destroy_num is set to 1000 so only the bonus timer ends the stage, and the
                    // normal world gravity is saved for the restore above. Gravity grows stronger
                    // by 0.3 per upgrade point: in round 3 with lock-on level 2 and missile level
                    // 3, -41 - (2*2+3)*0.3 = -43.1.
                    if ((bonustage == true) && (PV_IsBossMode == false) && (PV_IsBonusStage == false))
                    {
                        StartCoroutine(StartBonusStage());
                        destroy_num = 1000;
                        SaveCurrentGravity(PV_WorldGravity);
                        int reduce_gravity = (GL_Prefs.GL_LockOnCount * 2) + GL_Prefs.GL_MissileSpeed;
                        float newvalue = bonusGrav - (reduce_gravity * 0.3f);
                        Physics2D.gravity = new Vector2(0.0f, newvalue);

                        // 作成数上昇
                        GL_ChapterParam.CreateLimit = 50;
                        GL_ChapterParam.CreateInterval = 0.1f;
                    }

                    // Stealth starts at one fixed round and sub-stage. PV_IsBitVisible then stays
                    // false until StartGame and is copied into the chapter parameters at every
                    // later advance.
                    if ((PV_MainStageNum == CommonData.GL_StageStealth) &&
                            (GL_StageNumber == (int)PV_StageMan.GL_StealthPath))
                    {
                        // ステルスモード
                        GL_ChapterParam.BitVisible = false;
                        PV_IsBitVisible = false;
                        GI_AlertCon.StartAlert(AlertStealthMode);
                    }

                    // Sub-stages 9 and above are not announced here. The boss stage shows its own
                    // warning in WarnAndCreateBoss.
                    if (GL_StageNumber < 9)
                    {
                        GI_StageDialog.SetText(GetStageString());
                        GI_StageDialog.AnimationManager.PlayAnimation();
                    }

                    // During play the rank is recomputed from the running score only at sub-stage
                    // changes.
                    GI_RankText.text = GI_RankingManager.GetRank(GL_TotalScore);
                    GL_ChapterParam.BitVisible = PV_IsBitVisible;
                    GL_ChapterParam.HexaMode = GL_IsHexaMode;
                    Debug.Log("Stage=[" + PV_MainStageNum + "-" + GL_StageNumber + "] : Gravity=[" + PV_WorldGravity + "] : Hexa=[" + GL_IsHexaMode + "] : STEALTH=[" + PV_IsBitVisible + "] CreateLimit=[" + GL_ChapterParam.CreateLimit + "]");
                }
            }

            // 全停止モードなら早期リターン
            if (PV_ProduceBalls == false)
            {
                // While spawning is paused, during a full boss stage or the first second of a
                // bonus, the timers and stage checks above still run but nothing is created.
                yield return null;
                continue;
            }

            interval += Time.deltaTime;

            // ボール作成
            if (interval >= GL_ChapterParam.CreateInterval)
            {
                interval = 0;

                // Only active balls count toward the cap. Inactive ones kept for reuse are
                // ignored.
                int balls = 0;
                for (int i = 0; i < GL_Balls.Count; i++)
                {
                    if (GL_Balls[i].gameObject.activeSelf)
                    {
                        balls++;
                    }
                }

                // 生成量をプラス配布
                if (balls <= GL_ChapterParam.CreateLimit / 2f)
                {
                    // Boost mode is on while at most half the cap is on screen. With CreateLimit
                    // 20 it is on at 10 balls and off at 11.
                    GL_ChapterParam.BoostFlag = true;
                }
                else
                {
                    GL_ChapterParam.BoostFlag = false;
                }
                // The normal count per tick comes from CreateCount. In boost mode, every
                // BoostInterval ticks or when forced, GetBoostIsFire is asked for a boost. Only a
                // positive result replaces count and resets both boost counters; force_flg is
                // cleared either way.
                count = CommonConsts.GetBallCreateCount(GL_ChapterParam.CreateCount);
                if (GL_ChapterParam.BoostFlag == true)
                {
                    boost_cnt++;
                    boost_lim++;
                    if (boost_lim >= GL_ChapterParam.BoostIntervalLimit)
                    {
                        force_flg = true;
                    }
                    if (boost_cnt >= GL_ChapterParam.BoostInterval || force_flg == true)
                    {
                        int boost =
                            CommonConsts.GetBoostIsFire(GL_ChapterParam.BoostRate, GL_ChapterParam.BoostCount, force_flg);
                        if (boost > 0)
                        {
                            boost_lim = 0;
                            boost_cnt = 0;
                            count = boost;
                        }
                        force_flg = false;
                    }
                }

                // 上限値を超えているかチェック
                if (balls + count >= GL_ChapterParam.CreateLimit)
                {
                    // The count is trimmed to the room left. With a cap of 20, 18 active balls and
                    // 5 planned, count becomes 2. At or over the cap it becomes zero or negative,
                    // and nothing spawns this tick.
                    count = GL_ChapterParam.CreateLimit - balls;
                }

                // ボールの生成
                if (count <= 0)
                {
                    yield return null;
                    continue;
                }

                for (int i = 0; i < count; i++)
                {
                    CreateBitBall();
                }
            }

            yield return null;
        }
    }

    // 現在の重力を一時保存
    void SaveCurrentGravity(float gravity)
    {
        // Keeps the world gravity from before a bonus stage, so StageLoop can restore it when the
        // bonus ends.
        PV_currentGravity = gravity;
    }

    public string GetStageString()
    {
        // Sub-stages above 8 are shown as 8, so the boss stage reads the same as the last normal
        // sub-stage.
        int stagenum = ((GL_StageNumber > 8) ? 8 : GL_StageNumber);
        return "STAGE " + PV_MainStageNum + "-" + stagenum;
    }

    //! ゲームステージに応じたボール撃墜数を得る
    //! @return 撃墜数
    int GetDestroyCount()
    {
        // The kill target is a base from this table plus the round number times a per-sub-stage
        // add. Sub-stage 5 in round 3 needs 18 + 3*2 = 24. Sub-stage 1 is always 10, and
        // sub-stages 9 and above use 50 + 4 per round.
        int num = 10;
        int add = 0;

        switch (GL_StageNumber)
        {
            case 1: num = 10; break;
            case 2: num = 12; add = 1; break;
            case 3: num = 14; add = 1; break;
            case 4: num = 16; add = 1; break;
            case 5: num = 18; add = 2; break;
            case 6: num = 24; add = 2; break;
            case 7: num = 30; add = 3; break;
            case 8: num = 40; add = 4; break;
            default: num = 50; add = 4; break;
        }
        num = num + (PV_MainStageNum * add);
        return num;
    }

    //! ボス警告表示
    void AlertBoss()
    {
        // 演出
        GI_BossWarning.gameObject.SetActive(true);
        // Invoke waits a quarter second of scaled time and then sets the time scale back to 1.
        GI_BossWarning.AnimationManager.PlayAnimation();
        Invoke("SetNormalTimeScale", 0.25f);
    }

    //! HEXA警告表示
    void AlertHexaMode()
    {
        // When the HEXA popup setting is DONT_SEE, only the banner plays and the time scale is
        // reset shortly after. Otherwise the WARN_HEXA popup opens, and closing it with Escape
        // resets the time scale in Update.
        if (GL_Prefs.GL_PopupDispHexa == POPUP_DISP.DONT_SEE)
        {
            // 演出
            GI_HexaWarning.gameObject.SetActive(true);
            GI_HexaWarning.AnimationManager.PlayAnimation();
            Invoke("SetNormalTimeScale", 0.25f);
        }
        else
        {
            PV_PopupMan.OpenPanel(POPUP_TYPE.WARN_HEXA);
        }
    }

    //! ステルス警告表示
    void AlertStealthMode()
    {
        // Same choice as AlertHexaMode, using the stealth popup setting and the WARN_STEALTH
        // popup.
        if (GL_Prefs.GL_PopupDispStealth == POPUP_DISP.DONT_SEE)
        {
            // 演出
            GI_StealthWarning.gameObject.SetActive(true);
            GI_StealthWarning.AnimationManager.PlayAnimation();
            Invoke("SetNormalTimeScale", 0.25f);
        }
        else
        {
            PV_PopupMan.OpenPanel(POPUP_TYPE.WARN_STEALTH);
        }
    }

    // タイムスケール調整
    void SetNormalTimeScale()
    {
        Time.timeScale = 1.0f;
    }

    //! ビットハンターボール作成関数
    public void CreateBitBall()
    {
        GameObject prefab = null;
        BIT_TYPE type = BIT_TYPE.BIT_1;

        // ボールナンバーを決める
        int balltype = CommonConsts.GetBallNumber(GL_ChapterParam, PV_MainStageNum, PV_IsBonusStage);

        // Ball numbers map to the smallest bit width that holds them. 0–1 uses the 1-bit prefab,
        // 2–3 the 2-bit, 4–7 the 3-bit and 8–15 the 4-bit, and BIT_TYPE follows the same split.
        if (balltype <= 1)
        {
            prefab = GI_BallPrefab1;
        }
        else if (balltype <= 3)
        {
            type = BIT_TYPE.BIT_2;
            prefab = GI_BallPrefab2;
        }
        else if (balltype <= 7)
        {
            type = BIT_TYPE.BIT_3;
            prefab = GI_BallPrefab3;
        }
        else if (balltype <= 15)
        {
            type = BIT_TYPE.BIT_4;
            prefab = GI_BallPrefab4;
        }

        // ボールオブジェクト
        GameObject ballobj = null;
        bool re_use = false;

        // 再使用可能なボールを探す
        for (int i = 0; i < GL_Balls.Count; i++)
        {
            // An inactive ball of the same type is reused before a new one is instantiated. A
            // reused ball keeps the destroy effect it was given when first created, because effObj
            // stays null for it.
            if ((GL_Balls[i].gameObject.activeSelf == false) &&
                    (GL_Balls[i].GL_BitType == type))
            {
                ballobj = GL_Balls[i].gameObject;
                re_use = true;
                break;
            }
        }

        ParticleSystem effObj = null;
        if (ballobj == null)
        {
            // ボールを作成
            ballobj = Instantiate(prefab);
            ballobj.transform.SetParent(GI_BitBallTop.transform, false);

            // 演出関連を作成
            GameObject obj = Instantiate(GI_BallDestroyPrefab);
            obj.transform.SetParent(GI_StageTop.transform, false);
            effObj = obj.GetComponent<ParticleSystem>();
        }

        // PV_TotalBallCount is used for naming. It grows with every creation, reused or new, and
        // only Start resets it.
        ballobj.name = "BALL[" + PV_TotalBallCount.ToString() + "]";

        // 重力
        BALL_GRAVITY gravity = PV_BallGravity;
        // Base fall speed: round 1 uses the chapter's value. Rounds 2–4 store and use VERY_SLOW in
        // PV_BallGravity, and later rounds store and use SLOW.
        switch (PV_MainStageNum)
        {
            case 1:
                gravity = GL_ChapterParam.BallGravity;
                break;

            case 2:
            case 3:
            case 4:
                PV_BallGravity = BALL_GRAVITY.VERY_SLOW;
                gravity = PV_BallGravity;
                break;

            default:
                PV_BallGravity = BALL_GRAVITY.SLOW;
                gravity = PV_BallGravity;
                break;
        }

        /////////////////////////
        // SEED variation
        /////////////////////////
        int random_seed = Random.Range(0, 100);
        // Random.Range(0, 100) gives 0–99. So 5% of balls fall three levels faster, 10% two
        // levels, 15% one level, and 70% keep the base. The enum arithmetic is then capped at
        // ULTRA_FAST.
        if (random_seed < 5)
        {
            gravity = gravity + 3;
        }
        else if (random_seed < 15)
        {
            gravity = gravity + 2;
        }
        else if (random_seed < 30)
        {
            gravity = gravity + 1;
        }

        // 上限
        if (gravity >= BALL_GRAVITY.ULTRA_FAST)
        {
            gravity = BALL_GRAVITY.ULTRA_FAST;
        }
        /////////////////////////

        Rigidbody2D body = ballobj.GetComponent<Rigidbody2D>();
        body.gravityScale = CommonConsts.GetBallGravity(gravity);

        // 跳ね返り具合
        PhysicsMaterial2D effector = body.sharedMaterial;
        // sharedMaterial is the material asset shared by every body that uses it. This bounciness
        // therefore applies to all balls with that material, not just this one.
        effector.bounciness = CommonConsts.GetBallBounce(GL_ChapterParam.BallBounce);
        // Velocity is zeroed so a reused ball starts without motion left over from its previous
        // use.
        body.velocity = Vector2.zero;

        // 初期位置
        ballobj.transform.localPosition = new Vector3(Random.Range(-2.5f, 2.5f), CommonConsts.GL_VisiblePosY + Random.Range(1.0f, 4.0f), 0.0f);
        // The ball spawns within ±2.5 horizontally and 1 to 4 units above the stored visible
        // height. Its spin is random, up to 30 degrees per second either way.
        body.angularVelocity = Random.Range(-30.0f, 30.0f);

        // Horizontal speed is 2 to 8 to the right. It is flipped left only when the roll is 81–99,
        // which is 19%. Vertical speed is 1 to 3 downward.
        float x = Random.Range(1.0f, 4.0f) * 2.0f;
        if (Random.Range(0, 100) > 80) x *= -1;
        Vector2 initspeed = new Vector2(x, Random.Range(-3.0f, -1.0f));

        BitBallController ballcon = ballobj.GetComponent<BitBallController>();
        // The chapter parameters passed here carry the HEXA and stealth flags that StageLoop
        // copied in.
        ballcon.InitBitBall(this, GI_BitBallTop, GI_BitRobo.transform.position, balltype, GL_ChapterParam, initspeed, GI_BossCanvas);
        if (effObj != null)
        {
            ballcon.GL_DestroyEffect = effObj;
        }

        // Only newly made balls are appended. Reused ones are already in GL_Balls.
        if (re_use == false)
        {
            // ボールにパラメータを設定し、ボールリストに登録
            GL_Balls.Add(ballcon);
        }

        PV_TotalBallCount++;
    }

    //! ビットハンターボール作成関数(ボス用)
    //! @param type ボスのビット種別
    private void CreateBossBitBall(BIT_TYPE type)
    {
        // ボス属性を取得
        int balltype = 0;
        // Numbers are rolled until one is not already in PV_BossNumList, so bosses created in one
        // batch get distinct numbers.
        for (; ; )
        {
            if (GL_IsHexaMode)
            {
                // HEXAモード中は強制的に変更
                int total1 = 0;
                // In HEXA mode the number is built from two 4-bit halves, total1 high and total2
                // low, and at least one half ends up in 10–15. total1 = 3 with total2 = 12 gives
                // 3*16 + 12 = 60.
                int total2 = 0;
                switch (type)
                {
                    case BIT_TYPE.BIT_5:
                        total1 = 1;
                        total2 = Random.Range(10, 16);
                        break;
                    case BIT_TYPE.BIT_6:
                        total1 = Random.Range(2, 4);
                        total2 = Random.Range(10, 16);
                        break;
                    case BIT_TYPE.BIT_8:
                        total1 = Random.Range(4, 16);
                        total2 = Random.Range(0, 16);
                        break;
                }

                // どちらも10未満ならチャレンジ値にする
                if ((total2 < 10) && (total1 < 10))
                {
                    // The roll is true for 51–99, so the high half is raised in 49% of cases and
                    // the low half in 51%.
                    if (Random.Range(0, 100) > 50)
                    {
                        total1 = Random.Range(10, 16);
                    }
                    else
                    {
                        total2 = Random.Range(10, 16);
                    }
                }

                // 出力を修正
                balltype = (total1 << 4) + total2;
            }
            else
            {
                // Outside HEXA mode the type's top bit is preset (16, 32 or 128) and popnum more
                // bits are set below it. Rounds 4 and up exclude bit 0 from the rolls and may add
                // it afterwards. Rounds 6–8 add one extra bit and later rounds two.
                int popnum = 1;
                int bitmax = 4;
                bool highnum = false;
                if (type == BIT_TYPE.BIT_8)
                {
                    popnum = 2;
                }

                // 最初は７より小さくする（EASYモード）
                if (PV_MainStageNum <= 3)
                {
                    highnum = false;
                }
                else if (PV_MainStageNum <= 5)
                {
                    highnum = true;
                }
                else if (PV_MainStageNum <= 8)
                {
                    highnum = true;
                    popnum++;
                }
                else
                {
                    highnum = true;
                    popnum = popnum + 2;
                }

                // BIT_5 always gets exactly one extra bit from bits 0–3: bit 2 gives 16 + 4 = 20.
                // BIT_6 draws from bits 0–4. BIT_8 draws from bits 0–7, where bit 7 is already set
                // and is skipped by the retry.
                switch (type)
                {
                    case BIT_TYPE.BIT_5:
                        balltype = 16;
                        bitmax = 4;
                        popnum = 1;
                        break;
                    case BIT_TYPE.BIT_6:
                        balltype = 32;
                        bitmax = 5;
                        break;
                    case BIT_TYPE.BIT_8:
                        balltype = 128;
                        bitmax = 8;
                        highnum = false;
                        break;
                }

                // Before sub-stage 8 the high-number rule is off, so bit 0 can be rolled directly.
                if (GL_StageNumber < 8)
                {
                    highnum = false;
                }

                for (int i = 0; ; i++)
                {
                    int bit;

                    // Rolls again until it hits a bit not yet set, so each pass adds exactly one
                    // new bit.
                    for (; ; )
                    {
                        bit = Random.Range(highnum ? 1 : 0, bitmax);
                        if ((balltype & (1 << bit)) != 0) continue;
                        break;
                    }
                    balltype |= (1 << bit);
                    if (i >= (popnum - 1)) break;
                }

                // With high numbers on, bit 0 is added on rolls of 51–99.
                if (highnum == true)
                {
                    int highnumchance = Random.Range(0, 100);
                    if (highnumchance > 50)
                    {
                        balltype |= (1 << 0);
                    }
                }
            }

            if (PV_BossNumList.Contains(balltype) == false)
            {
                PV_BossNumList.Add(balltype);
                break;
            }
        }

        // ボールオブジェクト
        GameObject ballobj = null;
        bool re_use = false;

        // 再使用可能なボールを探す
        for (int i = 0; i < GL_Balls.Count; i++)
        {
            // A reused boss keeps both effects from its first creation. A new boss gets a regular
            // and a boss destroy effect, both created inactive.
            if ((GL_Balls[i].gameObject.activeSelf == false) &&
                    (GL_Balls[i].GL_BitType == type))
            {
                ballobj = GL_Balls[i].gameObject;
                re_use = true;
                break;
            }
        }

        ParticleSystem effObj = null;
        ParticleSystem bossEffObj = null;
        if (ballobj == null)
        {
            GameObject prefabcopy = null;
            switch (type)
            {
                case BIT_TYPE.BIT_5: prefabcopy = GI_BallPrefab5; break;
                case BIT_TYPE.BIT_6: prefabcopy = GI_BallPrefab6; break;
                case BIT_TYPE.BIT_8: prefabcopy = GI_BallPrefab8; break;
            }

            // ボールを作成
            ballobj = Instantiate(prefabcopy);
            ballobj.transform.SetParent(GI_BitBallTop.transform, false);

            // 演出関連を作成
            GameObject obj = Instantiate(GI_BallDestroyPrefab);
            obj.transform.SetParent(GI_StageTop.transform, false);
            effObj = obj.GetComponent<ParticleSystem>();

            // ボス演出関連作成
            GameObject bossobj = Instantiate(GI_BossDestroyPrefab);
            bossobj.transform.SetParent(GI_StageTop.transform, false);
            bossEffObj = bossobj.GetComponent<ParticleSystem>();

            // 初期
            obj.SetActive(false);
            bossobj.SetActive(false);
        }

        // Bosses appear 0.5 to 2.2 units left or right of centre and half a unit above the visible
        // height. They have no initial speed and use the chapter gravity without the random
        // variation ordinary balls get.
        float x = Random.Range(0.5f, 2.2f);
        if (Random.Range(0, 100) > 50) x *= -1;
        ballobj.transform.localPosition = new Vector3(x, CommonConsts.GL_VisiblePosY + 0.5f, 0.0f);

        // ボス重力は下げる
        Rigidbody2D body = ballobj.GetComponent<Rigidbody2D>();
        body.gravityScale = CommonConsts.GetBallGravity(GL_ChapterParam.BallGravity);

        BitBallController ballcon = ballobj.GetComponent<BitBallController>();
        ballcon.InitBitBall(this, GI_BitBallTop, GI_BitRobo.transform.position, balltype, GL_ChapterParam, Vector2.zero, GI_BossCanvas);
        if (effObj != null)
        {
            ballcon.GL_DestroyEffect = effObj;
            ballcon.GL_BossDestroyEffect = bossEffObj;
        }

        if (re_use == false)
        {
            // ボールにパラメータを設定し、ボールリストに登録
            GL_Balls.Add(ballcon);
        }
        // The type is recorded in PV_BossList. WarnAndCreateBoss empties the list before creating,
        // so afterwards the list holds one entry per boss created, and DestroyBossBall removes
        // entries as bosses fall.
        PV_BossList.Add(type);
        PV_TotalBallCount++;
    }

    // ボス警戒と、ボス作成
    IEnumerator WarnAndCreateBoss()
    {
        // ボス演出表示
        GI_BossStageWarning.gameObject.SetActive(true);
        GI_BossStageWarning.AnimationManager.PlayAnimation();

        // After one second of scaled time, world gravity is set from the round as -26 minus 0.5
        // per round: -28 in round 4.
        yield return new WaitForSeconds(1.0f);
        float gravity = -26 - (PV_MainStageNum * 0.5f);
        Physics2D.gravity = new Vector2(0, gravity);

        // 作成
        BIT_TYPE[] BossListCopy = new BIT_TYPE[PV_BossList.Count];
        // The queued types are copied and the list is cleared first, because CreateBossBitBall
        // adds each type back to PV_BossList as it creates it.
        PV_BossList.CopyTo(BossListCopy);
        PV_BossList.Clear();
        PV_BossNumList.Clear();
        int bitmax = 4;
        foreach (BIT_TYPE type in BossListCopy)
        {
            CreateBossBitBall(type);
            if (bitmax < (int)type) bitmax = (int)type;
        }
        // The bit panel is set to the largest integer value among the boss types, never below 4.
        GL_BitPanel.SetBitCount(bitmax, true);
    }

    // ボーナスステージ開始
    public IEnumerator StartBonusStage()
    {
        // 初期化
        PV_IsBonusStage = true;
        // Spawning pauses for one second while the bonus banner plays. StageLoop keeps timing the
        // bonus meanwhile, because PV_IsBonusStage is already set.
        PV_ProduceBalls = false;

        // ボーナス演出表示
        GI_BonusWarning.gameObject.SetActive(true);
        GI_BonusWarning.AnimationManager.PlayAnimation();

        yield return new WaitForSeconds(1.0f);
        PV_ProduceBalls = true;
    }

    // ビットパネル切り替え
    public override void ChangeBitPanel()
    {
        // ロック線の切断
        if (GL_Locks == null) return;
        // All enabled locks are released first, so changing the panel always drops targets chosen
        // for the old sum.
        for (int i = 0; i < GL_Locks.Count; i++)
        {
            if (GL_Locks[i].Enabled == true)
            {
                LockOff(i);
            }
        }

        // Outside play the method stops after releasing the locks.
        if (GL_IsGameMode == false)
        {
            return;
        }

        // その他をロックON
        GL_Balls.Sort((a, b) => (int)(a.GL_Distance * 1000) - (int)(b.GL_Distance * 1000));
        // Balls are sorted nearest first. Distances are scaled by 1000 and truncated, so values
        // within 0.001 of each other tie. Then up to GL_LockOnMax active, visible balls whose
        // number equals the panel's sum are locked.
        PV_LockCount = 0;
        for (int i = 0; i < GL_Balls.Count; i++)
        {
            if ((GL_Balls[i].gameObject.activeSelf == true) &&
                    (GL_Balls[i].GL_Visible == true) &&
                    (GL_Balls[i].GL_BallNumber == GL_BitPanel.GL_Sum))
            {
                // ロックオン開始
                LockOn(GL_Balls[i]);
                PV_LockCount++;
                if (PV_LockCount >= GL_LockOnMax) break;
            }
        }
    }

    //
    //! 飛んでいるBitBallが生成されたときに渡される
    //! @param target : 生成された対象のBitBallコントローラー
    //
    public override void CheckAutoLockOn(BitBallController target)
    {
        // A newly eligible ball is locked only if lock slots remain, it matches the panel sum, it
        // is visible and unlocked, and no other free matching ball is closer.
        if (GL_IsGameMode == false) return;

        // これ以上ロックできない
        if (PV_LockCount >= GL_LockOnMax) return;

        // 今回対象
        if ((target.GL_BallNumber != GL_BitPanel.GL_Sum) || (target.GL_LockOn == true) || (target.GL_Visible == false)) return;

        // より近い対象があったか
        for (int i = 0; i < GL_Balls.Count; i++)
        {
            if ((GL_Balls[i] != target) &&
                (GL_Balls[i].gameObject.activeSelf == true) &&
                (GL_Balls[i].GL_BallNumber == GL_BitPanel.GL_Sum) &&
                (GL_Balls[i].GL_LockOn == false) &&
                (GL_Balls[i].GL_Visible == true))
            {
                // 近い方が存在していた
                if (GL_Balls[i].GL_Distance < target.GL_Distance) return;
            }
        }

        // ロックオン開始
        LockOn(target);
        PV_LockCount++;
    }

    // ロックオン開始
    private void LockOn(BitBallController bbcon)
    {
        // LockOn itself does not change PV_LockCount. Every caller increments it after the call.
        if ((GL_IsGameMode == false) || (PV_IsGameOver)) return;

        SoundPlayer.PlayLockOnSound();
        PV_RoboCon.SetLockon();
        bbcon.GL_LockOn = true;
        for (int i = 0; i < GL_Locks.Count; i++)
        {
            if (GL_Locks[i].Enabled == false)
            {
                // List<stLockOn> returns struct copies, so the slot is copied out, changed and
                // written back. Assigning fields through GL_Locks[i] directly would not compile.
                stLockOn data = GL_Locks[i];
                data.Enabled = true;
                data.TargetBall = bbcon;
                data.LockLine.SetTargetAndStartLock(bbcon);
                data.MyMissile.SetTargetAndFire(bbcon.gameObject, GL_MissileSpeed);
                GL_Locks[i] = data;
                return;
            }
        }
        // With no free slot, a new line-and-missile pair is created and appended.
        CreateLockLine(bbcon);
    }

    //ロックオフ
    private void LockOff(int index)
    {
        SoundPlayer.StopLockOnSound();
        PV_RoboCon.SetUnLock();
        // Uses the same copy-and-write-back as LockOn. LockLine and MyMissile stay in the slot for
        // reuse, and PV_LockCount drops by one.
        stLockOn data = GL_Locks[index];
        data.TargetBall.GL_LockOn = false;
        data.Enabled = false;
        data.TargetBall = null;
        data.LockLine.UnLockLine();
        data.MyMissile.UnLockMissile();
        GL_Locks[index] = data;
        PV_LockCount--;
    }

    //! ロック線の作成
    //!
    //! @param bbcon : ロックオンされるボール
    //! @return       : なし
    private void CreateLockLine(BitBallController bbcon)
    {
        // ロック線を作成
        GameObject lineobj = Instantiate(GI_LockOnPrefab);
        // The line is set up from the robot and the scope anchor. The missile is parented to the
        // stage and fired at the target with the current GL_MissileSpeed.
        LockOnController lockcon = lineobj.GetComponent<LockOnController>();
        lockcon.InitLockonLine(GI_BitRobo, GI_ScopeTop, this);
        lockcon.SetTargetAndStartLock(bbcon);

        // ミサイル発射
        GameObject missileobj = Instantiate(GI_MissilePrefab);
        missileobj.transform.SetParent(GI_StageTop.transform, false);
        MissileController missilecon = missileobj.GetComponent<MissileController>();
        missilecon.InitLockonMissile(this, GI_BitRobo);
        missilecon.SetTargetAndFire(bbcon.gameObject, GL_MissileSpeed);

        // パラメーター登録
        stLockOn lockon = new stLockOn();
        lockon.Enabled = true;
        lockon.LockLine = lockcon;
        lockon.TargetBall = bbcon;
        lockon.MyMissile = missilecon;
        GL_Locks.Add(lockon);
    }

    //! ビットボールに衝突した時に呼ばれる処理
    //!
    //!@param target : 衝突（弾かれる）ビットボール
    public void HitBitBall(GameObject target)
    {
        // ゲームオーバーなら早期リターン
        if (GL_IsGameMode == false) return;

        // 撃墜したターゲットに繋がった線を開放
        for (int i = 0; i < GL_Locks.Count; i++)
        {
            // ロック線が使用中なら
            if (GL_Locks[i].Enabled == true)
            {
                // ターゲットが一致していれば
                if (GL_Locks[i].TargetBall.gameObject == target)
                {
                    //ロック解除
                    LockOff(i);

                    // 撃墜したターゲットを破壊
                    BitBallController bbc = target.GetComponent<BitBallController>();
                    // Only a ball that an enabled lock points at is destroyed, and only the first
                    // matching lock is handled. Bosses go through DestroyBossBall, which also
                    // clears balls near them.
                    if (bbc.GL_BossMode)
                    {
                        DestroyBossBall(target, bbc);
                    }
                    else
                    {
                        DestroyBitBall(target, bbc, false);
                    }

                    // 効果音再生
                    if (PV_SoundInterval > 0.05f)
                    {
                        // The destroy sound plays only if more than 0.05 s of game time has passed
                        // since the last one, so many kills close together make one sound.
                        SoundPlayer.PlaySE(SOUND_TYPE.DestroyBall1);
                        PV_SoundInterval = 0;
                    }
                    break;
                }
            }
        }

        // After a kill, at most one new lock is added: the nearest free, visible ball matching the
        // panel sum, if the lock limit allows.
        GL_Balls.Sort((a, b) => (int)(a.GL_Distance * 1000) - (int)(b.GL_Distance * 1000));

        /////////////////////////////////
        //! 次のターゲットにロックオンする
        /////////////////////////////////
        for (int i = 0; i < GL_Balls.Count; i++)
        {
            if ((GL_Balls[i].gameObject.activeSelf == true) &&
                    (GL_Balls[i].GL_Visible == true) &&
                    (GL_Balls[i].GL_BallNumber == GL_BitPanel.GL_Sum) &&
                    (GL_Balls[i].GL_LockOn == false))
            {
                if (PV_LockCount >= GL_LockOnMax) break;

                // ロックオン開始
                LockOn(GL_Balls[i]);
                PV_LockCount++;
                break;
            }
        }

        return;
    }

    // スコアの更新
    private void UpdateTotalScore(int point)
    {
        GL_TotalScore += point;
        GI_ScoreText.text = GL_TotalScore.ToString();
    }

    public void UpdateTotalStar(int point, bool isLoginBonus)
    {
        // Stars are doubled after a watched 2x ad, except for login bonuses. The total is saved to
        // prefs only for a login bonus, or while PV_IsGameOver is true and PV_IsTutorFinish is
        // false; otherwise DestroyBitRobo saves it at game over.
        if (GL_ViewedDoublePointAd && !isLoginBonus)
        {
            GI_TotalStar += point * 2;
        }
        else
        {
            GI_TotalStar += point;
        }
        GI_StarText.text = GI_TotalStar.ToString();
        if ((PV_IsGameOver && (PV_IsTutorFinish == false)) || isLoginBonus)
        {
            GL_Prefs.SetTotalPoints(GI_TotalStar);
        }
    }

    //! ボス撃墜処理
    //! @param target 撃墜ターゲット
    //! @param bbc コントローラー
    void DestroyBossBall(GameObject target, BitBallController bbc)
    {
        // Boss mode is switched off, then set back on if any other active boss remains. Other
        // active balls within DEF_BOSS_DISTANCE of the fallen boss are destroyed with it and score
        // as kills.
        SoundPlayer.PlaySE(SOUND_TYPE.DestroyBossBall);
        PV_IsBossMode = false;
        for (int i = 0; i < GL_Balls.Count; i++)
        {
            // 撃墜したターゲットのすぐ近くのものを破壊
            float distance = Vector2.Distance(target.transform.localPosition, GL_Balls[i].gameObject.transform.localPosition);
            if (GL_Balls[i].gameObject.activeSelf == true)
            {
                if ((target != GL_Balls[i].gameObject) && (GL_Balls[i].GL_BossMode == true))
                {
                    // 他のボスが残っていればボスモード
                    PV_IsBossMode = true;
                }
                else if (distance < CommonConsts.DEF_BOSS_DISTANCE)
                {
                    DestroyBitBall(GL_Balls[i].gameObject, GL_Balls[i], false);
                }
            }
        }
        // ボスが全て倒されていれば
        if (PV_IsBossMode == false)
        {
            // 完全制御からも解放
            if (PV_ProduceBalls == false)
            {
                // Only a full boss stage stops spawning. Its last boss restarts spawning and sets
                // the kill count to 1000, which exceeds GetDestroyCount for every round below 238.
                // So StageLoop advances the sub-stage on its next frame.
                PV_ProduceBalls = true;
                GL_BallDestroyCount = 1000;
            }
            // The panel returns to four bits after the last boss, whether it was a miniboss or a
            // full boss.
            GL_BitPanel.SetBitCount(4, true);
        }
        PV_BossList.Remove(bbc.GL_BitType);
    }

    //! ビット撃墜処理
    //! @param target 撃墜ターゲット
    //! @param bbc コントローラー
    //! @param will_continue コンティニュー時の消去かどうか
    public void DestroyBitBall(GameObject target, BitBallController bbc, bool will_continue)
    {
        // Bosses killed in play are destroyed with force set. Balls cleared for a continue score
        // nothing, but they still add to the kill count, which CloseGameOverPanel resets
        // afterwards.
        bool force = false;
        if ((bbc.GL_BossMode) && (will_continue == false)) force = true;

        // ビット撃墜
        bbc.DestroyBall(false, true, force);

        // 得点加算
        if (will_continue == false)
        {
            if (bbc.GL_BossMode == false)
            {
                // 固定点
                int point = 1;
                // Normal balls score 1 for BIT_1 up to 4 for BIT_4. HEXA balls numbered above 9
                // score double, or triple when also stealth, and stealth alone doubles: a stealth
                // HEXA BIT_3 ball scores 9. The score gets this value, while the balloon and star
                // show it doubled after a 2x ad.
                switch (bbc.GL_BitType)
                {
                    case BIT_TYPE.BIT_2: point = 2; break;
                    case BIT_TYPE.BIT_3: point = 3; break;
                    case BIT_TYPE.BIT_4: point = 4; break;
                }
                // HEXA属性ならばプラス
                if (bbc.GL_IsHexaMode && (bbc.GL_BallNumber > 9))
                {
                    if (bbc.GL_isStealth)
                    {
                        point = point * 3;
                    }
                    else
                    {
                        point = point * 2;
                    }
                }
                else if (bbc.GL_isStealth)
                {
                    point = point * 2;
                }
                UpdateTotalScore(point);

                // 2X点数ON
                if (GL_ViewedDoublePointAd)
                {
                    point *= 2;
                }

                PV_OverRayMan.PutPointBaloon(target.transform.position, point);
                PV_OverRayMan.PutStar(target.transform.position, point);
            }
            else
            {
                // ボス点
                int point = 100;
                // Bosses score 50 for BIT_5, 60 for BIT_6 and 100 for any other type. Only a point
                // balloon is shown; no stars are put out.
                switch (bbc.GL_BitType)
                {
                    case BIT_TYPE.BIT_5: point = 50; break;
                    case BIT_TYPE.BIT_6: point = 60; break;
                }
                UpdateTotalScore(point);

                // 2X点数ON
                if (GL_ViewedDoublePointAd)
                {
                    point *= 2;
                }

                PV_OverRayMan.PutPointBaloon(target.transform.position, point);
            }
        }

        // 撃墜すると加算
        GL_BallDestroyCount++;

        // チュートリアルの撃破条件を満たしたかどうか
        if ((GL_ChapterParam.ClearCount > 0) && (PV_IsGameOver == false))
        {
            // Chapters with a ClearCount above zero finish at that many kills. At exactly half,
            // integer-divided (3 for a ClearCount of 7), a random praise text is shown.
            if (GL_BallDestroyCount >= GL_ChapterParam.ClearCount)
            {
                // カウンター初期化
                GL_BallDestroyCount = 0;
                ClearTutorial();
                GI_PraiseText05.gameObject.SetActive(true);
                GI_PraiseText05.AnimationManager.PlayAnimation();
            }
            else if (GL_BallDestroyCount == (GL_ChapterParam.ClearCount / 2))
            {
                // Integer Random.Range excludes its upper bound, so the index runs from 0 to
                // Length - 2: the first four praise texts. The fifth is the one shown on clear
                // above.
                int praiseIndex = Random.Range(0, GL_PraiseList.Length - 1);
                GL_PraiseList[praiseIndex].gameObject.SetActive(true);
                GL_PraiseList[praiseIndex].AnimationManager.PlayAnimation();
            }
        }
    }

    //! @brief チュートリアルクリアー
    public void ClearTutorial()
    {
        // Releases all locks and destroys the remaining balls. It then sets PV_IsGameOver, so
        // StageLoop exits on its next frame before the next popup is used.
        GL_MusicMan.StopMusic(true, 0.3f);

        // ロック線の開放
        for (int i = 0; i < GL_Locks.Count; i++)
        {
            if (GL_Locks[i].Enabled)
            {
                LockOff(i);
            }
        }

        // 残った敵は撃墜させる
        for (int i = 0; i < GL_Balls.Count; i++)
        {
            if (GL_Balls[i].gameObject.activeSelf)
            {
                // ビット撃墜
                GL_Balls[i].DestroyBall(false, true, false);
            }
        }

        // クリア効果音
        SoundPlayer.PlaySE(SOUND_TYPE.DestroyBall3);

        PV_IsGameOver = true;
        // Chapters are handled as consecutive integers, so the next chapter is the current one
        // plus one.
        int chapter = (int)GL_Prefs.GL_CurrentChapter;

        chapter++;
        // The chapter is stored only while the next one is GAME or before. Chapters 3 and 4 open
        // their how-to pages. Any other value ends the tutorial and moves the chapter to GAME.
        if (chapter <= (int)CHAPTER_ID.GAME)
        {
            GL_Prefs.SetPrefsCurrentChapter((CHAPTER_ID)chapter);
        }

        switch (chapter)
        {
            case (int)CHAPTER_ID.TUTOR_BIT_3:
                GI_PopupHowTo.GL_Type = HOWTO_TYPE.BIT_3;
                PV_PopupMan.OpenPanel(POPUP_TYPE.HOW_TO);
                break;
            case (int)CHAPTER_ID.TUTOR_BIT_4:
                GI_PopupHowTo.GL_Type = HOWTO_TYPE.BIT_4;
                PV_PopupMan.OpenPanel(POPUP_TYPE.HOW_TO);
                break;
            default:
                GL_Prefs.SetPrefsCurrentChapter(CHAPTER_ID.GAME);
                PV_PopupMan.OpenPanel(POPUP_TYPE.TUTOR_END);
                break;
        }
    }

    //! ロボット撃墜処理
    public void DestroyBitRobo()
    {
        // Does nothing outside play, while the debug no-damage toggle is on, or in test mode with
        // BitroboUndead set.
        if (GL_IsGameMode == false) return;

        // テスト用、撃墜処理
        if ((PV_TestNoDamage == true) || ((GI_TestMode == true) && (GI_TestParam.BitroboUndead == true)))
        {
            return;
        }

        // BGM停止
        GL_MusicMan.StopMusic(true, 0.3f);

        // 警告停止
        GI_AlertCon.StopAlert();
        // Alerts are stopped and the time scale is forced to 1, so the game-over sequence runs at
        // normal speed even if a warning had changed it.
        Time.timeScale = 1.0f;

        // ロック線の開放
        for (int i = 0; i < GL_Locks.Count; i++)
        {
            if (GL_Locks[i].Enabled)
            {
                LockOff(i);
            }
        }

        // ビットロボ消滅エフェクト表示
        PV_DeadEffect.gameObject.SetActive(true);
        // The single death effect is moved to the robot's current position before it replays.
        PV_DeadEffect.gameObject.transform.position = GI_BitRobo.transform.position;
        PV_DeadEffect.Play(true);

        // ビットロボ破壊演出
        SoundPlayer.PlaySE(SOUND_TYPE.DestroyBitRobo);

        // 中心に集まる星を再生
        PV_OverRayMan.DestroyStars();

        GI_BitRobo.SetActive(false);
        // Setting PV_IsGameOver ends StageLoop on its next frame and blocks new locks. The star
        // total is saved to prefs at every robot death.
        PV_IsGameOver = true;

        // スター総数を更新
        GL_Prefs.SetTotalPoints(GI_TotalStar);

        // ゲームオーバー表示
        PV_PopupMan.OpenPanel(POPUP_TYPE.GAME_OVER);

        CommonData.SendDeadStageTrackEvent(GL_StageNumber);
    }

    //! ゲームオーバー後の処理
    public override void CloseGameOverPanel(bool is_continue)
    {
        // やり直す場合
        if (is_continue == true)
        {
            // UI設定初期化
            PV_IsGameOver = false;
            // A continue clears game over and counts the continue. That makes StageLoop keep the
            // current stage parameters and rules out the end-of-game ad. It then removes balls
            // near the robot without points and resets the kill count for this sub-stage.
            GL_ContinueCount++;

            // 近いビットを消す
            ClearBalls();

            GL_BallDestroyCount = 0;

            // ボスがでていないときの処理
            if (PV_IsBossMode == false)
            {
                // ボスで復帰
                if ((PV_MainStageNum >= PV_StageMan.GL_BossStage) && (GL_StageNumber == (int)PV_StageMan.GL_BossPath))
                {
                    // If the run died on a miniboss sub-stage, the first recorded boss type is
                    // recreated alone after the clear. Its alert starts 0.3 s later.
                    if (PV_BossList.Count > 0)
                    {
                        BIT_TYPE type = PV_BossList[0];

                        //リストを１(ボス・ビット)に戻した
                        PV_BossList.Clear();
                        CreateBossBitBall(type);
                        GL_BitPanel.SetBitCount((int)type, true);
                        PV_IsBossMode = true;
                        Invoke("BossAlertWidhContinue", 0.3f);
                    }
                }
                // 通常復帰
                else if (PV_ProduceBalls == false)
                {
                    // 制御停止からの開放
                    PV_IsBossMode = true;
                    // A full boss stage left spawning stopped, and ClearBalls does not remove
                    // types from PV_BossList. So the queued types are recreated through the usual
                    // warning. In a bonus stage, the timer is instead set two seconds short of
                    // DEF_BONUS_TIME, so the bonus ends soon after resuming.
                    StartCoroutine(WarnAndCreateBoss());
                }
                else if (PV_IsBonusStage == true)
                {
                    // ボーナスモードならば続行する
                    PV_BonusTime = CommonConsts.DEF_BONUS_TIME - 2;
                }
            }

            // 大きさを戻す
            GI_BitRobo.SetActive(true);
            GI_BitRobo.transform.localScale = Vector3.zero;
            GI_BitRobo.transform.DOScale(0.5f, DEF_HIDE_ANIME_DURATION);

            // ステージ設定
            GL_LockOnMax = CommonConsts.GetLockOnCount(GL_Prefs.GL_LockOnCount);
            // Lock and missile limits are recomputed from the prefs levels, so test-mode values
            // are not carried into a continued run.
            GL_MissileSpeed = CommonConsts.GetMissileSpeed(GL_Prefs.GL_MissileSpeed);

            // 再開
            StartCoroutine(StageLoop());
        }
        else
        {
            // GA計測
            CommonData.SendPlayTimeTrackEvent(PV_TotalGameDuration);

            /////////////////////////////////////////////////////////////////////
            // 広告表示動作
            /////////////////////////////////////////////////////////////////////
            if ((GL_Prefs.GL_PurchaseRemoveAds == false) &&
                (PV_TotalGameDuration >= CommonData.GL_SettingAdsTime) &&
                (GL_ContinueCount == 0))
            {
                // The end-of-game video is considered only without the remove-ads purchase, after
                // enough accumulated play time and with no continues. It is shown only when the
                // score reaches the configured minimum. Every other path goes to CheckReview,
                // which returns to the title.
                Debug.Log("広告チェック：SCORE=[" + GL_TotalScore + "] 下限値の定義=[" + CommonData.GL_SettingAdsScore + "]");
                if (GL_TotalScore >= CommonData.GL_SettingAdsScore)
                {
                    // ゲーム終了後に動画を挿入
                    PlayGameOverAds();

                    // 経過時間を初期化
                    PV_TotalGameDuration = 0;
                }
                else
                {
                    CheckReview();
                }
            }
            else
            {
                CheckReview();
            }
        }
    }

    // ボス演出・有りの場合
    private void BossAlertWidhContinue()
    {
        GI_AlertCon.StartAlert(AlertBoss);
    }

    //! ゲーム中のボールを消滅させる
    private void ClearBalls()
    {
        // Any active ball within 100 world units of the robot is removed without points. Removing
        // a boss this way also switches boss mode off.
        float dist = 100;
        for (int i = 0; i < GL_Balls.Count; i++)
        {
            float tmp = Vector2.Distance(GI_BitRobo.transform.position, GL_Balls[i].gameObject.transform.position);
            if ((tmp < dist) && (GL_Balls[i].gameObject.activeSelf == true))
            {
                DestroyBitBall(GL_Balls[i].gameObject, GL_Balls[i], true);
                if (GL_Balls[i].GL_BossMode)
                {
                    PV_IsBossMode = false;
                }
            }
        }
    }

    //! レビュー審査
    private void CheckReview()
    {
        // While no review is recorded, each game end below the review count, or below
        // GL_ReviewScore, increments the review count. Once the count is reached, a high enough
        // score opens the review popup over the title and does not increment. Every path shows the
        // title.
        if (GL_Prefs.GL_IsReview == false)
        {
            if (GL_Prefs.GL_ReviewCount >= CommonData.GL_SettingReviewCount)
            {
                Debug.Log("レビュー下限値チェック：SCORE=[" + GL_TotalScore + "] 下限値=[" + CommonData.GL_ReviewScore + "]");
                if (GL_TotalScore >= CommonData.GL_ReviewScore)
                {
                    InitAndAppearTitle(true);

                    OpenReviewPopup();
                }
                else
                {
                    // オープニングを開始
                    GL_Prefs.SetReviewCount();
                    InitAndAppearTitle(true);
                }
            }
            else
            {
                // オープニングを開始
                GL_Prefs.SetReviewCount();
                InitAndAppearTitle(true);
            }
        }
        else
        {
            // オープニングを開始
            InitAndAppearTitle(true);
        }
    }

    // 終了時動画再生
    private void PlayGameOverAds()
    {
        // Shows the video only when the placement is ready. The result callback returns to the
        // title for every result, and so does the not-ready path.
        if (Advertisement.IsReady("video"))
        {
            CommonData.SendTrackEvent(TRACK_TYPE.VIEW_ADS_GAMEOVER);

            ShowOptions options = new ShowOptions();
            options.resultCallback = HandleGameOverAdsResult;

            Advertisement.Show("video", options);
        }
        else {
            InitAndAppearTitle(true);
            CheckReview();
        }
    }

    private void HandleGameOverAdsResult(ShowResult result)
    {
        // オープニングを開始
        InitAndAppearTitle(true);

        CheckReview();
    }

    // レビューポップアップを表示
    void OpenReviewPopup()
    {
        PV_PopupMan.OpenPanel(POPUP_TYPE.REVIEW);
    }

    // パネル閉じた時
    public override void CloseHowToPanel()
    {
        // ゲーム再開
        if (GL_Prefs.GL_CurrentChapter == CHAPTER_ID.GAME)
        {
            // After the how-to popup closes, the GAME chapter returns to the title. TUTOR_BIT_4
            // first shows the POWER_UP page once. Any other tutorial chapter reloads stage
            // settings and upgrade limits and starts StageLoop for that tutorial.
            InitAndAppearTitle(true);
        }
        else if (GL_Prefs.GL_CurrentChapter == CHAPTER_ID.TUTOR_BIT_4 && GI_PopupHowTo.GL_Type != HOWTO_TYPE.POWER_UP)
        {
            GI_PopupHowTo.GL_Type = HOWTO_TYPE.POWER_UP;
            PV_PopupMan.OpenPanel(POPUP_TYPE.HOW_TO);
        }
        else
        {
            PV_IsGameOver = false;
            SetStageStatus();
            GL_LockOnMax = CommonConsts.GetLockOnCount(GL_Prefs.GL_LockOnCount);
            GL_MissileSpeed = CommonConsts.GetMissileSpeed(GL_Prefs.GL_MissileSpeed);
            StartCoroutine(StageLoop());
        }
    }

    // パワーアップボタンを見せる処理
    private void OpenPowerUpPanel()
    {
        GI_PowerUpBaloon.gameObject.SetActive(true);
        GI_PowerUpBaloon.rectTransform.localScale = Vector3.zero;
        // The balloon pops in from zero scale. HidePowerUpPanel shrinks it and deactivates it when
        // the tween completes.
        GI_PowerUpBaloon.rectTransform.DOScale(1.0f, DEF_OPEN_ANIME_DURATION);
    }

    // パワーアップボタンを消す処理
    private void HidePowerUpPanel()
    {
        GI_PowerUpBaloon.rectTransform.DOScale(0.0f, DEF_HIDE_ANIME_DURATION).OnComplete(() =>
        {
            GI_PowerUpBaloon.gameObject.SetActive(false);
        });
    }

    // 広告消去ボタンを見せる処理
    private void ShowRemoveAdsPanel()
    {
        GI_RemoveAdsBaloon.gameObject.SetActive(true);
        GI_RemoveAdsBaloon.rectTransform.localScale = Vector3.zero;
        GI_RemoveAdsBaloon.rectTransform.DOScale(1.0f, DEF_OPEN_ANIME_DURATION);
    }

    // 広告消去ボタンを消す処理
    private void HideRemoveAdsPanel()
    {
        GI_RemoveAdsBaloon.rectTransform.DOScale(0.0f, DEF_HIDE_ANIME_DURATION).OnComplete(() =>
        {
            GI_RemoveAdsBaloon.gameObject.SetActive(false);
        });
    }

    // パワーアップボタンを操作した時の処理
    private void TapPowerUpButton()
    {
        PV_PowerMan.OpenPanel(POPUP_TYPE.POWER_UP);
    }

    // インフォボタンをタップした時の処理
    public override void OpenInfoPanel()
    {
        // The info panel always opens on the license page.
        PV_InfoMan.GL_LegalType = LEGAL_TYPE.LICENSE;
        PV_InfoMan.OpenPanel(POPUP_TYPE.INFO);
    }

    public override void CloseInfoPanel()
    {
    }

    // オプションボタンをタップした時の処理
    public override void OpenConfigPanel()
    {
        PV_PopupMan.OpenPanel(POPUP_TYPE.CONFIG);
    }

    // 広告なしボタンをタップした時の処理
    public void OpenRemoveAdsPanel()
    {
        CommonData.SendTrackEvent(TRACK_TYPE.OPEN_PURCHASE);
        PV_PopupMan.OpenPanel(POPUP_TYPE.REMOVE_ADS);
    }

    // 広告なし購入完了
    public override void RemoveAdsComplete()
    {
    }

    // 広告なしパネルクローズ
    public override void CloseRemoveAdsPanel()
    {
    }

    // チャプター選択パネルオープン
    public override void OpenChapterSelectPanel()
    {
        PV_OverRayMan.OpenChapterPanel();
    }

    // チャプターPLAY
    public override void StartChapter()
    {
        // The training banner is shown only for the TUTOR_BIT_2 chapter, before the normal
        // StartGame path runs.
        if (GL_Prefs.GL_CurrentChapter == CHAPTER_ID.TUTOR_BIT_2)
        {
            // チュートリアル表示中
            GI_TrainingText.gameObject.SetActive(true);
            GI_TrainingText.AnimationManager.PlayAnimation();
        }

        StartGame();
    }

    // イントロ再生
    public override void ReplayIntroduction()
    {
        PV_IntroMan.StartIntroTutorial(TUTOR_TYPE.INTRODUCTION, GI_OverRayCanvas, this, GL_MusicMan);
    }
    public override void ReplayTutorFinish()
    {
        PV_IntroMan.StartIntroTutorial(TUTOR_TYPE.TUTOR_FINISH, GI_OverRayCanvas, this, GL_MusicMan);
    }

    // チャプターパネルクローズ
    public override void CloseChapterSelectPanel()
    {
    }

    //! 初回起動時以外全共有
    //! ミュージック音量を設定
    public override void SetMusicVolume()
    {
        // BGM音量制御
        GL_MusicMan.SetVolume(GL_Prefs.GL_AudioBgmVolume);
    }

    //! 初回起動時以外全共有
    //! SE音量を設定
    public override void SetSoundVolume()
    {
        // SE音量制御
        SoundPlayer.SetSEVolume(GL_Prefs.GL_AudioSeVolume);
    }

    //終了
    public override void ExitApplication()
    {
        // Quits through Invoke by name after 0.21 s of scaled time.
        Invoke("AppTerminate", 0.21f);
    }

    // アプリケーションを落とす
    private void AppTerminate()
    {
        Debug.Log("Application.Quit()");
        Application.Quit();
    }

    #endregion SceneBaseMethods
}
