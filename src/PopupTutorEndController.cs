/*
 * Popup shown at the end of the tutorial; its open is delayed by 1.5 s. Closing it also closes the
 * scene's how-to panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TextFx;

public class PopupTutorEndController : PopupBaseController {
	private const float	DEF_OPEN_DELAY_TIME		= 1.5f;
	public Button		GI_CloseButton;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}

	public override void InitPanelType(){
		// The delay values are set here, so they apply to every open after this panel is set up.
		GL_IsOpenDelay	= true;
		GL_OpenDelayTime	= DEF_OPEN_DELAY_TIME;
		GI_CloseButton.onClick.AddListener(TapCloseButton);
	}

	//*************************************************************************
	//	Behavior
	//*************************************************************************
	void TapCloseButton(){
		// The scene's how-to panel is closed before this popup.
		GL_SceneMan.CloseHowToPanel();
		ClosePopupPanel();
	}
}
