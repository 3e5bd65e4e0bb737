/*
 * Hosts a single info popup panel. InitPopup hides the backdrop group and initialises the panel
 * once. OpenPanel shows the backdrop and hands the requested type to the panel. FinishPanel resets
 * the state and hides the backdrop again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InfoManager : PopupManager
{
#region Inspector Parameters
	public Image	GI_InfoPanel	= null;
#endregion

#region LOCAL PARAMTER
	[HideInInspector]
	public LEGAL_TYPE	GL_LegalType;
#endregion

#region PRIVATE PARAMETER
	bool	PV_IsPanelInit	= false;
	PopupBaseController	PV_PopupInfo	= null;
#endregion

	void Start ()
	{
	}

	public override void	InitPopup( SceneBase sceneman, PlayerPrefsManager prefs )
	{
		GL_SceneMan	= sceneman;
		GL_Prefs	= prefs;
		GL_PopupType	= POPUP_TYPE.NONE;

		// Scene and preference references refresh on each call; the panel setup below runs only
		// once.
		if ( PV_IsPanelInit ){	return;}
		PV_IsPanelInit	= true;

		// 半透明黒幕
		GL_MyGroup	= gameObject.GetComponent<CanvasGroup>();
		GL_MyGroup.alpha	= 0.0f;
		gameObject.SetActive( false );

		PV_PopupInfo	= GI_InfoPanel.GetComponent<PopupBaseController>();
		PV_PopupInfo.InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.INFO );
	}

	public override void	OpenPanel( POPUP_TYPE type )
	{
		// Open requests are ignored while a close is underway, and the stored type is set to INFO
		// whatever type is passed.
		if ( GL_IsClosing ){	return;}

		GL_PopupType	= POPUP_TYPE.INFO;

		gameObject.SetActive( true );
		GL_MyGroup.alpha	= 0.0f;

		PV_PopupInfo.OpenPopupPanel( type );
	}

	public override void	FinishPanel()
	{
		GL_IsClosing	= false;
		GL_PopupType	= POPUP_TYPE.NONE;

		GL_MyGroup.alpha	= 0.0f;
		gameObject.SetActive( false );
	}

	public override void ClosePanel()
	{
		PV_PopupInfo.ClosePopupPanel();
	}
}
