// The engine's part: builds in code the scene that the engine would load from its scene file
// (objects, inspector references and values), then loads it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using StandIn;

/// <summary>
/// Builds the game's whole object tree in code and then hands it to Engine.Load. Build creates the
/// managers, the stage, each canvas and a set of templates under an inactive Prefabs root. It wires
/// references by direct assignment or, where field names follow a pattern, by reflection. Order
/// matters: BuildStage runs before BuildOverRay, which reads the stage robot and sets the Screen
/// parent that later helpers use, and all canvases exist before the cross-canvas links. After the
/// explicit wiring, Fill gives each still-empty public field a shared manager, a new blank object
/// or a blank asset; texts come next, then the scene loads.
/// </summary>
public static class SceneBuilder
{
    // The scene's one instance of each manager; fields of these types point at it.
    private static Dictionary<Type, Component> PV_Shared;
    /// <summary>
    /// Root of the template objects. It is deactivated before any child is added, so everything
    /// under it stays inactive in the hierarchy and Program.Find and Show skip it.
    /// </summary>
    private static Transform PV_Prefabs;
    // The overlay canvas's part behind the chapter panel: the game manager's screen parts
    private static Transform PV_Screen;

    //------------------------------------------------
    // Builds the scene and loads it (Awake/OnEnable)
    //------------------------------------------------
    public static GameManager Build(bool testMode = false, TestParameter testParam = null)
    {
        // Reset on every Build, so a second build in the same process registers its own managers
        // instead of the previous scene's.
        PV_Shared = new Dictionary<Type, Component>();
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        PV_Prefabs = prefabs.transform;

        // Tagged MainCamera so that Camera.main finds it.
        Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        GameManager gm = Add<GameManager>("GameManager", null);
        // Program calls Build with no arguments, so there test mode is off and the parameter is
        // null.
        gm.GI_TestMode = testMode;
        gm.GI_TestParam = testParam;
        PlayerPrefsManager prefs = Add<PlayerPrefsManager>("GI_PlayerPrefsManager", null);
        gm.GI_PlayerPrefsManager = prefs.gameObject;
        // The audio manager is a plain GameObject carrying both the music manager and its
        // AudioSource.
        gm.GI_AudioManager = Make("GI_AudioManager", null, typeof(MusicManager), typeof(AudioSource));
        gm.GI_RankingManager = Add<RankingManager>("GI_RankingManager", null);
        // BuildStage must come before BuildOverRay, whose star template reads gm.GI_BitRobo, which
        // BuildStage sets.
        StageManager stageMan = BuildStage(gm);
        OverRayManager overRay = BuildOverRay(gm);
        // Keyed by each manager's exact runtime type, because Fill looks shared objects up by a
        // field's declared type; a field typed as a base class only matches through an extra key,
        // as on the next line.
        foreach (Component c in new Component[] { gm, prefs, gm.GI_RankingManager, overRay, stageMan })
        {
            PV_Shared[c.GetType()] = c;
        }
        // Fields declared as SceneBase receive the game manager.
        PV_Shared[typeof(SceneBase)] = gm;

        // Ball and effect templates go under the inactive root; the GameManager fields they fill
        // are set by name.
        BuildPrefabs(gm);
        // The power-up and remove-ads buttons sit inside the balloons the game shows and hides
        gm.GI_PowerUpBaloon = Add<Image>("GI_PowerUpBaloon", PV_Screen);
        gm.GI_PowerUpButton = Add<Button>("GI_PowerUpButton", gm.GI_PowerUpBaloon.transform, typeof(Image));
        gm.GI_RemoveAdsBaloon = Add<Image>("GI_RemoveAdsBaloon", PV_Screen);
        gm.GI_RemoveAdsButton = Add<Button>("GI_RemoveAdsButton", gm.GI_RemoveAdsBaloon.transform, typeof(Image));
        // Must run before the links below: it sets the game-over panel, the how-to controller and
        // prefs.GI_IAPCon, which they use.
        PopupManager popupMan = BuildPopups(gm, prefs);
        // A root listener object whose purchase events call the prefs manager.
        gm.GI_IAPListener = BuildStore(prefs);
        BuildIntro(gm);
        BuildAds(gm);
        BuildInfo(gm);
        BuildPowerUp(gm);
        // These cross-canvas links can only be made once BuildPopups, BuildInfo and BuildPowerUp
        // have all created their canvases.
        overRay.GI_PopupCanvas = gm.GI_PopupCanvas;
        prefs.GI_IAPCon.GI_InfoCanvas = gm.GI_InfoCanvas;
        popupMan.GI_GameOverPanel.GetComponent<PopupGmOverController>().GI_PowUpCanvas = gm.GI_PowerUpCanvas;
        gm.GI_PopupHowTo.GI_PowUpCanvas = gm.GI_PowerUpCanvas;

        // BitPanel
        gm.GI_BitPanelCanvas = Add<Canvas>("GI_BitPanelCanvas", null);
        BitPanelController panel = Add<BitPanelController>("GI_BitPanel", gm.GI_BitPanelCanvas.transform);
        BitButtons(panel, panel.GetType());
        gm.GI_BitPanel = panel.gameObject;

        // Screen anchors (pixels)
        gm.GI_ScreenRect = Add<ScreenRectController>("GI_ScreenRect", gm.GI_OverRayCanvas.transform).GetComponent<RectTransform>();
        // Screen.width and Screen.height are read at build time, in pixels.
        gm.GI_ScreenRect.sizeDelta = new Vector2(Screen.width, Screen.height);
        gm.GI_VisibleAnchor = Make("GI_VisibleAnchor", gm.GI_OverRayCanvas.transform).GetComponent<RectTransform>();
        // Centred horizontally, 85% of the way up: on a 1080 by 1920 screen that is (540, 1632).
        gm.GI_VisibleAnchor.position = new Vector3(Screen.width / 2f, Screen.height * 0.85f, 0);

        gm.GI_DebugPanel = Add<Image>("GI_DebugPanel", null);
        for (int i = 1; i <= 5; i++)
        {
            // GameManager must declare public fields GI_DebugButton1 to GI_DebugButton5. For a
            // missing name GetField returns null and the call throws.
            typeof(GameManager).GetField("GI_DebugButton" + i).SetValue(gm, Add<Button>("GI_DebugButton" + i, gm.GI_DebugPanel.transform, typeof(Image)));
        }

        // The fill rule: every still-empty inspector field gets a blank placeholder; the game
        // manager's screen parts sit on the overlay canvas, behind the chapter panel
        Fill(gm, 0, PV_Screen);
        // Runs after the game manager's fill, which created GI_StarText, and before the pass over
        // all objects. The power-up panel thus shares that object instead of receiving a blank of
        // its own.
        gm.GI_PowerUpCanvas.GetComponentInChildren<PopupPowController>().GI_StarText = gm.GI_StarText;
        // The copy fixes the list before Fill creates more objects. Objects created here are
        // filled by Fill's own recursion, and fields already set, such as the game manager's, are
        // skipped.
        foreach (GameObject go in new List<GameObject>(Engine.Objects))
        {
            foreach (Component c in go.GetComponents<Component>())
            {
                Fill(c, 0);
            }
        }
        // The praise texts and warning banners (inspector wording), hidden until the game shows one
        string[,] banners = { { "GI_PraiseText01", "GOOD!" }, { "GI_PraiseText02", "NICE!" }, { "GI_PraiseText03", "GREAT!" },
            { "GI_PraiseText04", "AWESOME!" }, { "GI_PraiseText05", "EXCELLENT!" }, { "GI_BossWarning", "WARNING!" },
            { "GI_HexaWarning", "HEXA MODE!" }, { "GI_StealthWarning", "STEALTH MODE!" }, { "GI_BossStageWarning", "BOSS STAGE!" },
            { "GI_BossStageClearDialog", "STAGE CLEAR!" }, { "GI_BonusWarning", "BONUS STAGE!" }, { "GI_TrainingText", "TRAINING" } };
        for (int i = 0; i < banners.GetLength(0); i++)
        {
            // Each name must be a GameManager field holding a TextFxUGUI, which the fill pass
            // creates when still empty. SetText and then deactivation leave it hidden with its
            // wording ready.
            TextFx.TextFxUGUI text = (TextFx.TextFxUGUI)typeof(GameManager).GetField(banners[i, 0]).GetValue(gm);
            text.SetText(banners[i, 1]);
            text.gameObject.SetActive(false);
        }
        // The labels the game shows, hides or plays but never writes (inspector wording), by
        // owner object and field
        string[,] labels = { { "GameManager.GI_ScoreTitle", "SCORE" }, { "GameManager.GI_ScoreTitleHigh", "BEST SCORE" },
            { "GameManager.GI_RankTitle", "RANK" }, { "GameManager.GI_RankTitleHigh", "BEST RANK" },
            { "GI_GameOverPanel.GI_TitleBest", "BEST" }, { "GI_GameOverPanel.GI_TitleRank", "RANK" },
            { "GI_GameOverPanel.GI_MovieReadyText", "Watch a video to continue" },
            { "GI_MovieButton.GI_ReadyText", "Video ready" }, { "GI_MovieButton.GI_FailedText", "No video now" },
            { "GI_RemoveAdsPanel.GI_PurchaseText", "Remove all ads" }, { "GI_RemoveAdsPanel.GI_ThanksText", "Ads removed. Thank you!" },
            { "GI_HowToPanel.GI_PowupText", "POWER UP!" }, { "GI_HexaPanel.GI_WarningText", "Numbers in hexadecimal!" },
            { "GI_StealthPanel.GI_WarningText", "Numbers are hidden!" } };
        // Each key is an owner object name, a dot and a field name. For
        // GI_HexaPanel.GI_WarningText, every component on any object named GI_HexaPanel that has a
        // public GI_WarningText field gets that wording. The field must hold a Text or the cast
        // throws.
        foreach (GameObject go in Engine.Objects)
        {
            for (int i = 0; i < labels.GetLength(0); i++)
            {
                string[] at = labels[i, 0].Split('.');
                foreach (Component c in go.GetComponents<Component>())
                {
                    FieldInfo f = c.GetType().GetField(at[1]);
                    if (go.name == at[0] && f != null)
                    {
                        ((Text)f.GetValue(c)).text = labels[i, 1];
                    }
                }
            }
        }

        // Load comes last, so the components start with all the wiring and texts above already in
        // place.
        Engine.Load();
        return gm;
    }

