using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TextFx;

public class PopupReviewController : PopupBaseController {
	public Button	GI_ReviewButton;
	public Button	GI_CancelButton;
	public string	GI_OpenURL_iOS;
	public string	GI_OpenURL_Android;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}

	public override void InitPanelType(){
		GI_ReviewButton.onClick.AddListener(TapReviewButton);
		GI_CancelButton.onClick.AddListener(TapCancelButton);
	}

	//*************************************************************************
	//	Behavior
	//*************************************************************************
	void TapReviewButton(){
		// The store link of the platform the game is built for.
#if UNITY_IOS
		Application.OpenURL(GI_OpenURL_iOS);
#else
		Application.OpenURL(GI_OpenURL_Android);
#endif
		// Saves the review time on accept; cancel clears the review count instead.
		GL_Prefs.SetPrefsReviewDayTime();
		ClosePopupPanel();
	}
	void TapCancelButton(){
		GL_Prefs.ClearReviewCount();
		ClosePopupPanel();
	}
}
