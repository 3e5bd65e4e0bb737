using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Callback with no arguments: popups, ad buttons, alerts, intro pages and localizer refreshes.
/// </summary>
public delegate void Delegater();


//=================================================
// チャプター情報
//=================================================
public class stChapter
{
    public CHAPTER_ID   ChapterID;          // チャプターID
    public string       ChapterStr;         // プレファレンス用文字列 (CHAPTER_ + ChapterStr)

    public stChapter(CHAPTER_ID id, string str)
    {
        ChapterID  = id;
        ChapterStr = str;
    }
}


//=================================================
// 列挙型
//=================================================

// Values are counted on: ClearTutorial steps the saved chapter up by one through the tutorials.
public enum CHAPTER_ID
{
    TITLE       = 0,
    TUTOR_BIT_1 = 1,
    TUTOR_BIT_2 = 2,
    TUTOR_BIT_3 = 3,
    TUTOR_BIT_4 = 4,
    TUTOR_HEXA  = 5,
    GAME        = 6,
}

// Saved per chapter as an int; a chapter never saved reads as 0.
public enum CHAPTER_STATUS
{
    NONE = 0,
}

public enum CHAPTER_TYPE
{
    TITLE,
    TUTORIAL,
    GAME,
}

// Slot in StagePathController's 11 anchors; STAGE_nn - 2 is the stage index (TestParameter).
public enum PATH_INDEX
{
    TITLE    = 0,
    TUTORIAL = 1,
    STAGE_01 = 2,
    STAGE_02 = 3,
    STAGE_03 = 4,
    STAGE_04 = 5,
    STAGE_05 = 6,
    STAGE_06 = 7,
    STAGE_07 = 8,
    STAGE_08 = 9,
    STAGE_09 = 10,
}

// The value is the bit count: the bit panel and the boss code cast it.
public enum BIT_TYPE
{
    BIT_1 = 1,
    BIT_2 = 2,
    BIT_3 = 3,
    BIT_4 = 4,
    BIT_5 = 5,
    BIT_6 = 6,
    BIT_8 = 8,
}

// Steps of one: CreateBitBall adds 1 to 3 steps and caps at ULTRA_FAST (6).
public enum BALL_GRAVITY
{
    ULTRA_SLOW = 0,
    VERY_SLOW  = 1,
    SLOW       = 2,
    NORMAL     = 3,
    FAST       = 4,
    VERY_FAST  = 5,
    ULTRA_FAST = 6,
}

public enum BALL_BOUNCE
{
    LOW = 1,
}

// Balls made at each create interval.
public enum BALL_CREATE
{
    ONE,
    ONE_OR_TWO,
}

// Chance that a boost fires when its interval comes.
public enum BOOST_RATE
{
    LOW,
    MIDDLE,
}

// Balls made by one boost.
public enum BOOST_CREATE
{
    SMALL,
}

public enum POPUP_TYPE
{
    NONE = 0,
    CONFIG,
    REMOVE_ADS,
    EXIT,
    GAME_OVER,
    HOW_TO,
    TUTOR_END,
    REVIEW,
    DOUBLE_POINT,
    PAUSE,
    BONUS,
    WARN_STEALTH,
    WARN_HEXA,
    INFO,
    POWER_UP,
}

// OK is 0, so a new player (no key saved) gets the warning popup.
public enum POPUP_DISP
{
    OK       = 0,
    DONT_SEE = 1,
}

public enum TRACK_TYPE
{
    SESSION_START,
    TUTOR_PLAY_COUNT,
    GAME_PLAY_COUNT,
    CONTINUE_COUNT,
    OPEN_PURCHASE,
    PURCHASE_REMOVEADS,
    VIEW_ADS_CONTINUE,
    VIEW_ADS_GAMEOVER,
    VIEW_ADS_POINT,
}

public enum TUTOR_TYPE
{
    NONE,
    INTRODUCTION,
    TUTOR_FINISH,
}

public enum HOWTO_TYPE
{
    BIT_2,
    BIT_3,
    BIT_4,
    POWER_UP,
}

public enum LEGAL_TYPE
{
    LICENSE,
    PRIVACY,
    COPYRIGHT,
    TRANSACT,
}

public enum MUSIC_TYPE
{
    INTRO,
    GAME_NORMAL,
}

