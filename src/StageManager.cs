/*
 * Holds chapter and stage parameters set in the Inspector, merges them into one shared
 * current-parameter object, and drives the stage's scale, path layout and background color.
 * InitStageParameter must run first: it builds the chapter and stage lists, then initializes and
 * registers each StagePathController child of GI_StageTop at the title pose. GetChapterParameter
 * copies a chapter's values into the current object and returns it, and UpdateStageParameter then
 * overwrites its stage-level fields. Because the same instance is returned every time, callers
 * that keep it see later updates.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Full settings for one chapter; an instance of this class also serves as the merged current
/// parameter.
/// </summary>
[System.Serializable]
public class ChapterParameter
{
    /// <summary>
    /// GetChapterParameter matches on this field to pick an entry.
    /// </summary>
    public CHAPTER_ID ChapterID;
    public CHAPTER_TYPE Type;

    // ビットタイプ
    public BIT_TYPE BitType;
    //ヘキサモード
    public bool HexaMode;
    // ビット可視
    public bool BitVisible;

    // ステージパス
    public PATH_INDEX PathIndex;
    // ステージ比率
    public float StageScale;
    // ボールスケール
    public float BallScale;
    // クリア判定数
    public int ClearCount;

    // ボスバトル
    public bool BossBattle;

    // ボール重力
    public BALL_GRAVITY BallGravity;

    // ボールバウンド
    public BALL_BOUNCE BallBounce;

    // 生成間隔
    public float CreateInterval;
    // 生成上限
    public int CreateLimit;
    // 生成方法
    public BALL_CREATE CreateCount;

    // ボーストフラグ
    public bool BoostFlag;
    // ブースト間隔
    public int BoostInterval;
    // ブースト間隔上限
    public float BoostIntervalLimit;
    // ブーストレート
    public BOOST_RATE BoostRate;
    // ブーストカウント
    public BOOST_CREATE BoostCount;
};

/// <summary>
/// A stage-level subset of ChapterParameter without ChapterID, Type, StageScale, BallScale or
/// ClearCount, so those keep their chapter values when a stage is applied.
/// </summary>
[System.Serializable]
public class StageParameter
{
    // ビットタイプ
    public BIT_TYPE BitType;
    // ステージパス
    public PATH_INDEX PathIndex;
    //ヘキサモード
    public bool HexaMode;
    // ビット可視
    public bool BitVisible;

    // ボスバトル
    public bool BossBattle;
    // ボール重力
    public BALL_GRAVITY BallGravity;
    // ボールバウンド
    public BALL_BOUNCE BallBounce;

    // 生成間隔
    public float CreateInterval;
    // 生成上限
    public int CreateLimit;
    // 生成方法
    public BALL_CREATE CreateCount;

    // ボーストフラグ
    public bool BoostFlag;
    // ブースト間隔
    public int BoostInterval;
    // ブースト間隔上限
    public float BoostIntervalLimit;
    // ブーストレート
    public BOOST_RATE BoostRate;
    // ブーストカウント
    public BOOST_CREATE BoostCount;
};

/// <summary>
/// Inspector fields supply all chapter and stage values; the objects it scales and colors are its
/// own transform and GI_Background.
/// </summary>
public class StageManager : MonoBehaviour
{
    // const
    private const float DEF_STAGE_MOVE_DURATION = 1.0f;

    // Prefab
    //グループ
    public GameObject GI_StageTop;
    //背景
    public SpriteRenderer GI_Background;

    // ゲーム全体設定
    // 初期重力
    public float GL_DefaultGravity;
    // 重力増分
    public float GL_GravityPlus;
    // 重力上限
    public float GL_GravityMax;

    // ヘキサ初出ウェーブ
    public int GL_HexaStage;
    // ヘキサ経由ステージ情報
    public PATH_INDEX GL_HexaPath;

    // ステルス始動ウェーブ
    public int GL_StealthStage;
    // ステルス経由ステージ情報
    public PATH_INDEX GL_StealthPath;

    // ボス初出ウェーブ
    public int GL_BossStage;
    // ボス経由ステージ情報
    public PATH_INDEX GL_BossPath;

    // 各タイトル設定
    public ChapterParameter Title;
    /// <summary>
    /// InitStageParameter lists Title and these in this order, so Title lands at index 0, the
    /// fallback for an unknown chapter id.
    /// </summary>
    public ChapterParameter Tutorial_01;
    public ChapterParameter Tutorial_02;
    public ChapterParameter Tutorial_03;
    public ChapterParameter Tutorial_04;
    public ChapterParameter Tutorial_05;
    public ChapterParameter GameStage;

    // 各ステージの設定
    public StageParameter Stage01;
    /// <summary>
    /// Stage01 through Stage09 become list indices 0 to 8, the index UpdateStageParameter takes.
    /// </summary>
    public StageParameter Stage02;
    public StageParameter Stage03;
    public StageParameter Stage04;
    public StageParameter Stage05;
    public StageParameter Stage06;
    public StageParameter Stage07;
    public StageParameter Stage08;
    public StageParameter Stage09;

    // Member：ステージパス
    [HideInInspector]
    public List<StagePathController> GL_StagePath;

    // Private
    private List<ChapterParameter> PV_ChapterParam;
    private List<StageParameter> PV_StageParam;
    /// <summary>
    /// A single instance created in InitStageParameter and reused; values are copied into it, so
    /// the Inspector entries are never changed by updates.
    /// </summary>
    private ChapterParameter PV_CurrentParam;

    ///////////////////////////////
    //初期化
    ///////////////////////////////
    //
    void Start()
    {
    }

    ///////////////////////////////
    //ステージ：初期設定
    ///////////////////////////////
    //
    public void InitStageParameter()
    {
        // Repeat calls return here, so the lists and path setup are built only once.
        if (PV_ChapterParam != null)
            return;

        // リストの登録
        PV_ChapterParam = new List<ChapterParameter>();
        PV_ChapterParam.Add(Title);
        PV_ChapterParam.Add(Tutorial_01);
        PV_ChapterParam.Add(Tutorial_02);
        PV_ChapterParam.Add(Tutorial_03);
        PV_ChapterParam.Add(Tutorial_04);
        PV_ChapterParam.Add(Tutorial_05);
        PV_ChapterParam.Add(GameStage);

        // リストの登録
        PV_StageParam = new List<StageParameter>();
        PV_StageParam.Add(Stage01);
        PV_StageParam.Add(Stage02);
        PV_StageParam.Add(Stage03);
        PV_StageParam.Add(Stage04);
        PV_StageParam.Add(Stage05);
        PV_StageParam.Add(Stage06);
        PV_StageParam.Add(Stage07);
        PV_StageParam.Add(Stage08);
        PV_StageParam.Add(Stage09);

        // スクリプトの取得
        GL_StagePath = new List<StagePathController>();
        // Only direct children are scanned; children without a StagePathController are skipped.
        for(int ii = 0; ii < GI_StageTop.transform.childCount; ii++)
        {
            StagePathController path = GI_StageTop.transform.GetChild(ii).GetComponent<StagePathController>();
            if (path != null)
            {
                // Each path records its anchors first and is then set to the title pose with no
                // animation.
                path.InitStagePath();
                path.MoveStageTransform(PATH_INDEX.TITLE, false, 0.0f);
                GL_StagePath.Add(path);
        }
        }

        // Holds default field values until a chapter is selected.
        PV_CurrentParam = new ChapterParameter();
    }

    ///////////////////////////////
    //ステージ：ステージパラメータ取得
    ///////////////////////////////
    //
    public ChapterParameter GetChapterParameter(CHAPTER_ID chapter)
    {
        // Linear search; if ids repeat, the first matching entry wins.
        for (int ii = 0; ii < PV_ChapterParam.Count; ii++)
        {
            if (PV_ChapterParam[ii].ChapterID == chapter)
            {
                SetCurrentParam(ii);
                return PV_CurrentParam;
            }
        }

        // ここに来たらおかしいので、タイトルを返す
        Debug.LogError("★★★チャプターIDが不正[" + chapter +"]★★★");

        // An unknown id falls back to index 0, the Title chapter, after an error is logged.
        SetCurrentParam(0);
        return PV_CurrentParam;
    }

    ///////////////////////////////
    //ステージ：ステージパラメータ取得
    ///////////////////////////////
    //
    public void UpdateStageParameter(int stage)
    {
        // stage is a zero-based list index: 0 applies Stage01 and 8 applies Stage09, and an index
        // outside 0 to GetStageCount()-1 makes the List indexer throw. Fields not copied here keep
        // the values from the last SetCurrentParam.
        PV_CurrentParam.BitType = PV_StageParam[stage].BitType;
        PV_CurrentParam.PathIndex = PV_StageParam[stage].PathIndex;

        PV_CurrentParam.BossBattle = PV_StageParam[stage].BossBattle;

        PV_CurrentParam.BallGravity = PV_StageParam[stage].BallGravity;

        // オブジェクト生成個体のみ。基本的な操作関係
        PV_CurrentParam.HexaMode = PV_StageParam[stage].HexaMode;
        PV_CurrentParam.BitVisible = PV_StageParam[stage].BitVisible;
        PV_CurrentParam.BallBounce = PV_StageParam[stage].BallBounce;

        PV_CurrentParam.CreateInterval = PV_StageParam[stage].CreateInterval;
        PV_CurrentParam.CreateLimit = PV_StageParam[stage].CreateLimit;
        PV_CurrentParam.CreateCount = PV_StageParam[stage].CreateCount;

        PV_CurrentParam.BoostFlag = PV_StageParam[stage].BoostFlag;
        PV_CurrentParam.BoostInterval = PV_StageParam[stage].BoostInterval;
        PV_CurrentParam.BoostIntervalLimit = PV_StageParam[stage].BoostIntervalLimit;
        PV_CurrentParam.BoostRate = PV_StageParam[stage].BoostRate;
        PV_CurrentParam.BoostCount = PV_StageParam[stage].BoostCount;
    }

    ///////////////////////////////
    //ヘルパー：チャプター指定
    ///////////////////////////////
    //
    private void SetCurrentParam(int idx)
    {
        // Copies field by field so PV_CurrentParam remains a separate object from the Inspector
        // entry.
        PV_CurrentParam.ChapterID = PV_ChapterParam[idx].ChapterID;
        PV_CurrentParam.Type = PV_ChapterParam[idx].Type;

        PV_CurrentParam.BitType = PV_ChapterParam[idx].BitType;
        PV_CurrentParam.HexaMode = PV_ChapterParam[idx].HexaMode;
        PV_CurrentParam.BitVisible = PV_ChapterParam[idx].BitVisible;

        PV_CurrentParam.PathIndex = PV_ChapterParam[idx].PathIndex;
        PV_CurrentParam.StageScale = PV_ChapterParam[idx].StageScale;
        PV_CurrentParam.BallScale = PV_ChapterParam[idx].BallScale;
        PV_CurrentParam.ClearCount = PV_ChapterParam[idx].ClearCount;

        PV_CurrentParam.BossBattle = PV_ChapterParam[idx].BossBattle;

        PV_CurrentParam.BallGravity = PV_ChapterParam[idx].BallGravity;
        PV_CurrentParam.BallBounce = PV_ChapterParam[idx].BallBounce;

        PV_CurrentParam.CreateInterval = PV_ChapterParam[idx].CreateInterval;
        PV_CurrentParam.CreateLimit = PV_ChapterParam[idx].CreateLimit;
        PV_CurrentParam.CreateCount = PV_ChapterParam[idx].CreateCount;

        PV_CurrentParam.BoostFlag = PV_ChapterParam[idx].BoostFlag;
        PV_CurrentParam.BoostInterval = PV_ChapterParam[idx].BoostInterval;
        PV_CurrentParam.BoostIntervalLimit = PV_ChapterParam[idx].BoostIntervalLimit;
        PV_CurrentParam.BoostRate = PV_ChapterParam[idx].BoostRate;
        PV_CurrentParam.BoostCount = PV_ChapterParam[idx].BoostCount;
    }

    ///////////////////////////////
    //ステージ：総数取得
    ///////////////////////////////
    //
    public int GetStageCount()
    {
        // 9 once InitStageParameter has run; before that the list is null.
        return PV_StageParam.Count;
    }

    ///////////////////////////////
    //ステージ：ステージ比率
    ///////////////////////////////
    //
    public void SetStageScale(float scale, bool anime)
    {
        // 挙動変更がない場合はスルーしておく
        if (scale == gameObject.transform.localScale.x)
            return;

        // The check above compares only x, which is enough because this method always sets all
        // three axes to the same value; an exact match skips both the jump and the tween.
        if (anime == false)
        {
            gameObject.transform.localScale = new Vector3(scale, scale, scale);
        }
        else
        {
            // Tweens all three axes to scale over DEF_STAGE_MOVE_DURATION with an ease-out.
            gameObject.transform.DOScale(scale, DEF_STAGE_MOVE_DURATION).SetEase(Ease.OutSine);
        }
    }

    ///////////////////////////////
    //パス：変更する
    ///////////////////////////////
    //
    public void SetLayoutPath(PATH_INDEX index, bool anime)
    {
        // Every registered path gets the same index, and each falls back on its own to its nearest
        // lower enabled anchor.
        for(int ii = 0; ii < GL_StagePath.Count; ii++)
        {
            GL_StagePath[ii].MoveStageTransform(index, anime, DEF_STAGE_MOVE_DURATION);
        }
    }

    ///////////////////////////////
    //カラー：背景カラー変更
    ///////////////////////////////
    // DOKillしていることに注意が必要。
    public void SetBackColor(int mainstage, bool anime)
    {
        Color orange = new Color((float)0xE9 / 0xFF, (float)0xC7 / 0xFF, (float)0x0A / 0xFF, 1.0f);       // Orange Yellow
        Color blue = new Color((float)0x26 / 0xFF, (float)0xE4 / 0xFF, (float)0xFF / 0xFF, 1.0f);         // Blue
        Color green = new Color((float)0x00 / 0xFF, (float)0xCC / 0xFF, (float)0x78 / 0xFF, 1.0f);        // Green Yellow
        Color red = new Color((float)0xFF / 0xFF, (float)0x79 / 0xFF, (float)0x30 / 0xFF, 1.0f);          // Red Orange
        Color pink = new Color((float)0xFF / 0xFF, (float)0x58 / 0xFF, (float)0x85 / 0xFF, 1.0f);          // Pink
        Color light_blue = new Color((float)0x4F / 0xFF, (float)0xE9 / 0xFF, (float)0xFF / 0xFF, 1.0f);    // Light Blue

        // 反映体色
        Color col_back = Color.white;

        int main_stage = mainstage;
        // Stages 12 and up wrap by twelve, so 12 shows blue again. A negative stage falls to light
        // blue.
        if (main_stage >= 12)
            main_stage = main_stage % 12;

        // Bands of stage numbers: 0–3 blue, 4–5 green, 6–7 orange, 8–9 red, 10–11 pink; for
        // example 14 becomes 2 and gives blue.
        switch (main_stage)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                col_back = blue;
                break;

            case 4:
            case 5:
                col_back = green;
                break;

            case 6:
            case 7:
                col_back = orange;
                break;

            case 8:
            case 9:
                col_back = red;
                break;

            case 10:
            case 11:
                col_back = pink;
                break;

            default:
                col_back = light_blue;
                break;
        }

        // Stops tweens already running on the background, including the endless fade from an
        // earlier call, without jumping them to their end values; otherwise the old loop would
        // keep running beside the new one.
        GI_Background.DOKill(false);

        if (anime)
        {
            // The fade starts only after the color tween completes and then moves alpha toward
            // 0.87 and back forever (loops -1, Yoyo).
            GI_Background.DOColor(col_back, 1.0f).SetEase(Ease.Linear).OnComplete(() =>
            {
                GI_Background.DOFade(0.87f, 1.0f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
            });
        }
        else
        {
            // Without animation the color is set at once and the same endless fade starts right
            // away.
            GI_Background.color = col_back;
            GI_Background.DOFade(0.87f, 1.0f).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
        }
    }

}
