/*
 * Owns a fixed table of popup panels and shows at most one at a time on a shared CanvasGroup.
 * InitPopup must run before any other call; it builds the table once and binds each panel to its
 * POPUP_TYPE. OpenPanel finds the panel by type and opens it, ClosePanel asks the current panel to
 * close, and FinishPanel hides the manager. A request that arrives while a close is in progress is
 * held in PV_NextPopupType and opened by FinishPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class PopupManager : MonoBehaviour {
	public Image		GI_ConfigPanel;
	public Image		GI_RemoveAdsPanel;
	public Image		GI_ExitPanel;
	public Image		GI_PowerUpPanel;
	public Image		GI_GameOverPanel;
	public Image		GI_HowToPanel;
	public Image		GI_TutorEndPanel;
	public Image		GI_ReviewPanel;
	public Image		GI_DoublePointPanel;
	public Image		GI_PausePanel;
	public Image		GI_BonusPanel;
	public Image		GI_StealthPanel;
	public Image		GI_HexaPanel;
	public Image		GI_TapBackDisabler;
	public Image		GI_TapForeDisabler;

	[HideInInspector]	public SceneBase			GL_SceneMan;
	[HideInInspector]	public PlayerPrefsManager	GL_Prefs;
	[HideInInspector]	public CanvasGroup			GL_MyGroup;
	/// <summary>
	/// Read by OpenPanel and cleared by FinishPanel; nothing in this class sets it to true.
	/// </summary>
	[HideInInspector]	public bool					GL_IsClosing;
	[HideInInspector]	public POPUP_TYPE			GL_PopupType;
	[HideInInspector]	public PopupPauseController	GL_PauseCon;

	private bool					PV_IsInit;
	private PopupBaseController		PV_CurrentPanel;
	private PopupBaseController[]	PV_Popup;
	/// <summary>
	/// Single slot for a deferred request, so a later request during a close replaces an earlier
	/// one.
	/// </summary>
	private POPUP_TYPE				PV_NextPopupType;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}
	/// <summary>
	/// The type fields and current panel are reset on every call. The CanvasGroup lookup and the
	/// panel table are built only on the first call.
	/// </summary>
	public virtual void InitPopup(SceneBase sceneman, PlayerPrefsManager prefs){
		GL_SceneMan				= sceneman;
		GL_Prefs				= prefs;
		GL_PopupType			= POPUP_TYPE.NONE;
		PV_NextPopupType		= POPUP_TYPE.NONE;
		PV_CurrentPanel			= null;
		if(PV_IsInit){
			return;
		}

		PV_IsInit				= true;
		GL_MyGroup				= this.gameObject.GetComponent<CanvasGroup>();
		GL_MyGroup.alpha		= 0f;
		this.gameObject.SetActive(false);

		// Twelve slots; the power-up panel is not in this table.
		PV_Popup	= new PopupBaseController[12];
		PV_Popup[0]	= GI_ConfigPanel.GetComponent<PopupBaseController>();
		PV_Popup[1]	= GI_RemoveAdsPanel.GetComponent<PopupBaseController>();
		PV_Popup[2]	= GI_ExitPanel.GetComponent<PopupBaseController>();
		PV_Popup[3]	= GI_GameOverPanel.GetComponent<PopupBaseController>();
		PV_Popup[4]	= GI_HowToPanel.GetComponent<PopupBaseController>();
		PV_Popup[5]	= GI_TutorEndPanel.GetComponent<PopupBaseController>();
		PV_Popup[6]	= GI_ReviewPanel.GetComponent<PopupBaseController>();
		PV_Popup[7]	= GI_DoublePointPanel.GetComponent<PopupBaseController>();
		PV_Popup[8]	= GI_PausePanel.GetComponent<PopupBaseController>();
		PV_Popup[9]	= GI_BonusPanel.GetComponent<PopupBaseController>();
		PV_Popup[10]= GI_StealthPanel.GetComponent<PopupBaseController>();
		PV_Popup[11]= GI_HexaPanel.GetComponent<PopupBaseController>();
		PV_Popup[0].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.CONFIG		);
		PV_Popup[1].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.REMOVE_ADS	);
		PV_Popup[2].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.EXIT			);
		PV_Popup[3].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.GAME_OVER	);
		PV_Popup[4].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.HOW_TO		);
		PV_Popup[5].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.TUTOR_END	);
		PV_Popup[6].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.REVIEW		);
		PV_Popup[7].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.DOUBLE_POINT	);
		PV_Popup[8].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.PAUSE		);
		PV_Popup[9].InitPanel( GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.BONUS		);
		PV_Popup[10].InitPanel(GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.WARN_STEALTH);
		PV_Popup[11].InitPanel(GL_SceneMan, GL_Prefs, this, GL_MyGroup, POPUP_TYPE.WARN_HEXA);

		GL_PauseCon	= GI_PausePanel.GetComponent<PopupPauseController>();
	}

	//*************************************************************************
	//	Behavior
	//*************************************************************************
	public virtual void OpenPanel(POPUP_TYPE type){
		// While a panel is closing, the request is stored rather than opened; FinishPanel opens it
		// once the close ends.
		if(GL_IsClosing){
			PV_NextPopupType	= type;
			return;
		}
		GL_PopupType			= type;
		PV_NextPopupType		= POPUP_TYPE.NONE;

		this.gameObject.SetActive(true);
		// Alpha is zeroed on each open.
		GL_MyGroup.alpha		= 0f;
		// Linear search over all slots. If more than one panel had this type, each would be opened
		// and the last would stay current. If none matches, PV_CurrentPanel keeps its old value.
		for(int i=0; i<PV_Popup.Length; i++){
			if(PV_Popup[i].GL_PopupType == type){
				PV_CurrentPanel	= PV_Popup[i];
				PV_CurrentPanel.OpenPopupPanel(type);
			}
		}
	}
	/// <summary>
	/// Clears the closing flag before opening any queued type. Otherwise OpenPanel would just queue
	/// it again.
	/// </summary>
	public virtual void FinishPanel(){
		GL_IsClosing		= false;
		GL_PopupType		= POPUP_TYPE.NONE;
		PV_CurrentPanel		= null;
		GL_MyGroup.alpha	= 0f;
		this.gameObject.SetActive(false);
		if(PV_NextPopupType != POPUP_TYPE.NONE){
			Debug.Log("NextPanel["+PV_NextPopupType+"]");
			OpenPanel(PV_NextPopupType);
		}
	}
	/// <summary>
	/// Needs an open panel; PV_CurrentPanel is null after InitPopup or FinishPanel.
	/// </summary>
	public virtual void ClosePanel(){
		PV_CurrentPanel.ClosePopupPanel();
	}
}