    //------------------------------------------------
    // Stage: stage manager, robot, floor, ball parent
    //------------------------------------------------
    private static StageManager BuildStage(GameManager gm)
    {
        // The stage manager is a root object; its path and anchors hang under it, while the robot,
        // floor and ball parent go under a separate GI_StageTop root.
        StageManager sm = Add<StageManager>("GI_StageManager", null);
        gm.GI_StageManager = sm.gameObject;
        sm.GI_StageTop = Make("StageTop", sm.transform);
        StagePathController path = Add<StagePathController>("GI_StagePath", sm.GI_StageTop.transform);
        string[] anchors = { "GI_Title", "GI_Tutorial", "GI_Stage01", "GI_Stage02", "GI_Stage03", "GI_Stage04", "GI_Stage05", "GI_Stage06", "GI_Stage07", "GI_Stage08", "GI_Stage09" };
        for (int i = 0; i < anchors.Length; i++)
        {
            GameObject anchor = Make(anchors[i], path.transform);
            // Anchors step down 0.1 per index and tilt 2 * (i % 3 - 1) degrees, cycling -2, 0, 2.
            // GI_Stage01 (i = 2) sits at y = -0.2, tilted 2 degrees.
            anchor.transform.localPosition = new Vector3(0, -0.1f * i, 0);
            anchor.transform.localEulerAngles = new Vector3(0, 0, 2f * (i % 3 - 1));
            // Each anchor name is also a public field of StagePathController, so the array and the
            // fields must keep matching names.
            typeof(StagePathController).GetField(anchors[i]).SetValue(path, anchor);
        }

        // 重力とステージ
        sm.GL_DefaultGravity = -9.81f;
        sm.GL_GravityPlus = 0.5f;
        sm.GL_GravityMax = -14.0f;
        sm.GL_HexaStage = 2;
        sm.GL_HexaPath = PATH_INDEX.STAGE_03;
        sm.GL_StealthStage = 3;
        sm.GL_StealthPath = PATH_INDEX.STAGE_03;
        sm.GL_BossStage = 1;
        sm.GL_BossPath = PATH_INDEX.STAGE_05;
        // The title and game chapters need no clears (0), each tutorial needs 3, and every chapter
        // takes Chapter's other defaults.
        sm.Title = Chapter(CHAPTER_ID.TITLE, CHAPTER_TYPE.TITLE, BIT_TYPE.BIT_4, PATH_INDEX.TITLE, 0);
        sm.Tutorial_01 = Chapter(CHAPTER_ID.TUTOR_BIT_1, CHAPTER_TYPE.TUTORIAL, BIT_TYPE.BIT_1, PATH_INDEX.TUTORIAL, 3);
        sm.Tutorial_02 = Chapter(CHAPTER_ID.TUTOR_BIT_2, CHAPTER_TYPE.TUTORIAL, BIT_TYPE.BIT_2, PATH_INDEX.TUTORIAL, 3);
        sm.Tutorial_03 = Chapter(CHAPTER_ID.TUTOR_BIT_3, CHAPTER_TYPE.TUTORIAL, BIT_TYPE.BIT_3, PATH_INDEX.TUTORIAL, 3);
        sm.Tutorial_04 = Chapter(CHAPTER_ID.TUTOR_BIT_4, CHAPTER_TYPE.TUTORIAL, BIT_TYPE.BIT_4, PATH_INDEX.TUTORIAL, 3);
        sm.Tutorial_05 = Chapter(CHAPTER_ID.TUTOR_HEXA, CHAPTER_TYPE.TUTORIAL, BIT_TYPE.BIT_4, PATH_INDEX.TUTORIAL, 3);
        sm.GameStage = Chapter(CHAPTER_ID.GAME, CHAPTER_TYPE.GAME, BIT_TYPE.BIT_1, PATH_INDEX.STAGE_01, 0);
        // Later stages create balls sooner and allow more at once: the interval falls from 2.0 to
        // 1.5 while the limit rises from 3 to 6, and gravity goes from ULTRA_SLOW to FAST.
        sm.Stage01 = Stage(BIT_TYPE.BIT_1, PATH_INDEX.STAGE_01, BALL_GRAVITY.ULTRA_SLOW, 2.0f, 3);
        sm.Stage02 = Stage(BIT_TYPE.BIT_2, PATH_INDEX.STAGE_02, BALL_GRAVITY.ULTRA_SLOW, 2.0f, 3);
        sm.Stage03 = Stage(BIT_TYPE.BIT_2, PATH_INDEX.STAGE_03, BALL_GRAVITY.SLOW, 1.8f, 4);
        sm.Stage04 = Stage(BIT_TYPE.BIT_3, PATH_INDEX.STAGE_04, BALL_GRAVITY.SLOW, 1.8f, 4);
        sm.Stage05 = Stage(BIT_TYPE.BIT_3, PATH_INDEX.STAGE_05, BALL_GRAVITY.NORMAL, 1.6f, 5);
        sm.Stage06 = Stage(BIT_TYPE.BIT_3, PATH_INDEX.STAGE_06, BALL_GRAVITY.NORMAL, 1.6f, 5);
        sm.Stage07 = Stage(BIT_TYPE.BIT_4, PATH_INDEX.STAGE_07, BALL_GRAVITY.NORMAL, 1.5f, 5);
        sm.Stage08 = Stage(BIT_TYPE.BIT_4, PATH_INDEX.STAGE_08, BALL_GRAVITY.FAST, 1.5f, 6);
        sm.Stage09 = Stage(BIT_TYPE.BIT_4, PATH_INDEX.STAGE_09, BALL_GRAVITY.FAST, 1.5f, 6);

        // ロボ・床・ボールの親
        gm.GI_StageTop = Make("GI_StageTop", null);
        gm.GI_BitBallTop = Make("GI_BitBallTop", gm.GI_StageTop.transform);
        // The stage robot; BuildIntro makes a second object with this name on the intro canvas.
        gm.GI_BitRobo = Make("GI_BitRobo", gm.GI_StageTop.transform, typeof(BitRoboAnimeController), typeof(Animator), typeof(SpriteRenderer), typeof(CircleCollider2D));
        gm.GI_BitRobo.transform.localPosition = new Vector3(0, -3.5f, 0);
        CircleCollider2D roboCol = gm.GI_BitRobo.GetComponent<CircleCollider2D>();
        // Robot and floor colliders are triggers, so contacts come as trigger events and nothing
        // is pushed back. The floor, 20 wide, lies 2 units below the robot.
        roboCol.isTrigger = true;
        roboCol.radius = 0.6f;
        GameObject floor = Make("Floor", gm.GI_StageTop.transform, typeof(StageFloorController), typeof(BoxCollider2D));
        floor.transform.localPosition = new Vector3(0, -5.5f, 0);
        BoxCollider2D floorCol = floor.GetComponent<BoxCollider2D>();
        floorCol.isTrigger = true;
        floorCol.size = new Vector2(20f, 1f);
        return sm;
    }

