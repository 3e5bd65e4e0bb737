/*
 * Shows the game-over result and lets the player continue, buy power-ups or finish.
 * SetPanelContents chooses which continue option is visible and shows the stage text and score. It
 * also saves and reports a new high score. Continuing, by button or through a finished video ad,
 * calls CloseGameOverPanel(true), and closing calls it with false.
 */
using UnityEngine;
using UnityEngine.UI;
using TextFx;

public class PopupGmOverController : PopupBaseController {
    const float DEF_OPEN_DELAY_TIME = 1.0f;

    public Button GI_CloseButton;
    public Button GI_MovieButton;
    public Button GI_ContinueButton;
    public Button GI_PowerupButton;
    public Canvas GI_PowUpCanvas;

    public Text GI_MovieReadyText;
    public Text GI_PointText;
    public Text GI_RankText;
    public Text GI_TitleRank;
    public Text GI_TitleBest;

    public Image GI_ContinueDisable;
    public GameManager GI_GameMan;
    public TextFxUGUI GI_StageText;

    UnityAdsButtonController PV_AdsCon;
    PowerUpManager PV_PowerMan;

    void Start() {
    }

    public override void InitPanelType() {
        PV_PowerMan = GI_PowUpCanvas.GetComponent<PowerUpManager>();

        GI_CloseButton.onClick.AddListener(TapCloseButton);
        GI_ContinueButton.onClick.AddListener(TapContinueButton);
        GI_PowerupButton.onClick.AddListener(TapPowerUpButton);

        PV_AdsCon = GI_MovieButton.GetComponent<UnityAdsButtonController>();
        PV_AdsCon.InitMovieButton( TapMovieButton, FinishMovieHandler, FailedMovieHandler, FailedMovieHandler );

        // Requests a 1.0 second opening delay through GL_IsOpenDelay and GL_OpenDelayTime.
        GL_IsOpenDelay = true;
        GL_OpenDelayTime = DEF_OPEN_DELAY_TIME;
    }

    public override void SetPanelContents() {
        // GI_MovieButton, ContinueButtonを入れ替え
        GI_ContinueDisable.gameObject.SetActive( false );
        // When ads have been removed by purchase, the free continue button replaces the video-ad
        // button and its ready text.
        if ( GL_Prefs.GL_PurchaseRemoveAds == true ) {
            GI_MovieButton.gameObject.SetActive( false );
            GI_MovieReadyText.gameObject.SetActive( false );
            GI_ContinueButton.gameObject.SetActive( true );
        } else {
            GI_MovieButton.gameObject.SetActive( true );
            GI_MovieReadyText.gameObject.SetActive( true );
            GI_ContinueButton.gameObject.SetActive( false );
        }

        // This overrides the branch above: once GL_ContinueCount is above 0, all three continue
        // options are hidden and only the disabled marker shows.
        if ( GI_GameMan.GL_ContinueCount > 0 ) {
            GI_MovieButton.gameObject.SetActive(false);
            GI_MovieReadyText.gameObject.SetActive(false);
            GI_ContinueButton.gameObject.SetActive(false);
            GI_ContinueDisable.gameObject.SetActive(true);
        }

        // テキストオブジェクト
        GI_StageText.text = GI_GameMan.GetStageString();
        GI_StageText.AnimationManager.PlayAnimation( 0.0f, 0 );

        // The score is read once and used for both the display and the high-score check. The
        // comparison is strict, so a score equal to the high score (500 against 500) takes the
        // else branch and only looks up the rank. A new high score leaves the rank text unchanged
        // here.
        int totalScore = GI_GameMan.GL_TotalScore;
        GI_PointText.text = totalScore.ToString();

        // ベストスコア
        if ( totalScore > GL_Prefs.GL_HighScore ) {	// ハイスコア
            Debug.Log( "Previous High Score: " + GL_Prefs.GL_HighScore + " New High Score: " + totalScore );
            GL_Prefs.SetHighScore( totalScore );
            GI_GameMan.GI_RankingManager.ReportScore( totalScore );
            GI_GameMan.GI_RankingManager.UpdateRank();
        } else {
            GI_RankText.text = GI_GameMan.GI_RankingManager.GetRank( totalScore );
        }
        // Whichever branch ran, the best-score heading is shown and the rank heading is hidden.
        GI_TitleBest.gameObject.SetActive( true );
        GI_TitleRank.gameObject.SetActive( false );
    }

    void TapPowerUpButton() {
        PV_PowerMan.OpenPanel( POPUP_TYPE.POWER_UP );
    }

    public void TapContinueButton() {
        // トラッキング
        CommonData.SendTrackEvent( TRACK_TYPE.CONTINUE_COUNT );
        ClosePopupPanel();
        GL_SceneMan.CloseGameOverPanel( true );
    }

    public void TapCloseButton() {
        // トラッキング
        CommonData.SendScoreTrackEvent( GI_GameMan.GL_TotalScore );
        ClosePopupPanel();
        GL_SceneMan.CloseGameOverPanel( false );
    }

    /// <summary>
    /// Taps stay blocked while the ad runs; FinishMovieHandler or FailedMovieHandler lifts the
    /// block.
    /// </summary>
    public void TapMovieButton() {
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive( true );
        // トラッキング
        CommonData.SendTrackEvent(TRACK_TYPE.VIEW_ADS_CONTINUE);
    }

    public void FinishMovieHandler() {
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(false);

        ClosePopupPanel();
        GL_SceneMan.CloseGameOverPanel(true);
    }

    /// <summary>
    /// Used for both failure callbacks. It only lifts the tap block and leaves this popup open, so
    /// the player can still pick another option.
    /// </summary>
    public void FailedMovieHandler() {
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(false);
    }

}
