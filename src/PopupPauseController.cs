/*
 * Handles the pause popup: resume the game or leave to the title screen. Both paths set
 * Time.timeScale back to 1 before closing the popup. The title path also shrinks the star overlay
 * and any shown warnings, fades out the music over 0.3 s, and asks the game manager to set up the
 * title.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TextFx;

public class PopupPauseController : PopupBaseController {
	public Button			GI_ResumeButton;
	public Button			GI_TitleButton;
	public GameManager		GI_GameMan;
	public OverRayManager	GI_OverRayMan;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}

	public override void InitPanelType(){
		GI_ResumeButton.onClick.AddListener(TapResumeButton);
		GI_TitleButton.onClick.AddListener(TapTitleButton);
	}

	//*************************************************************************
	//	Behavior
	//*************************************************************************
	public void TapResumeButton(){
		Time.timeScale	= 1f;
		GI_GameMan.GL_MusicMan.resumeMusic();
		ClosePopupPanel();
	}

	public void TapTitleButton(){
		// Time scale is restored first; DOTween tweens such as the shrinks below run on scaled
		// time by default.
		Time.timeScale	= 1f;
		GI_OverRayMan.ShrinkStars();
		ShrinkWarnings();
		GI_GameMan.GL_MusicMan.StopMusic(false, 0.3f);
		GI_GameMan.InitAndAppearTitle(true);
		ClosePopupPanel();
	}
	//*************************************************************************
	//	Functions
	//*************************************************************************
	public void ShrinkWarnings(){
		TextFxUGUI[] warnings	= GI_GameMan.GL_WarningList;
		foreach(TextFxUGUI text in warnings){
			if(text.IsActive()){
				text.rectTransform.DOScale(Vector3.zero, 0.2f).OnComplete(() => {
					text.gameObject.SetActive(false);
					text.rectTransform.localScale = Vector3.one;
				});
			}
		}
	}
}
