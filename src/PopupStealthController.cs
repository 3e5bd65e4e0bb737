/*
 * Shows the stealth warning popup and records the player's choice to see it again or not. Opening
 * starts the warning text animation. Either button restores normal time scale, saves an OK or
 * DONT_SEE setting in prefs, and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TextFx;

public class PopupStealthController : PopupBaseController {
	public Button			GI_OKButton;
	public Button			GI_DontSeeButton;
	public TextFxUGUI		GI_WarningText;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}

	public override void InitPanelType(){
		GI_OKButton.onClick.AddListener(TapOKButton);
		GI_DontSeeButton.onClick.AddListener(TapDontSeeButton);
	}

	public override void SetPanelContents(){
		GI_WarningText.AnimationManager.PlayAnimation(0f, 0);
	}

	//*************************************************************************
	//	Behavior
	//*************************************************************************
	void TapOKButton(){
		// Time scale is reset to 1 on both paths before the popup closes.
		Time.timeScale	= 1f;
		GL_Prefs.SetPrefsPopupStealth(POPUP_DISP.OK);
		ClosePopupPanel();
	}

	void TapDontSeeButton(){
		Time.timeScale	= 1f;
		GL_Prefs.SetPrefsPopupStealth(POPUP_DISP.DONT_SEE);
		ClosePopupPanel();
	}
}
