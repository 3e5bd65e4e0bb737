/*
 * Lets the player page through a horizontal row of chapter panels by dragging, and handles taps on
 * the panel buttons. InitChapterSwipe must run first. On its first call it creates a panel for
 * each TITLE or TUTOR_BIT_1 entry, spaced DEF_CHAPTER_SIZE apart under GI_ScrollTop; later calls
 * only refresh the existing panels. Either way it jumps to panel 0 or 1 based on the saved current
 * chapter. Drags move the row with the finger and change page once they pass a threshold. A press
 * and release on the same tagged button runs that button's action. Nothing responds until
 * SetEnable turns GL_Enable on.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SwipeController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler,IEndDragHandler, IPointerExitHandler {
    private const float                     DEF_SWIPE_DISTANCE                  = 80;     // 10cm
    /// <summary>
    /// Panel width in local units. Panel i sits at x = i * 920, and the scroll root at x = -i * 920
    /// brings it into view.
    /// </summary>
    private const float                     DEF_CHAPTER_SIZE                    = 920f;     // チャプターサイズ
    private const float                     DEF_SCROLL_DURATION                 = 0.3f;     // 画面移動時間
    /// <summary>
    /// A drag longer than this, in local units, changes page instead of just following the finger.
    /// </summary>
    private const float                     DEF_SCROLL_THRESHOLD                = 200f;     // 画面移動の最低スワイプ距離
    private const float                     DEF_CLOSE_DURATION                  = 0.2f;     // ボタン演出開く時間

    /// <summary>
    /// Only drags that start on this image scroll the row.
    /// </summary>
    public Image                            GI_MySelf;
    public RectTransform                    GI_ScrollTop;
    public Button                           GI_CloseButton;
    public Image                            GI_TapForeDisabler;

	// プレハブ
    public GameObject                       GI_ChapterPrefab;          // 画面プレハブ
    public GameObject                       GI_ChapterIntroPrefab;     // 画面プレハブ
    public GameObject                       GI_ChapterGamePrefab;      // 画面プレハブ
    
    [HideInInspector]
    public GameManager                      GL_GameMan;                 // Gameオブジェクトハンドル
    [HideInInspector]
    public OverRayManager                   GL_OverRayMan;              // OverRayオブジェクトハンドル
    [HideInInspector]
    public StageManager                     GL_StageMan;                // ステージ管理オブジェクトハンドル
    [HideInInspector]
    public bool                             GL_Enable;                  // 操作許可

    // private
    private bool                            PV_IsInit;                  // 初期化フラグ
    /// <summary>
    /// True while an animated page move runs; paging is refused until the tween completes.
    /// </summary>
    private bool                            PV_IsScrolling;             // スクロール中フラグ
    /// <summary>
    /// Set when a drag has paged. After the scroll tween, the stored event is replayed through
    /// OnDrag so a held drag can page again.
    /// </summary>
    private bool                            PV_IsRepeat;                // リピート有効
    private int                             PV_ChapterIdx;              // チャプターindex
    private PointerEventData                PV_EventData;               // イベントデータ
    /// <summary>
    /// Object hit on pointer down; OnDrag accepts only drags whose press hit GI_MySelf.
    /// </summary>
    private GameObject                      PV_PressObject;             // 最後にクリックしたオブジェクト
    /// <summary>
    /// Button image hit on pointer down; the action fires only if the release lands on the same
    /// image.
    /// </summary>
    private Image                           PV_ButtonHit;               // ボタンクリック
    private List<ChapterBase>               PV_ArrChapter;              // チャプター配列

    // Use this for initialization
    void Start()
    {
    }

    //============================================
    //
    // 開始処理
    //
    //============================================
    public void InitChapterSwipe(GameManager gman,OverRayManager overman,StageManager stman)
    {
        // 各オブジェクトを保存
        GL_GameMan       = gman;
        GL_OverRayMan    = overman;
        GL_StageMan      = stman;

        PV_ChapterIdx   = 0;

        // 初期化はインスタンスで行う
        List<stChapter> LS_ChapterList  = CommonConsts.GetChapterList();

        // 生成済み
        if (PV_IsInit)
        {
            // Pairs panel i with list entry i. This matches creation order only if the entries
            // that get panels come first in the list.
            for (int i = 0; i < PV_ArrChapter.Count; i++)
            {
                // フレーム初期化
                PV_ArrChapter[i].InitChapterFrame(GL_GameMan,LS_ChapterList[i], GL_StageMan.GetChapterParameter(LS_ChapterList[i].ChapterID));

                // フレーム内容設定
                PV_ArrChapter[i].SetFrameContents();
            }

            // add 2016.02.22
            switch (GL_GameMan.GL_Prefs.GL_CurrentChapter)
            {
                // Only a saved TITLE chapter opens on panel 0; any other saved chapter opens on
                // panel 1.
                case CHAPTER_ID.TITLE:
                    PV_ChapterIdx = 0;
                    break;
                default:
                    PV_ChapterIdx = 1;
                    break;
            }
            // end

            // 初期化座標
            SetChapterPosition(PV_ChapterIdx, false);
            // Returns before the creation code, so panels are built only on the first call.
            return;
        }

        // 初回チャプター作成
        PV_IsInit = true;

        // 配列作成
        PV_ArrChapter = new List<ChapterBase>();
        // Counts created panels only, so skipped list entries leave no gaps in the row.
        int index = 0;
        for (int i = 0; i < LS_ChapterList.Count; i++)
        {
            GameObject objChapter = null;

            switch (LS_ChapterList[i].ChapterID)
            {
                case CHAPTER_ID.TITLE:
                    objChapter = Instantiate(GI_ChapterIntroPrefab);
                    break;
                case CHAPTER_ID.TUTOR_BIT_1:
                    objChapter = Instantiate(GI_ChapterPrefab);
                    break;
                default:
                    break;
            }
            if(objChapter != null)
            {
                // 画面座標設定
                objChapter.transform.SetParent(GI_ScrollTop.transform, false);
                Vector3 posChapter = objChapter.transform.localPosition;
                // Example: the second created panel gets x = 1 * 920 = 920.
                posChapter.x = index * DEF_CHAPTER_SIZE;
                objChapter.transform.localPosition = posChapter;            
                index++;
             
                // フレームの初期化
                ChapterBase chapterBase = objChapter.GetComponent<ChapterBase>();
                chapterBase.InitChapterFrame(GL_GameMan,LS_ChapterList[i], GL_StageMan.GetChapterParameter(LS_ChapterList[i].ChapterID));

                // フレーム内容設定
                chapterBase.SetFrameContents();

                // 配列に登録
                PV_ArrChapter.Add(chapterBase);
            }
        }

        // add 2016.02.22
        switch (GL_GameMan.GL_Prefs.GL_CurrentChapter)
        {
            case CHAPTER_ID.TITLE:
                PV_ChapterIdx = 0;
                break;
            default:
                PV_ChapterIdx = 1;
                break;
        }
        // end

        // 初期化座標
        SetChapterPosition(PV_ChapterIdx, false);
    }

    public void SetEnable(bool stat)
    {
        GL_Enable   = stat;
    }

    private void TapCloseButton()
    {
        SoundPlayer.PlaySE(SOUND_TYPE.SystemClick);
        SetBitPanel(true);
        GL_OverRayMan.CloseChapterPanel(true);
    }

    //============================================
    //
    // マウスDown通知
    //
    //============================================
    public void OnPointerDown(PointerEventData posdata)
    {
        // Each press clears the previous button hit and any pending repeat paging.
        PV_ButtonHit = null;    // リセット
        PV_IsRepeat = false;

        // 操作不可
        if (!PV_IsInit || !GL_Enable)
        {
            PV_PressObject = null;
            return;
        }

        // ヒット判定
        PV_PressObject = posdata.pointerCurrentRaycast.gameObject;
        if(PV_PressObject == null)
        {
            return;
        }

        // Each of these button tags gets a press pulse: it scales to 1.4 in 0.05 s, then eases
        // back to 1.0 over 0.25 s.
        switch (PV_PressObject.tag)
        {
            case "PLAYBUTTON":
            case "INTROBUTTON":
            case "GAMEBUTTON":
            case "CLOSEBUTTON":
                PV_ButtonHit = PV_PressObject.GetComponent<Image>();
                Sequence sSequence  = DOTween.Sequence();
                sSequence.Append(PV_ButtonHit .rectTransform.DOScale(1.4f,0.05f));
                sSequence.Append(PV_ButtonHit.rectTransform.DOScale(1.0f,0.25f).SetEase(Ease.OutQuart));
                sSequence.Play();
                break;
        }
    }

    //============================================
    //
    // マウスUp通知
    //
    //============================================
    public void OnPointerUp(PointerEventData posdata)
    {
        PV_IsRepeat = false;

        // 操作不可
        if (!PV_IsInit || !GL_Enable)
        {
            PV_PressObject = null;
            return;
        }

        // A release acts only when the press hit a button.
        if(PV_ButtonHit == null)
        {
            PV_PressObject  = null;
            return;
        }

        // ヒット判定
        PV_PressObject = posdata.pointerCurrentRaycast.gameObject;
        if(PV_PressObject == null)
        {
            return;
        }
        
        // クリックヒットした場合は動作
        if (PV_ButtonHit == PV_PressObject.GetComponent<Image>())
        {
            // Reached only when press and release land on the same button image, so sliding off a
            // button cancels it.
            switch (PV_PressObject.tag)
            {
                case "CLOSEBUTTON":     TapCloseButton();           break;
                case "PLAYBUTTON":      TapPlayButton();            break;
                case "GAMEBUTTON":      TapTutorFinishButton();     break;
                case "INTROBUTTON":     TapIntroButton();           break;
            }
            PV_ButtonHit = null;
        }
    }

    private void TapTutorFinishButton()
    {
        SoundPlayer.PlaySE(SOUND_TYPE.SelectChapter);
        // The blocker stops further taps until EnableForeTap hides it after DEF_CLOSE_DURATION;
        // Invoke finds that method by name, so renaming it breaks the unblock.
        GI_TapForeDisabler.gameObject.SetActive(true);
        GL_GameMan.ReplayTutorFinish();
        Invoke("EnableForeTap",DEF_CLOSE_DURATION);
    }

    private void TapIntroButton()
    {
        SoundPlayer.PlaySE(SOUND_TYPE.SelectChapter);
        GI_TapForeDisabler.gameObject.SetActive(true);
        GL_GameMan.ReplayIntroduction();
        Invoke("EnableForeTap",DEF_CLOSE_DURATION);
    }

    private void TapPlayButton()
    {
        SoundPlayer.PlaySE(SOUND_TYPE.SelectChapter);

        // プレイなのでTutor1からはじめる
        GL_GameMan.GL_Prefs.SetPrefsCurrentChapter(CHAPTER_ID.TUTOR_BIT_2);
        // The same block-then-unblock pattern as the other buttons, applied after the saved
        // chapter is set to TUTOR_BIT_2.
        GI_TapForeDisabler.gameObject.SetActive(true);
        GL_GameMan.StartChapter();
        Invoke("EnableForeTap",DEF_CLOSE_DURATION);
    }

    private void EnableForeTap()
    {
        GI_TapForeDisabler.gameObject.SetActive(false);
    }

    //============================================
    //
    // ドラッグ通知
    //
    //============================================
    public void OnDrag(PointerEventData posdata)
    {
        // 操作不可
        if (!PV_IsInit || !GL_Enable)
        {
            return;
        }

        // 自分自身の操作のみ
        if(PV_PressObject != GI_MySelf.gameObject)
        {
            return;
        }

        // Both positions are converted into this object's local space, so their difference uses
        // the same units as the thresholds.
        Vector2 pressPos    = transform.InverseTransformPoint(posdata.pressPosition);
        Vector2 currentPos   = transform.InverseTransformPoint(posdata.position);
        // Negative when the finger has moved left.
        float sdifference   = currentPos.x - pressPos.x;

        // 画面切り替え
        if (Mathf.Abs(sdifference) > DEF_SCROLL_THRESHOLD)
        {
            // スクロール中は動かさない
            if (PV_IsScrolling)
            {
                // While a page move animates, the drag is ignored. PV_IsRepeat keeps its earlier
                // value so the repeat check can retry afterwards.
                return;
            }

            PV_IsRepeat = true;
            PV_EventData = posdata;

            bool IsScroll = false;

            // 右スワイプ
            if (sdifference < 0)
            {
                // Moving the finger left advances to the next panel.
                IsScroll = TapRightButton();
            }
            // 左スワイプ
            else
            {
                IsScroll = TapLeftButton();
            }

            // スクロールしてないときはスワイプさせない
            if (!IsScroll)
            {
                // At either end no page change happens, so the press is dropped and further drags
                // are ignored until the next press.
                PV_PressObject = null;
                PV_IsRepeat = false;
            }
            return;
        }

        // Below the threshold, the row follows the finger from the current panel's rest position.
        // Example: index 1 and a 150 unit drag right give x = -920 + 150 = -770.
        PV_IsRepeat = false;

        // スクロール移動
        Vector3 posChapter = GI_ScrollTop.transform.localPosition;
        float org           = -PV_ChapterIdx * DEF_CHAPTER_SIZE;
        posChapter.x        = org + sdifference;
        GI_ScrollTop.transform.localPosition = posChapter;
    }

    //============================================
    //
    // ドラッグ通知
    //
    //============================================
    public void OnEndDrag(PointerEventData posdata)
    {
        // Ending a drag cancels repeat paging and eases the row back to the current panel's rest
        // position.
        PV_IsRepeat = false;

        // 操作不可
        if (!PV_IsInit || !GL_Enable)
        {
            return;
        }

        // 左右にドラッグした場合は座標を中央へ好感でもどす
        SetChapterPosition(PV_ChapterIdx, true);
    }


    //============================================
    //
    // ドラッグ通知
    //
    //============================================
    public void OnPointerExit(PointerEventData posdat)
    {
        // Leaving the object also cancels repeat paging and snaps back to the current panel.
        PV_IsRepeat = false;

        // 操作不可
        if (!PV_IsInit || !GL_Enable)
        {
            return;
        }

        SetChapterPosition(PV_ChapterIdx, true);
    }
    

    //============================================
    //
    // 右ボタンタップ
    //
    //============================================
    private bool TapRightButton()
    {
        // At the last panel, the index is clamped and the row eases back; returning false tells
        // OnDrag that no page change happened.
        if ((PV_ChapterIdx + 1) >= PV_ArrChapter.Count)
        {
            PV_ChapterIdx = PV_ArrChapter.Count - 1;
            SetChapterPosition(PV_ChapterIdx, true);
            return false;
        }

        PV_ChapterIdx++;
        SetChapterPosition(PV_ChapterIdx, true);
        SoundPlayer.PlaySE(SOUND_TYPE.ScrollChapter);
        return true;
    }

    //============================================
    //
    // 左ボタンタップ
    //
    //============================================
    private bool TapLeftButton()
    {
        // At the first panel, the index is clamped to 0 and the row eases back; returning false
        // tells OnDrag that no page change happened.
        if (PV_ChapterIdx <= 0)
        {
            PV_ChapterIdx = 0;
            SetChapterPosition(PV_ChapterIdx, true);
			return false;
        }
        
        PV_ChapterIdx--;
        SetChapterPosition(PV_ChapterIdx, true);
        SoundPlayer.PlaySE(SOUND_TYPE.ScrollChapter);
		return true;
    }

    //============================================
    //
    // スクロールリピートチェック
    //
    //============================================
    private void ScrollRepeatCheck()
    {
        // Runs 0.01 s after each animated page move. If the repeat flag survived, the last drag is
        // replayed so a drag held past the threshold keeps paging.
        if (PV_IsRepeat)
        {
            OnDrag(PV_EventData);
        }
    }

    //============================================
    //
    // パネル座標設定
    //
    //============================================
    private void SetChapterPosition(int index, bool anime)
    {
        // Example: index 2 gives x = -1840.
        float nextX = -index * DEF_CHAPTER_SIZE;

        // 同じほうこうなら移動しない
        if (nextX == GI_ScrollTop.transform.localPosition.x)
        {
            // Already at the target, so neither the row nor the bit panel changes.
            return;
        }

        Vector3 posChapter = GI_ScrollTop.transform.localPosition;
        posChapter.x = nextX;

        if (anime)
        {
            PV_IsScrolling = true;
            // The scrolling flag clears only when the tween completes, and the repeat check is
            // then invoked by name.
            GI_ScrollTop.DOLocalMoveX(posChapter.x, DEF_SCROLL_DURATION).SetEase(Ease.OutQuart).OnComplete(() => {
                PV_IsScrolling = false;
                Invoke("ScrollRepeatCheck", 0.01f);
            });
        }
        else
        {
            GI_ScrollTop.transform.localPosition = posChapter;
        }
        // Every real position change also updates the bit panel, animated only when the move is
        // animated.
        SetBitPanel(anime);
    }

    private void SetBitPanel(bool anime)
    {
        // Tapをエフェクトを伴って変更
        BIT_TYPE BitType = BIT_TYPE.BIT_4;
        // Always sets the bit count to BIT_4, with animation only when requested.
        GL_GameMan.GL_BitPanel.SetBitCount((int)BitType, anime);
    }
}