// SoundPlayer.Init loads 0..14 in this order, one case per value.
public enum SOUND_TYPE
{
    SystemClick     = 0,
    TapBitButton    = 1,
    LockOn          = 2,
    GetStar         = 3,
    DestroyBall1    = 4,
    DestroyBall2    = 5,
    DestroyBall3    = 6,
    DestroyBossBall = 7,
    DestroyBitRobo  = 8,
    PopupOpen       = 9,
    ScrollChapter   = 10,
    SelectChapter   = 11,
    PowerUp         = 12,
    BonusPoint      = 13,
    Alert           = 14,
}

public enum RareSoundType
{
    GameClear,
    TutorialClear,
}

// The ints GameManager's debug buttons 1 to 3 pass to PlayerPrefsManager.DebugPrefsDelete.
public enum DEF_DEBUG_MODE
{
    ALLDELETE      = 0,
    BONUS_CHECK    = 1,
    TUTORIAL_RESET = 2,
}

// Page of the legal texts; page 0 is the default text.
public enum DEF_PLATFORM
{
    IOS = 1,
}

public enum BitRoboAnimTrigger
{
    Blink,
    RightArmUp,
    RightArmShake,
    ArmShakeLow,
    ArmShakeHigh,
}


//=================================================
// マルチプラットフォーム共通の定数
//=================================================
public static class CommonConsts
{
    // 広告・レビュー (RemoteSettingsの既定値)
    public const int    DEF_ADS_SCORE       = 30;       // ゲーム後広告の最低スコア
    public const int    DEF_ADS_TIME        = 60;       // ゲーム後広告までの累計プレイ秒数
    public const int    DEF_REVIEW_COUNT    = 3;        // レビュー判定までのゲーム回数
    public const int    DEF_REVIEW_SCORE    = 100;      // レビュー表示の最低スコア
    public const float  DEF_REVIEW_VERSION  = 1.0f;     // レビュー対象バージョン

    // ゲーム進行
    public const float  DEF_BONUS_TIME      = 10.0f;    // ボーナスステージの秒数 (continue resumes 2 s before the end)
    public const float  DEF_BOSS_DISTANCE   = 1.5f;     // ボス撃破で巻き込む距離

    // パワーアップ：レベル範囲
    // Lock-on starts at level 1 and tops at 8, within the power-up icon's 10 markers.
    private const int   DEF_LOCKON_LEVEL_MIN    = 1;
    private const int   DEF_LOCKON_LEVEL_MAX    = 8;
    // Missile speed starts at level 0 and tops at 14.
    private const int   DEF_MISSILE_LEVEL_MAX   = 14;

    // パワーアップ：次のレベルの価格 (index = 現在のレベル - 最低レベル)
    private static readonly int[] PV_LockonPrice  = { 300, 600, 1000, 1500, 2100, 2800, 3600 };
    private static readonly int[] PV_MissilePrice = { 100, 150, 200, 300, 400, 500, 650, 800, 1000, 1200, 1400, 1700, 2000, 2400 };

    private const float DEF_MISSILE_SPEED_BASE  = 6.0f;     // レベル0のミサイル速度
    private const float DEF_MISSILE_SPEED_STEP  = 1.0f;     // レベル毎の加速

    // ボールが見える高さ (ボール親のローカルY)
    public static float GL_VisiblePosY = 0.0f;

    private static BIT_TYPE[][] PV_BossTypes = null;
    private static BIT_TYPE[]   PV_MinibossTypes = null;
    private static List<stChapter> PV_ChapterList = null;
    private static Dictionary<CHAPTER_ID, CHAPTER_STATUS> PV_ChapterStatus = new Dictionary<CHAPTER_ID, CHAPTER_STATUS>();


    //---------------------------------------------
    // ボール：表示位置
    //---------------------------------------------
    public static void SetBallVisiblePosY(float y)
    {
        GL_VisiblePosY = y;
    }

    //---------------------------------------------
    // ボール：ナンバー決定
    //---------------------------------------------
    public static int GetBallNumber(ChapterParameter param, int mainStage, bool isBonus)
    {
        // Bits drawn: the stage's bit type, at least the main stage number from main stage 2 on,
        // never more than 4 (15 is the largest ball the prefabs hold).
        int bits = Mathf.Min((int)param.BitType, 4);
        bits = Mathf.Clamp(Mathf.Max(bits, mainStage), 1, 4);

        // Bonus stage: one bit per ball, so every ball takes a single button.
        if (isBonus)
        {
            return 1 << Random.Range(0, bits);
        }

        // HEXA: four bits, and half the balls are 10..15 (A..F).
        if (param.HexaMode)
        {
            bits = 4;
            if (Random.Range(0, 100) < 50)
            {
                return Random.Range(10, 16);
            }
        }

        return Random.Range(0, 1 << bits);
    }

