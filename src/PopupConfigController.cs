/*
 * Lets the player set music and sound volume, the interface language and whether two optional
 * popups appear, and saves each choice through GL_Prefs as it is made. InitPanelType wires each
 * button and slider to its handler. SetPanelContents then copies the stored settings into the
 * controls and their ON/OFF sprites and text colors. The OFF and MAX buttons only move a slider,
 * and the slider's change event is what saves and applies the volume. A language tap blocks
 * foreground taps through GL_PopupMan and saves the index, then a coroutine applies the language
 * and lifts the block 0.2 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupConfigController : PopupBaseController {
    public Slider GI_MusicSlider;
    public Slider GI_SoundSlider;
    public Button GI_CloseButton;
    public Button GI_ButtonMusicOFF;
    public Button GI_ButtonMusicMAX;
    public Button GI_ButtonSoundOFF;
    public Button GI_ButtonSoundMAX;
    public Button GI_DispButtonStealth;
    public Button GI_DispButtonHexa;
    public Text GI_DispTextStealth;
    public Text GI_DispTextHexa;
    public Button GI_LangButton_JPN;
    public Button GI_LangButton_ENG;
    public Button GI_LangButton_CHNT;
    public Button GI_LangButton_CHNS;
    public Text GI_LangText_JPN;
    public Text GI_LangText_ENG;
    public Text GI_LangText_CHNT;
    public Text GI_LangText_CHNS;
    /// <summary>
    /// These sprites are swapped onto a button's Image to show whether its option is selected; a
    /// selected option also gets white text and an unselected one gray text.
    /// </summary>
    public Sprite GI_ButtonON;
    public Sprite GI_ButtonOFF;

    void Start() {
    }

    /// <summary>
    /// AddListener adds to the existing listeners rather than replacing them, so each extra call to
    /// this method makes every handler run one more time per tap or slider change.
    /// </summary>
    public override void InitPanelType() {
        GI_CloseButton.onClick.AddListener( TapCloseButton );
        GI_MusicSlider.onValueChanged.AddListener( OnMusicVolumeChange );
        GI_SoundSlider.onValueChanged.AddListener( OnSoundVolumeChange );
        GI_ButtonMusicOFF.onClick.AddListener( TapMusicOFF );
        GI_ButtonMusicMAX.onClick.AddListener( TapMusicMax );
        GI_ButtonSoundOFF.onClick.AddListener( TapSoundOFF );
        GI_ButtonSoundMAX.onClick.AddListener( TapSoundMax );
        GI_LangButton_JPN.onClick.AddListener( TapLangButtonJPN );
        GI_LangButton_ENG.onClick.AddListener( TapLangButtonENG );
        GI_LangButton_CHNT.onClick.AddListener( TapLangButtonCHNT );
        GI_LangButton_CHNS.onClick.AddListener( TapLangButtonCHNS );
        GI_DispButtonStealth.onClick.AddListener( TapDispButtonStealth );
        GI_DispButtonHexa.onClick.AddListener( TapDispButtonHexa );
    }

    // 外部からもらって、内部でもらうもの
    public override void SetPanelContents() {
        // Setting Slider.value raises onValueChanged when the value changes, so once the listeners
        // are registered this also runs OnMusicVolumeChange or OnSoundVolumeChange, which store
        // the same volume again and reapply it.
        GI_MusicSlider.value = GL_Prefs.GL_AudioBgmVolume;
        GI_SoundSlider.value = GL_Prefs.GL_AudioSeVolume;
        // Highlights the button for the saved language; SetButtonState shows how an index with no
        // matching case is handled.
        SetButtonState( GL_Prefs.GL_LocalizeIndex );

        // Only DONT_SEE draws the toggle as OFF; any other stored value is drawn as ON.
        if ( GL_Prefs.GL_PopupDispStealth == POPUP_DISP.DONT_SEE ) {
            GI_DispButtonStealth.GetComponent<Image>().sprite = GI_ButtonOFF;
            GI_DispTextStealth.color = Color.gray;
        } else {
            GI_DispButtonStealth.GetComponent<Image>().sprite = GI_ButtonON;
            GI_DispTextStealth.color = Color.white;
        }

        if ( GL_Prefs.GL_PopupDispHexa == POPUP_DISP.DONT_SEE ) {
            GI_DispButtonHexa.GetComponent<Image>().sprite = GI_ButtonOFF;
            GI_DispTextHexa.color = Color.gray;
        } else {
            GI_DispButtonHexa.GetComponent<Image>().sprite = GI_ButtonON;
            GI_DispTextHexa.color = Color.white;
        }
    }

    // ---------------------------
    public void TapCloseButton() {
        ClosePopupPanel();
    }

    /// <summary>
    /// This moves the slider to 0 rather than saving directly; the slider's onValueChanged then
    /// saves and applies the volume, and the slider clamps the value to its range.
    /// </summary>
    void TapMusicOFF() {
        GI_MusicSlider.value = 0.0f;
    }

    /// <summary>
    /// The value 1.0 is the top of the slider only while it keeps the default 0 to 1 range; the
    /// change event does the saving.
    /// </summary>
    void TapMusicMax() {
        GI_MusicSlider.value = 1.0f;
    }

    void TapSoundOFF() {
        GI_SoundSlider.value = 0.0f;
    }

    void TapSoundMax() {
        GI_SoundSlider.value = 1.0f;
    }

    /// <summary>
    /// Runs on every slider change, including each step of a drag. SetMusicVolume takes no
    /// argument, so the value is written to prefs first.
    /// </summary>
    void OnMusicVolumeChange( float value ) {
        GL_Prefs.SetPrefsBgmSetting( value );
        GL_SceneMan.SetMusicVolume();
    }

    void OnSoundVolumeChange( float value ) {
        GL_Prefs.SetPrefsSeSetting(value);
        GL_SceneMan.SetSoundVolume();
    }

    // ボタンが押されたら
    void TapLangButtonJPN() {
        SetLocalizeIndex( CommonLocalizer.DEF_LOC_JPN );
    }

    void TapLangButtonENG() {
        SetLocalizeIndex(CommonLocalizer.DEF_LOC_ENG);
    }

    void TapLangButtonCHNT() {
        SetLocalizeIndex(CommonLocalizer.DEF_LOC_CHN_T);
    }

    void TapLangButtonCHNS() {
        SetLocalizeIndex(CommonLocalizer.DEF_LOC_CHN_S);
    }

    /// <summary>
    /// Resets all four language buttons to OFF and gray, then lights exactly one. DEF_LOC_ENG has
    /// no case of its own and falls to default, as does any index that matches no case; an index of
    /// 99, for example, shows English as selected.
    /// </summary>
    void SetButtonState( int index ) {
        GI_LangButton_JPN.GetComponent<Image>().sprite = GI_ButtonOFF;
        GI_LangButton_ENG.GetComponent<Image>().sprite = GI_ButtonOFF;
        GI_LangButton_CHNT.GetComponent<Image>().sprite = GI_ButtonOFF;
        GI_LangButton_CHNS.GetComponent<Image>().sprite = GI_ButtonOFF;
        GI_LangText_JPN.color = Color.gray;
        GI_LangText_ENG.color = Color.gray;
        GI_LangText_CHNT.color = Color.gray;
        GI_LangText_CHNS.color = Color.gray;

        switch ( index ) {
            case CommonLocalizer.DEF_LOC_JPN:
                GI_LangButton_JPN.GetComponent<Image>().sprite = GI_ButtonON;
                GI_LangText_JPN.color = Color.white;
                break;
            case CommonLocalizer.DEF_LOC_CHN_T:
                GI_LangButton_CHNT.GetComponent<Image>().sprite = GI_ButtonON;
                GI_LangText_CHNT.color = Color.white;
                break;
            case CommonLocalizer.DEF_LOC_CHN_S:
                GI_LangButton_CHNS.GetComponent<Image>().sprite = GI_ButtonON;
                GI_LangText_CHNS.color = Color.white;
                break;
            default:
                GI_LangButton_ENG.GetComponent<Image>().sprite = GI_ButtonON;
                GI_LangText_ENG.color = Color.white;
                break;
        }
    }

    /// <summary>
    /// Flips the stored setting: DONT_SEE becomes OK and any other value becomes DONT_SEE, and the
    /// sprite and text color are updated to match.
    /// </summary>
    void TapDispButtonStealth() {
        if ( GL_Prefs.GL_PopupDispStealth == POPUP_DISP.DONT_SEE ) {
            GL_Prefs.SetPrefsPopupStealth( POPUP_DISP.OK );
            GI_DispButtonStealth.GetComponent<Image>().sprite = GI_ButtonON;
            GI_DispTextStealth.color = Color.white;
        } else {
            GL_Prefs.SetPrefsPopupStealth( POPUP_DISP.DONT_SEE );
            GI_DispButtonStealth.GetComponent<Image>().sprite = GI_ButtonOFF;
            GI_DispTextStealth.color = Color.gray;
        }
    }

    void TapDispButtonHexa() {
        if ( GL_Prefs.GL_PopupDispHexa == POPUP_DISP.DONT_SEE ) {
            GL_Prefs.SetPrefsPopupHexa( POPUP_DISP.OK );
            GI_DispButtonHexa.GetComponent<Image>().sprite = GI_ButtonON;
            GI_DispTextHexa.color = Color.white;
        } else {
            GL_Prefs.SetPrefsPopupHexa( POPUP_DISP.DONT_SEE );
            GI_DispButtonHexa.GetComponent<Image>().sprite = GI_ButtonOFF;
            GI_DispTextHexa.color = Color.gray;
        }
    }

    /// <summary>
    /// Foreground taps are blocked first so no other button can be pressed while the language
    /// switches; ChangeLocalize lifts the block.
    /// </summary>
    void SetLocalizeIndex( int index ) {
        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive( true );

        SetButtonState( index );
        GL_Prefs.SetPrefsLocalizeIndex( index );
        StartCoroutine( ChangeLocalize( index ) );
    }

    /// <summary>
    /// Applies the new language, then waits 0.2 seconds of scaled game time before lifting the tap
    /// block set in SetLocalizeIndex.
    /// </summary>
    IEnumerator ChangeLocalize( int index ) {
        CommonLocalizer.SetLocalizeIndex( index );
        yield return new WaitForSeconds( 0.2f );

        GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive( false );
    }
}
