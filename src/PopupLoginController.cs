/*
 * Shows a login bonus popup and grants the bonus when the player accepts. SetPanelContents picks
 * the amount: 300 on first contact, otherwise a value computed from the saved lock-on count and
 * missile speed. Accepting adds that amount to the star total, then closes the popup after a short
 * delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TextFx;

public class PopupLoginController : PopupBaseController {
	public Text			GI_BonusText;
	public Button		GI_AcceptButton;

	/// <summary>
	/// Never set in this class, so it must be assigned before Accept is tapped.
	/// </summary>
	[HideInInspector]	public GameManager		GL_GameMan;
	[HideInInspector]	public int				GL_BonusPoint;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}

	public override void InitPanelType(){
		GI_AcceptButton.onClick.AddListener(TapAcceptButton);
	}

	public override void SetPanelContents(){
		if(CommonData.GL_IsFirstContact){
			GL_BonusPoint	= 300;
		}else{
			GL_BonusPoint	= CommonConsts.GetLoginBonus(GL_Prefs.GL_LockOnCount, GL_Prefs.GL_MissileSpeed);
		}
		GI_BonusText.text	= GL_BonusPoint.ToString();
	}

	void TapAcceptButton(){
		// The fore tap disabler on the popup manager is turned on before the delayed close starts.
		GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(true);
		StartCoroutine(PointUpAnimation());
	}

	//*************************************************************************
	//	Functions
	//*************************************************************************
	IEnumerator PointUpAnimation(){
		GL_GameMan.UpdateTotalStar(GL_BonusPoint, true);
		// WaitForSeconds uses scaled time, so a time scale of zero would hold the popup open.
		yield return new WaitForSeconds(0.3f);
		ClosePopupPanel();
	}
}
