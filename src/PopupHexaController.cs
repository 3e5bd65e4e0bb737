/*
 * Explains hexadecimal by cycling two balls through 10 to 15, one showing the decimal number and
 * the other the matching letter A to F. SetPanelContents restarts the cycle at 10 and enables
 * Update, which advances one number every 30 frames. Either button stops the cycle, sets
 * Time.timeScale back to 1 and stores the chosen display setting.
 */
using UnityEngine;
using UnityEngine.UI;
using TextFx;

public class PopupHexaController : PopupBaseController {
    public Button GI_OKButton;
    public Button GI_DontSeeButton;
    public IntroBitBallController GI_DecimalBall;
    public IntroBitBallController GI_HexaBall;
    public TextFxUGUI GI_WarningText;

    public Sprite GI_Sprite10;
    public Sprite GI_Sprite11;
    public Sprite GI_Sprite12;
    public Sprite GI_Sprite13;
    public Sprite GI_Sprite14;
    public Sprite GI_Sprite15;
    public Sprite GI_SpriteA;
    public Sprite GI_SpriteB;
    public Sprite GI_SpriteC;
    public Sprite GI_SpriteD;
    public Sprite GI_SpriteE;
    public Sprite GI_SpriteF;

    /// <summary>
    /// PV_IsEnabled gates Update, PV_Count counts frames since the last step, and PV_Number holds
    /// the value now shown, kept between 10 and 15.
    /// </summary>
    bool PV_IsEnabled;
    int PV_Count;
    int PV_Number = 10;

    void Start() {
    }

    /// <summary>
    /// The cycle is counted in frames, so its speed follows the frame rate: at 60 frames per second
    /// a new number shows every half second. After 15 the number wraps around, going from 15 to 16
    /// and then reset to 10.
    /// </summary>
    void Update() {
        if ( PV_IsEnabled == false ) return;
        PV_Count++;
        if ( PV_Count < 30 ) return;
        PV_Count = 0;
        PV_Number++;
        if ( PV_Number >= 16 ) PV_Number = 10;
        SetBallNumber( PV_Number );
    }

    // num = 10以降
    void SetBallNumber( int number ) {
        // 10 and A are the defaults, so 10 and any number outside 11 to 15 show the 10/A pair,
        // while SetBitSprite still receives the raw number.
        Sprite decimalSprite = GI_Sprite10;
        Sprite hexaSprite    = GI_SpriteA;

        switch ( number ) {
            case 11:
                decimalSprite = GI_Sprite11;
                hexaSprite    = GI_SpriteB;
                break;
            case 12:
                decimalSprite = GI_Sprite12;
                hexaSprite    = GI_SpriteC;
                break;
            case 13:
                decimalSprite = GI_Sprite13;
                hexaSprite    = GI_SpriteD;
                break;
            case 14:
                decimalSprite = GI_Sprite14;
                hexaSprite    = GI_SpriteE;
                break;
            case 15:
                decimalSprite = GI_Sprite15;
                hexaSprite    = GI_SpriteF;
                break;
        }
        GI_DecimalBall.SetNumber( decimalSprite );
        GI_HexaBall.SetNumber( hexaSprite );
        GI_DecimalBall.SetBitSprite( number );
        GI_HexaBall.SetBitSprite( number );
    }

    public override void InitPanelType() {
        GI_OKButton.onClick.AddListener(TapOKButton);
        GI_DontSeeButton.onClick.AddListener(TapDontSeeButton);
    }

    // 外部からもらって、内部でもらうもの
    public override void SetPanelContents() {
        GI_WarningText.AnimationManager.PlayAnimation( 0.0f, 0 );
        GI_DecimalBall.SetActive();
        GI_HexaBall.SetActive();
        PV_Number = 10;
        SetBallNumber( PV_Number );
        PV_IsEnabled = true;
    }

    // ---------------------------
    void TapOKButton() {
        // Sets Time.timeScale to 1 so game time runs at normal speed after the popup, and stores
        // OK, the value the config screen draws as ON; TapDontSeeButton stores DONT_SEE instead.
        PV_IsEnabled = false;
        Time.timeScale = 1.0f;
        GL_Prefs.SetPrefsPopupHexa( POPUP_DISP.OK );
        ClosePopupPanel();
    }

    void TapDontSeeButton() {
        PV_IsEnabled = false;
        Time.timeScale = 1.0f;
        GL_Prefs.SetPrefsPopupHexa( POPUP_DISP.DONT_SEE );
        ClosePopupPanel();
    }
}
