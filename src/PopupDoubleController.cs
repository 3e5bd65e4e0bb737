/*
 * Offers a video ad for double points before a chapter starts, or a start without it. The ad
 * button's UnityAdsButtonController calls TapDoubleButton on tap, FinishMovieHandler when the
 * video finishes, and FailedMovieHandler for both failure callbacks. A finished video sets
 * GL_ViewedDoublePointAd true and cancel sets it false; both then close the popup and start the
 * chapter, while a failure returns to the title.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupDoubleController : PopupBaseController {
    public Button GI_DoubleButton;
    public Button GI_CancelButton;
    public Button GI_CloseButton;
    public Image  GI_TapForeDisabler;
    public GameManager GI_GameMan;

    UnityAdsButtonController PV_AdsCon;

    void Start() {
    }

    public override void InitPanelType() {
        GI_DoubleButton.onClick.AddListener( TapDoubleButton );
        GI_CancelButton.onClick.AddListener(TapCancelButton);
        GI_CloseButton.onClick.AddListener( TapCloseButton );

        PV_AdsCon = GI_DoubleButton.GetComponent<UnityAdsButtonController>();
        PV_AdsCon.InitMovieButton( TapDoubleButton, FinishMovieHandler, FailedMovieHandler, FailedMovieHandler );
    }

    public void TapCloseButton() {
        ClosePopupPanel();
    }

    void TapDoubleButton() {
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(true);
    }

    void TapCancelButton() {
        GI_GameMan.GL_ViewedDoublePointAd = false;
        ClosePopupPanel();
        StartGame();
    }

    public void FinishMovieHandler() {
        GI_GameMan.GL_ViewedDoublePointAd = true;
        ClosePopupPanel();
        StartGame();
    }

    void StartGame() {
        GI_TapForeDisabler.gameObject.SetActive( true );
        GI_GameMan.StartChapter();
        // EnableForeTap is invoked by name, so renaming it stops the tap block from ever being
        // lifted, and no compile error results.
        Invoke( "EnableForeTap", 0.2f );
    }

    void EnableForeTap() {
        GI_TapForeDisabler.gameObject.SetActive( false );
    }

    public void FailedMovieHandler() {
        ClosePopupPanel();
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive( false );
        GI_GameMan.InitAndAppearTitle( true );
    }
}