    /// <summary>
    /// Builds a chapter's parameters from the five values that vary. Hexa mode is on only for
    /// TUTOR_HEXA, and every other field is the same for all chapters.
    /// </summary>
    private static ChapterParameter Chapter(CHAPTER_ID id, CHAPTER_TYPE type, BIT_TYPE bit, PATH_INDEX path, int clear)
    {
        ChapterParameter p = new ChapterParameter();
        p.ChapterID = id;
        p.Type = type;
        p.BitType = bit;
        p.HexaMode = id == CHAPTER_ID.TUTOR_HEXA;
        p.BitVisible = true;
        p.PathIndex = path;
        p.StageScale = 1.0f;
        p.BallScale = 1.0f;
        p.ClearCount = clear;
        p.BallGravity = BALL_GRAVITY.ULTRA_SLOW;
        p.BallBounce = BALL_BOUNCE.LOW;
        p.CreateInterval = 2.0f;
        p.CreateLimit = 3;
        p.CreateCount = BALL_CREATE.ONE;
        p.BoostInterval = 5;
        p.BoostIntervalLimit = 10;
        p.BoostRate = BOOST_RATE.LOW;
        p.BoostCount = BOOST_CREATE.SMALL;
        return p;
    }

    /// <summary>
    /// Like Chapter, but for the numbered stages: creation count ONE_OR_TWO and boost rate MIDDLE
    /// for each, with bit type, path, gravity, interval and limit passed in.
    /// </summary>
    private static StageParameter Stage(BIT_TYPE bit, PATH_INDEX path, BALL_GRAVITY gravity, float interval, int limit)
    {
        StageParameter p = new StageParameter();
        p.BitType = bit;
        p.PathIndex = path;
        p.BitVisible = true;
        p.BallGravity = gravity;
        p.BallBounce = BALL_BOUNCE.LOW;
        p.CreateInterval = interval;
        p.CreateLimit = limit;
        p.CreateCount = BALL_CREATE.ONE_OR_TWO;
        p.BoostInterval = 5;
        p.BoostIntervalLimit = 10;
        p.BoostRate = BOOST_RATE.MIDDLE;
        p.BoostCount = BOOST_CREATE.SMALL;
        return p;
    }

