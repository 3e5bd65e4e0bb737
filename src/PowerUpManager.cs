/*
 * A PopupManager that manages only the power-up panel, using its own init flag instead of the
 * panel table. It keeps the base shape: InitPopup once, OpenPanel, ClosePanel, then FinishPanel to
 * hide the manager. Unlike the base, it keeps no queue.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class PowerUpManager : PopupManager {
	private bool				PV_IsPanelInit;
	private PopupBaseController	PV_PopupPower;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}
	public override void InitPopup(SceneBase sceneman, PlayerPrefsManager prefs){
		GL_SceneMan				= sceneman;
		GL_Prefs				= prefs;
		GL_PopupType			= POPUP_TYPE.NONE;
		// The type reset happens on every call, but the CanvasGroup and panel are set up only the
		// first time.
		if(PV_IsPanelInit){
			return;
		}

		PV_IsPanelInit				= true;
		GL_MyGroup				= this.gameObject.GetComponent<CanvasGroup>();
		GL_MyGroup.alpha		= 0f;
		this.gameObject.SetActive(false);

		PV_PopupPower	= GI_PowerUpPanel.GetComponent<PopupBaseController>();
		PV_PopupPower.InitPanel(GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.POWER_UP);
	}

	//*************************************************************************
	//	Behavior
	//*************************************************************************
	public override void OpenPanel(POPUP_TYPE type){
		// Requests during a close are dropped here, not queued as in the base class.
		if(GL_IsClosing){
			return;
		}
		// GL_PopupType is always POWER_UP whatever type is asked for, but the requested type is
		// still passed on to the panel.
		GL_PopupType			= POPUP_TYPE.POWER_UP;
		this.gameObject.SetActive(true);
		GL_MyGroup.alpha		= 0f;
		PV_PopupPower.OpenPopupPanel(type);
	}
	/// <summary>
	/// Only hides the manager; there is no pending type to open.
	/// </summary>
	public override void FinishPanel(){
		GL_IsClosing		= false;
		GL_PopupType		= POPUP_TYPE.NONE;
		GL_MyGroup.alpha	= 0f;
		this.gameObject.SetActive(false);
	}
	public override void ClosePanel(){
		PV_PopupPower.ClosePopupPanel();
	}
}
