/*
 * Shows one tutorial page chosen by GL_Type: the BIT_2, BIT_3 or BIT_4 page or the POWER_UP page.
 * GL_Type must be set before SetPanelContents runs, which hides every page, shows the selected one
 * and sets the opening delay. Closing schedules GL_SceneMan.CloseHowToPanel for 0.2 seconds later
 * and closes the popup at once.
 */
using UnityEngine;
using UnityEngine.UI;
using TextFx;

public class PopupHowToController : PopupBaseController {
    const float DEF_OPEN_DELAY_TIME = 1.5f;

    public Button GI_CloseButton;
    public Image GI_TutorBit_2;
    public Image GI_TutorBit_3;
    public Image GI_TutorBit_4;
    public Image GI_PowerUp;
    public Button GI_PowupButton;
    public Canvas GI_PowUpCanvas;

    public TutorBinaryController GI_BinCon2;
    public TutorBinaryController GI_BinCon3;
    public TutorBinaryController GI_BinCon4;
    public TextFxUGUI GI_PowupText;

    [HideInInspector]
    public HOWTO_TYPE GL_Type;

    PowerUpManager PV_PowerMan;

    void Start() {
    }

    public override void InitPanelType() {
        PV_PowerMan = GI_PowUpCanvas.GetComponent<PowerUpManager>();

        GI_CloseButton.onClick.AddListener( TapCloseButton );
        GI_PowupButton.onClick.AddListener( TapPowerUpButton );
    }

    // 外部からもらって、内部でもらうもの
    public override void SetPanelContents() {
        GI_TutorBit_2.gameObject.SetActive( false );
        GI_TutorBit_3.gameObject.SetActive( false );
        GI_TutorBit_4.gameObject.SetActive( false );
        GI_PowerUp.gameObject.SetActive(false);

        // The 1.5 second delay applies to every page except POWER_UP, which turns it off below. A
        // GL_Type that matches no case leaves all pages hidden with the delay still on.
        GL_IsOpenDelay = true;
        GL_OpenDelayTime = DEF_OPEN_DELAY_TIME;

        switch ( GL_Type ) {
            case HOWTO_TYPE.BIT_2:
                GI_TutorBit_2.gameObject.SetActive(true);
                break;
            case HOWTO_TYPE.BIT_3:
                GI_TutorBit_3.gameObject.SetActive(true);
                break;
            case HOWTO_TYPE.BIT_4:
                GI_TutorBit_4.gameObject.SetActive(true);
                break;
            case HOWTO_TYPE.POWER_UP:
                GL_IsOpenDelay = false;
                GI_PowerUp.gameObject.SetActive(true);
                GI_PowupText.AnimationManager.PlayAnimation( 0.0f, 0 );
                break;
        }
    }

    public override void OpenPanelHandler() {
    }

    // ---------------------------

    public void TapCloseButton() {
        // Scheduled before the popup closes. Invoke takes the method name as a string, so renaming
        // NoticeScene breaks the call without a compile error.
        Invoke( "NoticeScene", 0.2f );
        ClosePopupPanel();
    }

    void NoticeScene() {
        GL_SceneMan.CloseHowToPanel();
    }

    /// <summary>
    /// Opens the power-up panel without closing this one.
    /// </summary>
    void TapPowerUpButton() {
        PV_PowerMan.OpenPanel( POPUP_TYPE.POWER_UP );
    }
}