    //------------------------------------------------
    // Prefab templates (under the inactive root)
    //------------------------------------------------
    private static void BuildPrefabs(GameManager gm)
    {
        // One boss text template is shared by every ball template.
        GameObject bossText = Make("GI_BossText", PV_Prefabs, typeof(Text));
        // The type and name arrays are parallel: entry i of each makes one template and sets the
        // GameManager field of that name, so both must keep the same length and order.
        Type[] balls = { typeof(BitBallControllerB1), typeof(BitBallControllerB2), typeof(BitBallControllerB3), typeof(BitBallControllerB4), typeof(BitBallControllerB5), typeof(BitBallControllerB6), typeof(BitBallControllerB8) };
        string[] names = { "GI_BallPrefab1", "GI_BallPrefab2", "GI_BallPrefab3", "GI_BallPrefab4", "GI_BallPrefab5", "GI_BallPrefab6", "GI_BallPrefab8" };
        for (int i = 0; i < balls.Length; i++)
        {
            GameObject ball = Make(names[i], PV_Prefabs, balls[i], typeof(Rigidbody2D), typeof(CircleCollider2D));
            // Each ball template receives a physics material instance of its own.
            ball.GetComponent<Rigidbody2D>().sharedMaterial = new PhysicsMaterial2D();
            ball.GetComponent<CircleCollider2D>().radius = 0.5f;
            ((BitBallController)ball.GetComponent(balls[i])).GI_BossText = bossText;
            typeof(GameManager).GetField(names[i]).SetValue(gm, ball);
        }
        gm.GI_LockOnPrefab = Make("GI_LockOnPrefab", PV_Prefabs, typeof(LockOnController), typeof(LineRenderer));
        // The crosshair template is a separate object under the prefab root, referenced from the
        // lock-on template rather than nested in it.
        gm.GI_LockOnPrefab.GetComponent<LockOnController>().GI_CrossHairPrefab = Make("GI_CrossHairPrefab", PV_Prefabs, typeof(Image), typeof(UIBlinker));
        gm.GI_MissilePrefab = Make("GI_MissilePrefab", PV_Prefabs, typeof(MissileController));
        gm.GI_RoboDestroyPrefab = Make("GI_RoboDestroyPrefab", PV_Prefabs, typeof(ParticleSystem));
        gm.GI_BallDestroyPrefab = Make("GI_BallDestroyPrefab", PV_Prefabs, typeof(ParticleSystem));
        gm.GI_BossDestroyPrefab = Make("GI_BossDestroyPrefab", PV_Prefabs, typeof(ParticleSystem));
    }