    //---------------------------------------------
    // ボール：重力スケール
    //---------------------------------------------
    public static float GetBallGravity(BALL_GRAVITY gravity)
    {
        switch (gravity)
        {
            case BALL_GRAVITY.ULTRA_SLOW: return 0.05f;
            case BALL_GRAVITY.VERY_SLOW:  return 0.07f;
            case BALL_GRAVITY.SLOW:       return 0.10f;
            case BALL_GRAVITY.NORMAL:     return 0.13f;
            case BALL_GRAVITY.FAST:       return 0.17f;
            case BALL_GRAVITY.VERY_FAST:  return 0.22f;
            default:                      return 0.30f;
        }
    }

    //---------------------------------------------
    // ボール：跳ね返り
    //---------------------------------------------
    public static float GetBallBounce(BALL_BOUNCE bounce)
    {
        return 0.3f;
    }

    //---------------------------------------------
    // ボール：生成数
    //---------------------------------------------
    public static int GetBallCreateCount(BALL_CREATE create)
    {
        switch (create)
        {
            case BALL_CREATE.ONE: return 1;
            default:              return Random.Range(1, 3);
        }
    }

    //---------------------------------------------
    // ブースト：発生判定 (0 = 発生せず)
    //---------------------------------------------
    public static int GetBoostIsFire(BOOST_RATE rate, BOOST_CREATE count, bool force)
    {
        int chance;
        switch (rate)
        {
            case BOOST_RATE.LOW: chance = 25; break;
            default:             chance = 50; break;
        }

        if (!force && Random.Range(0, 100) >= chance)
        {
            return 0;
        }

        return Random.Range(2, 4);
    }

    //---------------------------------------------
    // ボス：属性初期化
    //---------------------------------------------
    public static void InitBossParam()
    {
        if (PV_BossTypes != null)
        {
            return;
        }

        // Only BIT_5, BIT_6 and BIT_8 have boss prefabs. Waves stay small: CreateBossBitBall
        // redraws until every boss in a wave has its own number, and a BIT_5 has only 4 to 6.
        // Index = main stage - 1; GameManager passes 10 for main stage 10 and up.
        PV_BossTypes = new BIT_TYPE[][]
        {
            new BIT_TYPE[] { BIT_TYPE.BIT_5 },
            new BIT_TYPE[] { BIT_TYPE.BIT_5 },
            new BIT_TYPE[] { BIT_TYPE.BIT_6 },
            new BIT_TYPE[] { BIT_TYPE.BIT_5, BIT_TYPE.BIT_6 },
            new BIT_TYPE[] { BIT_TYPE.BIT_6, BIT_TYPE.BIT_6 },
            new BIT_TYPE[] { BIT_TYPE.BIT_8 },
            new BIT_TYPE[] { BIT_TYPE.BIT_5, BIT_TYPE.BIT_8 },
            new BIT_TYPE[] { BIT_TYPE.BIT_6, BIT_TYPE.BIT_8 },
            new BIT_TYPE[] { BIT_TYPE.BIT_8, BIT_TYPE.BIT_8 },
            new BIT_TYPE[] { BIT_TYPE.BIT_5, BIT_TYPE.BIT_6, BIT_TYPE.BIT_8 },
        };

        PV_MinibossTypes = new BIT_TYPE[]
        {
            BIT_TYPE.BIT_5, BIT_TYPE.BIT_5, BIT_TYPE.BIT_5,
            BIT_TYPE.BIT_6, BIT_TYPE.BIT_6, BIT_TYPE.BIT_6,
            BIT_TYPE.BIT_8, BIT_TYPE.BIT_8, BIT_TYPE.BIT_8, BIT_TYPE.BIT_8,
        };
    }

    //---------------------------------------------
    // ボス：ボスステージのボス
    //---------------------------------------------
    public static BIT_TYPE[] GetBossTypes(int mainStage)
    {
        InitBossParam();
        return PV_BossTypes[Mathf.Clamp(mainStage, 1, PV_BossTypes.Length) - 1];
    }

