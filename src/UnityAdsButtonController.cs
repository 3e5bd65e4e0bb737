/*
 * Drives a Unity UI button that shows a rewarded Unity Ads video for one placement and reports the
 * outcome through caller-supplied callbacks. Callers must call InitMovieButton first: it stores
 * four callbacks and caches the Button and Image. Until then the cached button is null and Update
 * does nothing. Each frame, Update polls ad readiness and switches between a play-button layout
 * and a normal layout. A tap runs the tap callback, shows the ad, and routes the result to the
 * finished, skipped or failed callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// This guarantees that the GetComponent&lt;Button&gt; lookup in InitMovieButton finds a button on
/// this object.
/// </summary>
[RequireComponent(typeof(Button))]
//******************************************************************************************************************
// unity ads で、リワード広告を表示するオブジェクトの制御
//******************************************************************************************************************
public class UnityAdsButtonController : MonoBehaviour{
    public string GI_PlacementID;            //プレースメントID

    public Text GI_ReadyText;               //通常用 テキストオブジェクト動画準備OK
    public Text GI_FailedText;              //通常用 オブジェクトテキスト動画準備NG

    //プレイボタンの場合以下を使用
    public bool GI_IsPlayButton;             //プレイボタン
    /// <summary>
    /// The three play-button images are used only when GI_IsPlayButton is true, and they must then
    /// be assigned or Update throws.
    /// </summary>
    public Image GI_PlayWing;                //プレイ情報の枠
    public Image GI_PlayImage;              //プレイボタン
    public Image GI_PlayEffect;              //再生エフェクト

    /// <summary>
    /// Stays null until InitMovieButton runs, which keeps Update from touching any visuals.
    /// </summary>
    private Button PV_MyButton;             //自分のボタンを格納する
    private Image PV_MyImage;               //ボタンに設定されているイメージオブジェクト

    //デリゲート
    private Delegater PV_TappedFunc;         //タップイベント
    private Delegater PV_FinishedFunc;       //動画完了イベント
    private Delegater PV_SkippedFunc;        //動画スキップイベント
    private Delegater PV_FailedFunc;         //動画失敗イベント

    //色
    private Color DEF_COL_READY = new Color(1f, 1f, 1f, 1f);           //動画準備OK時の色
    /// <summary>
    /// This dark tint is applied to the normal button image while no ad is ready.
    /// </summary>
    private Color DEF_COL_FAILED = new Color(0.27450982f, 0.29411766f, 0.36078432f, 1f);           //動画準備NG時の色

    /// <summary>
    /// Lets InitMovieButton be called again to replace the callbacks without attaching a second
    /// click listener.
    /// </summary>
    bool PV_IsInit;
    //------------------------------------------------------------------------------------------------------------------
	// Use this for initialization
	void Start () {    }

    // Update is called once per frame
    void Update () {
        if (PV_MyButton != null) {
            // Readiness is rechecked every frame, so the visuals follow the ad as it becomes
            // available or unavailable.
            if (Advertisement.IsReady(GI_PlacementID)) {
                if (GI_IsPlayButton == true) {

                    // In play-button mode only the visuals change; the button's interactable flag
                    // is left as it is.
                    GI_PlayImage.color = Color.white;

                    GI_PlayEffect.gameObject.SetActive(true);
                    GI_PlayWing.gameObject.SetActive(true);
                    // The effect object needs UIBlinker and SimpleGuiRotate components, and the
                    // wing needs SimpleGuiRotate, or this throws.
                    GI_PlayEffect.GetComponent<UIBlinker>().EnableBlink();
                    GI_PlayEffect.GetComponent<SimpleGuiRotate>().SetRotateEnable(true);
                    GI_PlayWing.GetComponent<SimpleGuiRotate>().SetRotateEnable(true);
                }
                else {
                    PV_MyImage.color = DEF_COL_READY;
                    // Only the normal layout enables or disables clicking, together with swapping
                    // the ready and failed texts.
                    PV_MyButton.interactable = true;
                    GI_ReadyText.gameObject.SetActive(true);
                    GI_FailedText.gameObject.SetActive(false);
                }
            }
            else {
                if (GI_IsPlayButton == true) {

                    GI_PlayImage.color = Color.gray;
                    GI_PlayEffect.gameObject.SetActive(false);
                    GI_PlayWing.gameObject.SetActive(false);
                }
                else {
                    PV_MyImage.color = DEF_COL_FAILED;
                    PV_MyButton.interactable = false;
                    GI_ReadyText.gameObject.SetActive(false);
                    GI_FailedText.gameObject.SetActive(true);
                }
            }
        }
    }
    //動画ボタン初期化
    public void InitMovieButton(Delegater tap, Delegater finish, Delegater skip, Delegater fail ) {
        PV_TappedFunc = tap;
        PV_FinishedFunc = finish;
        PV_SkippedFunc = skip;
        PV_FailedFunc = fail;

        PV_MyButton = gameObject.GetComponent<Button>();
        PV_MyImage = gameObject.GetComponent<Image>();
        if (PV_MyButton != null) {
            if (PV_IsInit == false) {
                // The listener is added once, while the callbacks above are overwritten on every
                // call.
                PV_MyButton.onClick.AddListener(TapMovieButton);
                PV_IsInit = true;
            }
        }
    }

    //動画ボタンタップ
    void TapMovieButton() {
        // The tap callback runs before the ad is requested, even if the ad then fails to show.
        if (PV_TappedFunc != null) {
            PV_TappedFunc();
        }
        ShowOptions options = new ShowOptions();
        // Advertisement.Show reports its outcome through this callback, which is how
        // HandleShowResult is reached.
        options.resultCallback = HandleShowResult;
        Advertisement.Show(GI_PlacementID, options);

    }

    /// <summary>
    /// Each outcome invokes its matching callback only if one was supplied; any other result value
    /// does nothing.
    /// </summary>
    void HandleShowResult(ShowResult result) {
        if (result == ShowResult.Finished) {

            //***************************************************************************
            // 動画再生終わったタイミング
            //***************************************************************************
            Debug.Log("Video completed - Offer a reward to the player");

            if (PV_FinishedFunc != null) {
                PV_FinishedFunc( );
            }
        }
        else if (result == ShowResult.Skipped) {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

            if (PV_SkippedFunc != null) {
                PV_SkippedFunc( );
            }
        }
        else if (result == ShowResult.Failed) {
            Debug.LogError("Video failed to show");

            if (PV_FailedFunc != null) {
                PV_FailedFunc( );
            }
        }
    }

    //------------------------------------------------------------------------------------------------------------------
}