    //------------------------------------------------
    // Overlay canvas: logo, chapter panel, play buttons
    //------------------------------------------------
    private static OverRayManager BuildOverRay(GameManager gm)
    {
        OverRayManager om = Add<OverRayManager>("GI_OverRayCanvas", null, typeof(Canvas), typeof(CanvasGroup));
        gm.GI_OverRayCanvas = om.GetComponent<Canvas>();
        om.GI_MySelf = gm.GI_OverRayCanvas;
        // Screen is the overlay canvas's first child. Later siblings draw over earlier ones in the
        // UI system, so anything placed under Screen lies behind the logo, buttons and chapter
        // panel made next.
        PV_Screen = Make("Screen", om.transform).transform;
        om.GI_LogoTop = Add<LogoController>("GI_LogoTop", om.transform).GetComponent<RectTransform>();
        LogoController logo = om.GI_LogoTop.GetComponent<LogoController>();
        logo.GI_MainLogo = Add<Image>("GI_MainLogo", logo.transform, typeof(SpriteLocalizer));
        om.GI_PlayButton = Add<Button>("GI_PlayButton", om.transform, typeof(Image));
        om.GI_PlayX2Button = AdsButton("GI_PlayX2Button", om.transform, "rewardedVideo");
        UnityAdsButtonController x2 = om.GI_PlayX2Button.GetComponent<UnityAdsButtonController>();
        // The double-play button is an ads button flagged as a play button, with two rotating
        // decorative images.
        x2.GI_IsPlayButton = true;
        x2.GI_PlayEffect = Add<Image>("GI_PlayEffect", x2.transform, typeof(UIBlinker), typeof(SimpleGuiRotate));
        x2.GI_PlayWing = Add<Image>("GI_PlayWing", x2.transform, typeof(SimpleGuiRotate));
        om.GI_PauseButton = Add<Button>("GI_PauseButton", om.transform, typeof(Image));
        // The chapter panel, in front of its back tap blocker and behind the fore one
        om.GI_TapBackDisabler = Blocker("GI_TapBackDisabler", om.transform, false);
        SwipeController swipe = Add<SwipeController>("GI_ChapterTop", om.transform, typeof(Image));
        om.GI_ChapterTop = swipe.GetComponent<Image>();
        swipe.GI_MySelf = om.GI_ChapterTop;
        swipe.GI_ScrollTop = Make("GI_ScrollTop", swipe.transform).GetComponent<RectTransform>();
        // The three chapter templates differ only in controller type and in the tag on their play
        // image: INTROBUTTON, PLAYBUTTON or GAMEBUTTON.
        swipe.GI_ChapterIntroPrefab = ChapterPrefab("GI_ChapterIntroPrefab", typeof(ChapterIntroController), "INTROBUTTON");
        swipe.GI_ChapterPrefab = ChapterPrefab("GI_ChapterPrefab", typeof(ChapterController), "PLAYBUTTON");
        swipe.GI_ChapterGamePrefab = ChapterPrefab("GI_ChapterGamePrefab", typeof(ChapterGameController), "GAMEBUTTON");
        swipe.GI_CloseButton = Add<Button>("GI_CloseButton", swipe.transform, typeof(Image));
        swipe.GI_CloseButton.tag = "CLOSEBUTTON";
        // The close button keeps its tag and its active object, but its Button component starts
        // disabled.
        swipe.GI_CloseButton.enabled = false;
        swipe.GI_TapForeDisabler = Blocker("GI_TapForeDisabler", swipe.transform, false);
        // This fore blocker shares its name with the one inside the chapter panel and with those
        // on other canvases, so Program.Find needs a path to tell them apart.
        om.GI_TapForeDisabler = Blocker("GI_TapForeDisabler", om.transform, false);
        om.GI_PointPrefab = Make("GI_PointPrefab", PV_Prefabs, typeof(PointController), typeof(Image), typeof(CanvasGroup));
        om.GI_StarPrefab = Make("GI_StarPrefab", PV_Prefabs, typeof(StarController), typeof(Image), typeof(CanvasGroup));
        StarController star = om.GI_StarPrefab.GetComponent<StarController>();
        // Reads the stage robot, so BuildStage must already have run.
        star.GI_Bitrobo = gm.GI_BitRobo;
        // The star's particle template is a separate object under the prefab root, not a child of
        // the star.
        star.particle = Make("particle", PV_Prefabs, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        return om;
    }

    /// <summary>
    /// Makes an inactive chapter template: the controller points at the template's own Image as
    /// GI_MySelf and at a child play image carrying the given tag.
    /// </summary>
    private static GameObject ChapterPrefab(string name, Type controller, string tag)
    {
        GameObject chapter = Make(name, PV_Prefabs, controller, typeof(Image));
        ChapterBase cb = (ChapterBase)chapter.GetComponent(controller);
        cb.GI_MySelf = chapter.GetComponent<Image>();
        cb.GI_PlayButton = Add<Image>("GI_PlayButton", chapter.transform);
        cb.GI_PlayButton.tag = tag;
        return chapter;
    }

    /// <summary>
    /// Puts an ads-button controller with Button and Image on a new object, stores the placement id
    /// and returns the Button.
    /// </summary>
    private static Button AdsButton(string name, Transform parent, string placement)
    {
        UnityAdsButtonController ads = Add<UnityAdsButtonController>(name, parent, typeof(Button), typeof(Image));
        ads.GI_PlacementID = placement;
        return ads.GetComponent<Button>();
    }

    //------------------------------------------------
    // Popup canvas and its panels
    //------------------------------------------------
    private static PopupManager BuildPopups(GameManager gm, PlayerPrefsManager prefs)
    {
        PopupManager pm = Add<PopupManager>("GI_PopupCanvas", null, typeof(Canvas), typeof(CanvasGroup));
        gm.GI_PopupCanvas = pm.GetComponent<Canvas>();
        // Higher sorting orders draw on top: popups at 2 sit above the intro canvas (1) and below
        // the info and power-up canvases (3).
        gm.GI_PopupCanvas.sortingOrder = 2;
        Transform t = pm.transform;
        // Here the back blocker starts active. The panels follow in sibling order between it and
        // the inactive fore blocker.
        pm.GI_TapBackDisabler = Blocker("GI_TapBackDisabler", t, true);
        pm.GI_ConfigPanel = Panel<PopupConfigController>("GI_ConfigPanel", t);
        pm.GI_RemoveAdsPanel = Panel<PopupIAPController>("GI_RemoveAdsPanel", t);
        pm.GI_ExitPanel = Panel<PopupExitController>("GI_ExitPanel", t);
        pm.GI_GameOverPanel = Panel<PopupGmOverController>("GI_GameOverPanel", t);
        pm.GI_HowToPanel = Panel<PopupHowToController>("GI_HowToPanel", t);
        pm.GI_TutorEndPanel = Panel<PopupTutorEndController>("GI_TutorEndPanel", t);
        pm.GI_ReviewPanel = Panel<PopupReviewController>("GI_ReviewPanel", t);
        pm.GI_DoublePointPanel = Panel<PopupDoubleController>("GI_DoublePointPanel", t);
        pm.GI_PausePanel = Panel<PopupPauseController>("GI_PausePanel", t);
        pm.GI_BonusPanel = Panel<PopupLoginController>("GI_BonusPanel", t);
        pm.GI_StealthPanel = Panel<PopupStealthController>("GI_StealthPanel", t);
        pm.GI_HexaPanel = Panel<PopupHexaController>("GI_HexaPanel", t);
        pm.GI_TapForeDisabler = Blocker("GI_TapForeDisabler", t, false);

        PopupIAPController iap = pm.GI_RemoveAdsPanel.GetComponent<PopupIAPController>();
        prefs.GI_PopupMan = pm;
        prefs.GI_IAPCon = iap;
        iap.GI_PurchaseButton = Add<Button>("GI_PurchaseButton", iap.transform, typeof(Image));
        iap.GI_PurchaseButton.onClick.AddListener(() => { StandIn.Store.Store.Purchase("remove_ads"); });
        iap.GI_RestoreButton = Add<Button>("GI_RestoreButton", iap.transform, typeof(Image));
        // Purchase goes straight to the store; restore first lets the panel react, then asks the
        // store to restore.
        iap.GI_RestoreButton.onClick.AddListener(() => { iap.TapRestoreButton(); StandIn.Store.Store.Restore(); });

        PopupGmOverController over = pm.GI_GameOverPanel.GetComponent<PopupGmOverController>();
        over.GI_MovieButton = AdsButton("GI_MovieButton", over.transform, "rewardedVideo");
        // One Text serves both the game-over panel and the game manager's rank field.
        gm.GI_RankGameOverText = over.GI_RankText = Add<Text>("GI_RankText", over.transform);

        PopupHowToController howTo = pm.GI_HowToPanel.GetComponent<PopupHowToController>();
        howTo.GI_BinCon2 = TutorBinary(howTo, "GI_TutorBit_2", BIT_TYPE.BIT_2);
        howTo.GI_BinCon3 = TutorBinary(howTo, "GI_TutorBit_3", BIT_TYPE.BIT_3);
        howTo.GI_BinCon4 = TutorBinary(howTo, "GI_TutorBit_4", BIT_TYPE.BIT_4);
        howTo.GI_PowerUp = Add<Image>("GI_PowerUp", howTo.transform);
        howTo.GI_PowupButton = Add<Button>("GI_PowupButton", howTo.GI_PowerUp.transform, typeof(Image));
        howTo.GI_PowupText = Add<TextFx.TextFxUGUI>("GI_PowupText", howTo.GI_PowerUp.transform);

        PopupReviewController review = pm.GI_ReviewPanel.GetComponent<PopupReviewController>();
        review.GI_OpenURL_iOS = "https://apps.example.com/review/ios";
        review.GI_OpenURL_Android = "https://apps.example.com/review/android";
        PopupDoubleController x2 = pm.GI_DoublePointPanel.GetComponent<PopupDoubleController>();
        x2.GI_DoubleButton = AdsButton("GI_DoubleButton", x2.transform, "rewardedVideo");
        // The double-points panel holds a fore blocker of its own, nested inside it.
        x2.GI_TapForeDisabler = Blocker("GI_TapForeDisabler", x2.transform, false);
        PopupHexaController hexa = pm.GI_HexaPanel.GetComponent<PopupHexaController>();
        hexa.GI_DecimalBall = IntroBall("GI_DecimalBall", hexa.transform);
        hexa.GI_HexaBall = IntroBall("GI_HexaBall", hexa.transform);

        // The game manager's panel fields point at these same objects; its login panel is the
        // bonus panel.
        gm.GI_ExitPanel = pm.GI_ExitPanel;
        gm.GI_GameOverPanel = pm.GI_GameOverPanel;
        gm.GI_LoginPanel = pm.GI_BonusPanel;
        gm.GI_PopupHowTo = howTo;
        return pm;
    }

    // A tap blocker: an Image stretched over the whole screen
    private static Image Blocker(string name, Transform parent, bool active)
    {
        Image blocker = Add<Image>(name, parent);
        // Anchors from 0 to 1 stretch the image over the parent's whole rect; the flag decides
        // whether it blocks from the start.
        blocker.rectTransform.anchorMin = Vector2.zero;
        blocker.rectTransform.anchorMax = Vector2.one;
        blocker.gameObject.SetActive(active);
        return blocker;
    }

    /// <summary>
    /// Adds T to a new object that also has an Image, added first, and returns that Image, which is
    /// what the panel fields hold.
    /// </summary>
    private static Image Panel<T>(string name, Transform parent) where T : Component
    {
        return Add<T>(name, parent, typeof(Image)).GetComponent<Image>();
    }

    /// <summary>
    /// Makes a holder image, stores it in the how-to field of that name, and puts under it a binary
    /// controller whose name ends with the bit type's integer value, with its own bit panel and
    /// ball.
    /// </summary>
    private static TutorBinaryController TutorBinary(PopupHowToController howTo, string holder, BIT_TYPE type)
    {
        Image top = Add<Image>(holder, howTo.transform);
        typeof(PopupHowToController).GetField(holder).SetValue(howTo, top);
        TutorBinaryController con = Add<TutorBinaryController>("GI_BinCon" + (int)type, top.transform);
        con.GL_BallType = type;
        con.GI_TutorBitPanel = IntroPanel("GI_TutorBitPanel", con.transform);
        con.GI_TutorBitBall = IntroBall("GI_TutorBitBall", con.transform);
        return con;
    }

    private static IntroBitPanelController IntroPanel(string name, Transform parent)
    {
        IntroBitPanelController panel = Add<IntroBitPanelController>(name, parent);
        BitButtons(panel, panel.GetType());
        return panel;
    }

    /// <summary>
    /// Each intro ball gets its own inactive star child as its template and its own particle object
    /// under the prefab root.
    /// </summary>
    private static IntroBitBallController IntroBall(string name, Transform parent)
    {
        IntroBitBallController ball = Add<IntroBitBallController>(name, parent);
        StarController star = Add<StarController>("GI_StarPrefab", ball.transform, typeof(Image), typeof(CanvasGroup));
        star.gameObject.SetActive(false);
        star.particle = Make("particle", PV_Prefabs, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        ball.GI_StarPrefab = star.gameObject;
        return ball;
    }

    // GI_BitButton_0..7: Image + BitButtonController, children of the panel
    private static void BitButtons(Component panel, Type type)
    {
        for (int i = 0; i < 8; i++)
        {
            Image button = Add<Image>("GI_BitButton_" + i, panel.transform, typeof(BitButtonController));
            // The type is passed in so both bit panel kinds share this loop. It must declare a
            // public field for each name, or GetField returns null and the call throws.
            type.GetField("GI_BitButton_" + i).SetValue(panel, button);
        }
    }

    //------------------------------------------------
    // Store stand-in's listener for the remove-ads product
    //------------------------------------------------
    private static GameObject BuildStore(PlayerPrefsManager prefs)
    {
        StandIn.Store.IAPListener listener = Add<StandIn.Store.IAPListener>("GI_IAPListener", null);
        // Successful and failed purchases call the prefs manager's two handlers.
        listener.onPurchaseComplete.AddListener(prefs.SetPrefsPurchaseRemoveAds);
        listener.onPurchaseFailed.AddListener(prefs.FailedRemoveAds);
        return listener.gameObject;
    }

    //------------------------------------------------
    // Introduction canvas and its page template
    //------------------------------------------------
    private static void BuildIntro(GameManager gm)
    {
        IntroManager im = Add<IntroManager>("GI_IntroCanvas", null, typeof(Canvas), typeof(CanvasGroup));
        gm.GI_IntroCanvas = im.GetComponent<Canvas>();
        // Order 1 keeps the intro canvas under the popup canvas.
        gm.GI_IntroCanvas.sortingOrder = 1;
        // A second GI_BitRobo, apart from the stage robot and without a collider.
        im.GI_BitRobo = Make("GI_BitRobo", im.transform, typeof(BitRoboAnimeController), typeof(Animator), typeof(SpriteRenderer));
        // The pages, in front of the back tap blocker and behind the fore one
        im.GI_BackTapDisabler = Blocker("GI_BackTapDisabler", im.transform, false);
        im.GI_TutorTop = Make("GI_TutorTop", im.transform).GetComponent<RectTransform>();
        im.GI_ForeTapDisabler = Blocker("GI_ForeTapDisabler", im.transform, false);
        // The page template lives under the inactive prefab root.
        IntroBlockController block = Add<IntroBlockController>("GI_IntroBlockPrefab", PV_Prefabs);
        im.GI_IntroBlockPrefab = block.gameObject;
        block.GI_NextButton = Add<Button>("GI_NextButton", block.transform, typeof(Image));
        block.GI_MacroBitBall = Figure<MacroBitBallController>("GI_MacroBitBall", block);
        block.GI_MacroBitRobo = Figure<MacroBitroboController>("GI_MacroBitRobo", block);
        // The figures' names (inspector texts)
        block.GI_MacroBitBall.GetComponent<MacroBitBallController>().GI_NameText = FigureName(block.GI_MacroBitBall, "BIT BALL");
        block.GI_MacroBitRobo.GetComponent<MacroBitroboController>().GI_NameText = FigureName(block.GI_MacroBitRobo, "BIT ROBO");
        MacroLockOnController lockOn = Figure<MacroLockOnController>("GI_MacroLockon", block).GetComponent<MacroLockOnController>();
        block.GI_MacroLockon = lockOn.gameObject;
        lockOn.GI_IntroSpeedIcon = Add<IntroSpeedIconController>("GI_IntroSpeedIcon", lockOn.transform);
        lockOn.GI_IntroSpeedIcon.GI_TargetImage = Make("GI_TargetImage", lockOn.GI_IntroSpeedIcon.transform, typeof(Image), typeof(UIBlinker)).GetComponent<RectTransform>();
        lockOn.GI_IntroBitPanel = IntroPanel("GI_IntroBitPanel", lockOn.transform);
        // Three balls under the lock-on figure, each with its own star template.
        lockOn.UIBitBall_1 = IntroBall("UIBitBall_1", lockOn.transform).gameObject;
        lockOn.UIBitBall_2 = IntroBall("UIBitBall_2", lockOn.transform).gameObject;
        lockOn.UIBitBall_3 = IntroBall("UIBitBall_3", lockOn.transform).gameObject;
        MacroBinaryController binary = Figure<MacroBinaryController>("GI_MacroBinary", block).GetComponent<MacroBinaryController>();
        block.GI_MacroBinary = binary.gameObject;
        binary.GI_IntroBitPanel = IntroPanel("GI_IntroBitPanel", binary.transform);
        MacroHexaController hexa = Figure<MacroHexaController>("GI_MacroHexa", block).GetComponent<MacroHexaController>();
        block.GI_MacroHexa = hexa.gameObject;
        // The hexa figure's GI_BitBall is an empty child of an intro ball named GI_HexaBall, held
        // as a RectTransform.
        hexa.GI_BitBall = Make("GI_BitBall", IntroBall("GI_HexaBall", hexa.transform).transform).GetComponent<RectTransform>();
    }

    private static TextFx.TextFxUGUI FigureName(GameObject figure, string name)
    {
        TextFx.TextFxUGUI text = Add<TextFx.TextFxUGUI>("GI_NameText", figure.transform);
        text.SetText(name);
        return text;
    }

    /// <summary>
    /// Creates the figure with component T, deactivates it and returns the object rather than T.
    /// </summary>
    private static GameObject Figure<T>(string name, IntroBlockController block) where T : Component
    {
        GameObject figure = Make(name, block.transform, typeof(T));
        figure.SetActive(false);
        return figure;
    }

    //------------------------------------------------
    // Title menu (ads panel) with its link images
    //------------------------------------------------
    private static void BuildAds(GameManager gm)
    {
        // The title menu goes under Screen, so it lies behind the overlay's chapter panel.
        AdsPanelManager ads = Add<AdsPanelManager>("GI_AdsPanel", PV_Screen);
        gm.GI_AdsPanel = ads.GetComponent<RectTransform>();
        // The menu images that InitAppAds leaves in place sit in the control panel that StopAdsLoop shrinks
        ads.GI_ControlPanel = Make("GI_ControlPanel", ads.transform).GetComponent<RectTransform>();
        ads.GI_StageSelect = Add<Image>("GI_StageSelect", ads.GI_ControlPanel);
        ads.GI_Ranking = Add<Image>("GI_Ranking", ads.GI_ControlPanel);
        string[] links = { "GI_LinkTryPointer", "GI_LinkTryRun", "GI_LinkTryLogic", "GI_LinkExClimbing", "GI_LinkSlimio" };
        foreach (string link in links)
        {
            LinkButtonController con = Add<LinkButtonController>(link, ads.transform, typeof(Image));
            // Substring(7) drops the seven-character GI_Link prefix, so GI_LinkTryRun gives a link
            // ending in tryrun.
            con.GI_LinkURL = "https://apps.example.com/" + link.Substring(7).ToLower();
            // Each link image is stored in the AdsPanelManager field of the same name.
            typeof(AdsPanelManager).GetField(link).SetValue(ads, con.GetComponent<Image>());
        }
    }

    //------------------------------------------------
    // Info canvas (legal texts)
    //------------------------------------------------
    private static void BuildInfo(GameManager gm)
    {
        InfoManager info = Add<InfoManager>("GI_InfoCanvas", null, typeof(Canvas), typeof(CanvasGroup));
        gm.GI_InfoCanvas = info.GetComponent<Canvas>();
        // The info canvas shares sorting order 3 with the power-up canvas.
        gm.GI_InfoCanvas.sortingOrder = 3;
        info.GI_TapBackDisabler = Blocker("GI_TapBackDisabler", info.transform, true);
        info.GI_InfoPanel = Panel<PopupInfoController>("GI_InfoPanel", info.transform);
        info.GI_TapForeDisabler = Blocker("GI_TapForeDisabler", info.transform, false);
        PopupInfoController panel = info.GI_InfoPanel.GetComponent<PopupInfoController>();
        panel.GI_LegalText = Add<Text>("GI_LegalText", panel.transform, typeof(TextLocalizer));
        TextLocalizer legal = panel.GI_LegalText.GetComponent<TextLocalizer>();
        legal.GI_Category = "LEGAL";
        legal.GI_Item = "LICENSE";
        // The legal text is localised from the LEGAL category's LICENSE item and loaded from a
        // file.
        legal.GI_LoadFromFile = true;
    }

    //------------------------------------------------
    // Power-up canvas
    //------------------------------------------------
    private static void BuildPowerUp(GameManager gm)
    {
        PowerUpManager pu = Add<PowerUpManager>("GI_PowerUpCanvas", null, typeof(Canvas), typeof(CanvasGroup));
        gm.GI_PowerUpCanvas = pu.GetComponent<Canvas>();
        gm.GI_PowerUpCanvas.sortingOrder = 3;
        pu.GI_TapBackDisabler = Blocker("GI_TapBackDisabler", pu.transform, true);
        pu.GI_PowerUpPanel = Panel<PopupPowController>("GI_PowerUpPanel", pu.transform);
        pu.GI_TapForeDisabler = Blocker("GI_TapForeDisabler", pu.transform, false);
        PopupPowController pow = pu.GI_PowerUpPanel.GetComponent<PopupPowController>();
        pow.GI_SpeedIconNow = SpeedIcon("GI_SpeedIconNow", pow.transform);
        pow.GI_SpeedIconUp = SpeedIcon("GI_SpeedIconUp", pow.transform);
        pow.GI_LockOnIconNow = LockOnIcon("GI_LockOnIconNow", pow.transform);
        pow.GI_LockOnIconUp = LockOnIcon("GI_LockOnIconUp", pow.transform);
        pow.GI_SpeedUpButton = Add<Button>("GI_SpeedUpButton", pow.transform, typeof(Image));
        pow.GI_LockonUpButton = Add<Button>("GI_LockonUpButton", pow.transform, typeof(Image));
        foreach (Button b in new Button[] { pow.GI_SpeedUpButton, pow.GI_LockonUpButton })
        {
            // Both upgrade buttons get two child images, Effect and Effect2.
            Add<Image>("Effect", b.transform);
            Add<Image>("Effect2", b.transform);
        }
    }

    /// <summary>
    /// Builds a speed icon with a target image child and returns the icon's object.
    /// </summary>
    private static GameObject SpeedIcon(string name, Transform parent)
    {
        SpeedIconController icon = Add<SpeedIconController>(name, parent);
        icon.GI_TargetImage = Make("GI_TargetImage", icon.transform, typeof(Image), typeof(UIBlinker)).GetComponent<RectTransform>();
        return icon.gameObject;
    }

    private static GameObject LockOnIcon(string name, Transform parent)
    {
        LockOnIconController icon = Add<LockOnIconController>(name, parent);
        // Each lock-on icon gets its own lerp-axis template under the prefab root.
        icon.GI_LerpAxisPrefab = Make("GI_LerpAxisPrefab", PV_Prefabs, typeof(LerpAxisController));
        return icon.gameObject;
    }

    //------------------------------------------------
    // The fill rule
    //------------------------------------------------
    private static void Fill(Component c, int depth, Transform parent = null)
    {
        // Depth counts nested blanks: the fields of each new blank are filled one level deeper,
        // and past depth 6 nothing more is made, which bounds chains of components whose fields
        // call for further components.
        if (depth > 6)
        {
            return;
        }
        // Walks the type and its bases and stops at the first type from the engine's own assembly,
        // so only fields declared in game and library classes are filled. DeclaredOnly gives each
        // level just its own fields.
        for (Type t = c.GetType(); t != null && t.Assembly != typeof(GameObject).Assembly; t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                // Hidden fields and fields that already hold an object stay as they are. Numbers,
                // strings and other non-object fields pass this test but match no branch below, so
                // they are not changed.
                if (f.IsDefined(typeof(HideInInspector), true) || f.GetValue(c) as UnityEngine.Object != null)
                {
                    continue;
                }
                Type ft = f.FieldType;
                Component shared;
                // A field whose declared type is a registered manager type gets that one instance.
                if (PV_Shared.TryGetValue(ft, out shared))
                {
                    f.SetValue(c, shared);
                }
                else if (ft == typeof(GameObject))
                {
                    // Blanks go under the given parent if there is one, else under the component's
                    // own object.
                    f.SetValue(c, Make(f.Name, parent ?? c.transform));
                }
                else if (ft == typeof(Sprite) || ft == typeof(Font) || ft == typeof(AudioClip))
                {
                    // Asset types get a new instance named after the field; it is not placed in
                    // the hierarchy.
                    UnityEngine.Object asset = (UnityEngine.Object)Activator.CreateInstance(ft);
                    asset.name = f.Name;
                    f.SetValue(c, asset);
                }
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
                {
                    // A button is made as the engine's UI menu makes it: with its Image
                    GameObject child = ft == typeof(Button) ? Make(f.Name, parent ?? c.transform, typeof(Image)) : Make(f.Name, parent ?? c.transform);
                    // Transform-derived fields take the child's own transform. For other types, a
                    // component already on the child, such as the Image just added for a button,
                    // is reused before a new one is added.
                    Component added = typeof(Transform).IsAssignableFrom(ft) ? child.transform : child.GetComponent(ft) ?? child.AddComponent(ft);
                    f.SetValue(c, added);
                    // The child's components are filled without a parent, so their own blanks nest
                    // under the child.
                    foreach (Component cc in child.GetComponents<Component>())
                    {
                        Fill(cc, depth + 1);
                    }
                }
            }
        }
    }

    //------------------------------------------------
    // Helpers
    //------------------------------------------------
    private static GameObject Make(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            // SetParent with false keeps the new object's local position, rotation and scale
            // rather than preserving a world placement.
            go.transform.SetParent(parent, false);
        }
        foreach (Type t in types)
        {
            // A type already on the object is not added a second time.
            if (go.GetComponent(t) == null)
            {
                go.AddComponent(t);
            }
        }
        return go;
    }

    private static T Add<T>(string name, Transform parent, params Type[] extra) where T : Component
    {
        GameObject go = Make(name, parent, extra);
        // The extra types are added first. T is then returned from among them if present, else
        // added last: Add<Image>(name, p, typeof(BitButtonController)) gives BitButtonController
        // and then Image.
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