    //---------------------------------------------
    // ボス：ミニボス
    //---------------------------------------------
    public static BIT_TYPE GetMinibossType(int mainStage)
    {
        InitBossParam();
        return PV_MinibossTypes[Mathf.Clamp(mainStage, 1, PV_MinibossTypes.Length) - 1];
    }

    //---------------------------------------------
    // パワーアップ：ロックオン数 (レベル = 同時ロック数)
    //---------------------------------------------
    public static int GetLockOnCount(int level)
    {
        return Mathf.Clamp(level, DEF_LOCKON_LEVEL_MIN, GetLockOnLevelMax());
    }

    //---------------------------------------------
    // パワーアップ：ミサイル速度
    //---------------------------------------------
    public static float GetMissileSpeed(int level)
    {
        int lev = Mathf.Clamp(level, 0, GetMissileSpeedLevelMax());
        return DEF_MISSILE_SPEED_BASE + (lev * DEF_MISSILE_SPEED_STEP);
    }

    public static int GetLockOnLevelMax()
    {
        return DEF_LOCKON_LEVEL_MAX;
    }

    public static int GetMissileSpeedLevelMax()
    {
        return DEF_MISSILE_LEVEL_MAX;
    }

    //---------------------------------------------
    // パワーアップ：次のレベルの価格 (-1 = 最大レベル)
    //---------------------------------------------
    public static int GetNextLockonPrice(int level)
    {
        if (level >= GetLockOnLevelMax())
        {
            return -1;
        }
        return PV_LockonPrice[Mathf.Max(level, DEF_LOCKON_LEVEL_MIN) - DEF_LOCKON_LEVEL_MIN];
    }

    public static int GetNextMissilePrice(int level)
    {
        if (level >= GetMissileSpeedLevelMax())
        {
            return -1;
        }
        return PV_MissilePrice[Mathf.Max(level, 0)];
    }

    //---------------------------------------------
    // ログインボーナス
    //---------------------------------------------
    public static int GetLoginBonus(int lockon, int speed)
    {
        // Grows with the levels so the daily bonus keeps pace with the prices: 100 at the start.
        return 100 + (Mathf.Max(lockon - DEF_LOCKON_LEVEL_MIN, 0) * 50) + (Mathf.Max(speed, 0) * 10);
    }

    //---------------------------------------------
    // ビットボタン：ON/OFF文字色
    //---------------------------------------------
    public static Color GetBitNumberColor(bool on)
    {
        if (on)
        {
            return new Color((float)0xFF / 0xFF, (float)0xE1 / 0xFF, (float)0x32 / 0xFF, 1.0f);   // Yellow
        }
        return new Color((float)0x80 / 0xFF, (float)0x80 / 0xFF, (float)0x80 / 0xFF, 1.0f);       // Gray
    }

    //---------------------------------------------
    // チャプター：一覧
    //---------------------------------------------
    public static List<stChapter> GetChapterList()
    {
        // TITLE and TUTOR_BIT_1 come first: SwipeController builds its two panels from them and
        // later matches panels to the list by index.
        if (PV_ChapterList == null)
        {
            PV_ChapterList = new List<stChapter>();
            PV_ChapterList.Add(new stChapter(CHAPTER_ID.TITLE,       "TITLE"));
            PV_ChapterList.Add(new stChapter(CHAPTER_ID.TUTOR_BIT_1, "TUTOR_BIT_1"));
            PV_ChapterList.Add(new stChapter(CHAPTER_ID.TUTOR_BIT_2, "TUTOR_BIT_2"));
            PV_ChapterList.Add(new stChapter(CHAPTER_ID.TUTOR_BIT_3, "TUTOR_BIT_3"));
            PV_ChapterList.Add(new stChapter(CHAPTER_ID.TUTOR_BIT_4, "TUTOR_BIT_4"));
            PV_ChapterList.Add(new stChapter(CHAPTER_ID.TUTOR_HEXA,  "TUTOR_HEXA"));
            PV_ChapterList.Add(new stChapter(CHAPTER_ID.GAME,        "GAME"));
        }
        return PV_ChapterList;
    }

    //---------------------------------------------
    // チャプター：ステータス設定
    //---------------------------------------------
    public static void SetChapterStatus(CHAPTER_ID id, CHAPTER_STATUS status)
    {
        PV_ChapterStatus[id] = status;
    }
}
