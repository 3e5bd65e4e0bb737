/*
 * Rotates a set of link images on a UI panel one at a time, and sends taps on the panel's images
 * to scene panels, the leaderboard or a per-image link handler. InitAppAds must be called with the
 * scene object to build the image list; the coroutine started on each enable waits for that list,
 * then grows both control panels and starts the cycle. The cycle shows each image that has a
 * LinkButtonController for eight seconds, shrinks it and moves on to the next such image; images
 * without that component are not deactivated by this code. A press records and bounces the touched
 * image, and the release acts only if it ends over that same image. StopAdsLoop sets a flag that
 * the coroutine checks after every wait, shrinks the panel, and deactivates the object once the
 * tweens are done.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

//--------------------------------------------------------------
// リンクボタン制御
//--------------------------------------------------------------
public class AdsPanelManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    // UIデータ
    public RankingManager GI_RankingManager;
    /// <summary>
    /// Both panels are set to zero scale and then grown to full size when the cycle starts; the
    /// left panel also becomes the parent of GI_AppSetting and GI_Config.
    /// </summary>
    public RectTransform GI_ControlPanel;
    public RectTransform GI_ControlPanelLeft;
    public Image GI_AppSetting;
    public Image GI_StageSelect;
    public Image GI_Config;
    public Image GI_Ranking;
    /// <summary>
    /// Link images are deactivated at setup, and the loop shows them one at a time.
    /// </summary>
    public Image GI_LinkTryPointer;
    public Image GI_LinkTryRun;
    public Image GI_LinkTryLogic;
    public Image GI_LinkExClimbing;
    public Image GI_LinkSlimio;

    // パブリック変数
    [HideInInspector] public SceneBase GL_SceneBase = null;

    // プライベート変数
    private List<Image> PV_ArrLinkButton = null;
    /// <summary>
    /// Image under the pointer at press time; it is cleared on every release, so a release over
    /// another image does nothing.
    /// </summary>
    private GameObject PV_TapDownObject = null;
    /// <summary>
    /// Index into PV_ArrLinkButton of the image being shown; it starts at 0, the first list entry,
    /// and keeps its value across disable and enable, so a restarted loop resumes from it.
    /// </summary>
    private int PV_AppIndex = 0;
    /// <summary>
    /// Set by StopAdsLoop and reset to false each time AppAdsLoop starts.
    /// </summary>
    private bool PV_IsStop = false;

    //------------------------------------------------
    // 初期化
    //------------------------------------------------
    private void Start ()
    {
    }

    //------------------------------------------------
    // 有効化
    //------------------------------------------------
    private void OnEnable()
    {
        // Runs on every enable; deactivating the GameObject, as DisableAdsPanel does, stops the
        // running coroutine.
        StartCoroutine(AppAdsLoop());
    }

    //------------------------------------------------
    // 他広告初期化
    //------------------------------------------------
    public void InitAppAds(SceneBase sceneman)
    {
        // The scene reference is updated on every call, even when the list already exists.
        GL_SceneBase = sceneman;
        // The list is built only once; later calls change only the scene reference.
        if(PV_ArrLinkButton != null) return;
        // The rotation follows this order and skips entries that lack a LinkButtonController.
        PV_ArrLinkButton = new List<Image>();
        PV_ArrLinkButton.Add(GI_LinkTryPointer);
        PV_ArrLinkButton.Add(GI_LinkSlimio);
        PV_ArrLinkButton.Add(GI_LinkTryRun);
        PV_ArrLinkButton.Add(GI_LinkTryLogic);
        PV_ArrLinkButton.Add(GI_LinkExClimbing);
        PV_ArrLinkButton.Add(GI_AppSetting);
        PV_ArrLinkButton.Add(GI_StageSelect);
        PV_ArrLinkButton.Add(GI_Config);
        PV_ArrLinkButton.Add(GI_Ranking);
        foreach (Image _linkimage in PV_ArrLinkButton)
        {
            LinkButtonController _button = _linkimage.GetComponent<LinkButtonController>();
            if (_button != null)
            {
                // Rotating images start hidden so that only the loop makes them visible.
                _linkimage.gameObject.SetActive(false);
            }
        }

        // パネル位置を設定する
        GI_AppSetting.transform.SetParent(GI_ControlPanelLeft.transform, false);
        GI_Config.transform.SetParent(GI_ControlPanelLeft.transform, false);

        // -77 and 77 place the two buttons side by side at height 79; StageSelect and Ranking get
        // the same offsets in their own parent.
        GI_AppSetting.transform.localPosition = new Vector3(-77, 79);
        GI_Config.transform.localPosition = new Vector3(77, 79);

        GI_StageSelect.transform.localPosition = new Vector3(-77, 79);
        GI_Ranking.transform.localPosition = new Vector3(77, 79);
    }

    //------------------------------------------------
    // AppAdsメインの処理
    //------------------------------------------------
    private IEnumerator AppAdsLoop()
    {
        // Clearing the flag lets a panel that was stopped and then enabled again run its cycle.
        PV_IsStop = false;

        // 全て適用しきるまで待つ。
        while (true)
        {
            // Polls once per frame until InitAppAds has built the list; a stop during this wait
            // ends the coroutine.
            if (PV_ArrLinkButton != null) break;
            if (PV_IsStop)
            {
                yield break;
            }
            yield return null;
        }
        // Hides the rotating images again, so any left active by an earlier run are off and only
        // the current one will show.
        foreach (Image _linkimage in PV_ArrLinkButton)
        {
            LinkButtonController _button = _linkimage.GetComponent<LinkButtonController>();
            if (_button != null)
            {
                _linkimage.gameObject.SetActive(false);
            }
        }

        // ゲーム側PANELを見えなくしておく
        GI_ControlPanel.localScale = Vector3.zero;
        // The panels start at zero scale and grow to 1 over 0.5 s below.
        GI_ControlPanelLeft.localScale = Vector3.zero;

        if (PV_IsStop)
        {
            yield break;
        }

        // パネルを設定する
        GI_ControlPanel.DOScale(1.0f, 0.5f);
        GI_ControlPanelLeft.DOScale(1.0f, 0.5f);

        // ループする
        while (!PV_IsStop)
        {
            // Shows the current image from zero scale, growing it to 1 over 0.5 s.
            PV_ArrLinkButton[PV_AppIndex].gameObject.SetActive(true);
            PV_ArrLinkButton[PV_AppIndex].gameObject.transform.localScale = Vector3.zero;
            PV_ArrLinkButton[PV_AppIndex].transform.DOScale(1.0f, 0.5f);
            if (PV_IsStop)
            {
                yield break;
            }

            // The image stays up for 8 s, which includes its 0.5 s grow.
            yield return new WaitForSeconds(8.00f);
            if (PV_IsStop)
            {
                yield break;
            }
            PV_ArrLinkButton[PV_AppIndex].transform.DOScale(0.0f, 0.5f);
            if (PV_IsStop)
            {
                yield break;
            }
            // Waits 0.6 s so the 0.5 s shrink finishes before the image is deactivated.
            yield return new WaitForSeconds(0.60f);
            if (PV_IsStop)
            {
                yield break;
            }
            PV_ArrLinkButton[PV_AppIndex].gameObject.SetActive(false);

            // Moves to the next entry that has a LinkButtonController and wraps past the last
            // index, 8, back to 0; entries without the component are skipped.
            while (true)
            {
                PV_AppIndex++;
                if (PV_AppIndex >= PV_ArrLinkButton.Count)
                    PV_AppIndex = 0;
                LinkButtonController _button = PV_ArrLinkButton[PV_AppIndex].GetComponent<LinkButtonController>();
                if (_button != null)
                {
                    break;
                }
            }
            if (PV_IsStop)
            {
                yield break;
            }
            // A 1 s gap follows, so each image takes 8 + 0.6 + 1 = 9.6 s.
            yield return new WaitForSeconds(1.00f);
            if (PV_IsStop)
            {
                yield break;
            }
        }
    }

    //------------------------------------------------
    // タップしたとき
    //------------------------------------------------
    public void OnPointerDown(PointerEventData posdata)
    {
        // Taps that arrive before InitAppAds has run are ignored.
        if (PV_ArrLinkButton == null)
        {
            return;
        }
        for (int i = 0; i < PV_ArrLinkButton.Count; i++)
        {
            // Only the first image that matches the raycast hit is recorded and bounced.
            if (posdata.pointerCurrentRaycast.gameObject == PV_ArrLinkButton[i].gameObject)
            {
                PV_TapDownObject = PV_ArrLinkButton[i].gameObject;

                Sequence bounce = DOTween.Sequence();
                // Bounce effect: grows to 1.2 in 0.025 s, then settles back to 1.0 in 0.15 s.
                bounce.Append(PV_ArrLinkButton[i].transform.DOScale(1.2f, 0.025f));
                bounce.Append(PV_ArrLinkButton[i].transform.DOScale(1.0f, 0.15f));
                bounce.Play();
                break;
            }
        }
    }

    //------------------------------------------------
    // クリックのリリース
    //------------------------------------------------
    public void OnPointerUp(PointerEventData posdata)
    {
        if (PV_ArrLinkButton == null)
        {
            return;
        }
        for (int i = 0; i < PV_ArrLinkButton.Count; i++)
        {
            if (posdata.pointerCurrentRaycast.gameObject == PV_ArrLinkButton[i].gameObject)
            {
                // Acts only when the release is over the same image as the press.
                if (posdata.pointerCurrentRaycast.gameObject == PV_TapDownObject)
                {
                    LinkButtonController _button = PV_TapDownObject.GetComponent<LinkButtonController>();
                    // Images without the component are the fixed buttons, each mapped to a scene
                    // call; the others pass the tap to their own controller.
                    if (_button == null)
                    {
                        if (PV_TapDownObject == GI_AppSetting.gameObject)
                        {
                            GL_SceneBase.OpenInfoPanel();
                        }
                        else if (PV_TapDownObject == GI_StageSelect.gameObject)
                        {
                            GL_SceneBase.OpenChapterSelectPanel();
                        }
                        else if (PV_TapDownObject == GI_Config.gameObject)
                        {
                            GL_SceneBase.OpenConfigPanel();
                        }
                        else if(PV_TapDownObject == GI_Ranking.gameObject)
                        {
                            GI_RankingManager.ShowLeaderboardUI();
                        }
                    }
                    else
                    {
                        _button.TapLinkButton();
                    }
                    break;
                }
            }
        }
        // Always cleared, so every press needs its own matching release.
        PV_TapDownObject = null;
    }

    //------------------------------------------------
    // 広告パネル終了
    //------------------------------------------------
    public void StopAdsLoop()
    {
        // The coroutine checks this flag after each wait, so it ends at the next check.
        PV_IsStop = true;
        GI_ControlPanel.DOScale(0.0f, 0.3f);
        // Expects InitAppAds to have built the list. Only rotating images that are currently
        // active are shrunk.
        for(int i = 0; i < PV_ArrLinkButton.Count; i++)
        {
            LinkButtonController _button = PV_ArrLinkButton[i].GetComponent<LinkButtonController>();
            if (_button != null)
            {
                if (PV_ArrLinkButton[i].gameObject.activeSelf)
                {
                    PV_ArrLinkButton[i].rectTransform.DOScale(0.0f, 0.3f);
                }
            }
        }
        // 0.32 s is just longer than the 0.3 s shrink tweens; deactivating the object also stops
        // AppAdsLoop.
        Invoke("DisableAdsPanel", 0.32f);
    }

    //------------------------------------------------
    // 広告パネル無効化
    //------------------------------------------------
    void DisableAdsPanel()
    {
        gameObject.SetActive(false);
    }
}
