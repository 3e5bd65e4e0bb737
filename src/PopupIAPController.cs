/*
 * Runs the remove-ads purchase screen. SetPanelContents shows the purchase button as active or
 * grayed out, depending on GL_PurchaseRemoveAds. Tapping purchase or restore blocks foreground
 * taps and disables the purchase button until PurchaseComplete or PurchaseFailed lifts the block.
 * PV_IsPurchaseClick records which of the two started the wait, so the tracking event is sent only
 * for a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupIAPController : PopupBaseController {
    public Button GI_PurchaseButton;
    public Button GI_RestoreButton;
    public Text GI_PurchaseText;
    public Text GI_ThanksText;
    public Button GI_CloseButton;
    public Button GI_TranButton;
    public Canvas GI_InfoCanvas;
    InfoManager PV_InfoMan;
    /// <summary>
    /// True only between TapPurchaseButton and the completion or failure that follows; a restore
    /// leaves it false.
    /// </summary>
    bool PV_IsPurchaseClick;

    void Start() {
    }

    public override void InitPanelType() {
        PV_InfoMan = GI_InfoCanvas.GetComponent<InfoManager>();
		GI_CloseButton.onClick.AddListener( TapCloseButton );
        GI_TranButton.onClick.AddListener( TapTransactButton );
        GI_PurchaseButton.onClick.AddListener( TapPurchaseButton );
    }

    public override void SetPanelContents() {
        // Resetting the flag here means the panel reopens with no purchase pending.
        PV_IsPurchaseClick = false;
        GI_PurchaseButton.gameObject.SetActive( true );
        GI_RestoreButton.gameObject.SetActive( true );
        if ( GL_Prefs.GL_PurchaseRemoveAds == false ) {
            GI_PurchaseButton.interactable = true;
            GI_PurchaseButton.GetComponent<Image>().color = Color.white;
            GI_PurchaseText.gameObject.SetActive( true );
            GI_ThanksText.gameObject.SetActive( false );
        } else {
            GI_PurchaseButton.interactable = false;
            GI_PurchaseButton.GetComponent<Image>().color = Color.gray;
            GI_PurchaseText.gameObject.SetActive( false );
            GI_ThanksText.gameObject.SetActive( true );
        }
    }

    public void TapCloseButton() {
        ClosePopupPanel();
    }

    void TapTransactButton() {    // 特商法を開く
        // The info panel receives this panel's scene manager and prefs before its legal type is
        // set and it is opened.
        PV_InfoMan.InitPopup( GL_SceneMan, GL_Prefs );
        PV_InfoMan.GL_LegalType = LEGAL_TYPE.TRANSACT;
        PV_InfoMan.OpenPanel( POPUP_TYPE.INFO );
    }

    public void TapPurchaseButton() {    // 広告解除に入る
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive( true );
        GI_PurchaseButton.interactable = false;
        PV_IsPurchaseClick = true;
    }

    public void TapRestoreButton() {     // 復元に入る
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive( true );
        GI_PurchaseButton.interactable = false;
        PV_IsPurchaseClick = false;
    }

    public void PurchaseComplete() {
        if ( PV_IsPurchaseClick == true ) {
            CommonData.SendTrackEvent(TRACK_TYPE.PURCHASE_REMOVEADS);
            PV_IsPurchaseClick = false;
        }
        // Redraws from GL_PurchaseRemoveAds: if it is now true, the purchase button stays disabled
        // and grayed and the thanks text shows.
        SetPanelContents();
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive( false );
    }

    public void PurchaseFailed() {
        // Makes the purchase button tappable again whatever GL_PurchaseRemoveAds holds, and lifts
        // the tap block.
        GI_PurchaseButton.interactable = true;
        PV_IsPurchaseClick = false;
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive( false );
    }
}
