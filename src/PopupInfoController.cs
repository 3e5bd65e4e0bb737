/*
 * Shows one of four legal texts in a scrolling popup and lets the player switch between them with
 * four tab buttons. InitPanelType wires the buttons and the scroll listener. SetPanelContents
 * locks scrolling and loads the text type chosen on the InfoManager found on the popup manager.
 * SetLegalText sets the tab sprites, the localizer key and the scroll position. The scroll stays
 * pinned to the top until OpenCompleteHandler clears the lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupInfoController : PopupBaseController {
	public ScrollRect	GI_ScrollView;
	public Button		GI_CloseButton;
	public Button		GI_LicenseButton;
	public Button		GI_PrivacyButton;
	public Button		GI_CopyrightButton;
	public Button		GI_TransactButton;
	public Text			GI_LegalText;
	public Image		GI_SunbirdImage;
	public Sprite		GI_ButtonON;
	public Sprite		GI_ButtonOFF;

	/// <summary>
	/// Last legal type shown, kept in step by SetLegalText.
	/// </summary>
	private LEGAL_TYPE	PV_CurrentType;
	/// <summary>
	/// While true, every scroll change snaps the view back to the top; starts true so an unopened
	/// panel is pinned.
	/// </summary>
	private bool		PV_IsScrollLock			= true;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}
	public override void InitPanelType(){
		GI_CloseButton.onClick.AddListener(TapCloseButton);
		GI_LicenseButton.onClick.AddListener(TapLicenseButton);
		GI_PrivacyButton.onClick.AddListener(TapPrivacyButton);
		GI_CopyrightButton.onClick.AddListener(TapCopyrightButton);
		GI_TransactButton.onClick.AddListener(TapTransactButton);
		GI_ScrollView.onValueChanged.AddListener(ChangeScrollPosition);
	}
	public override void SetPanelContents(){
		// The lock is set again on each open, so the text cannot scroll while the opening runs;
		// OpenCompleteHandler releases it.
		PV_IsScrollLock	= true;
		PV_CurrentType	= GL_PopupMan.GetComponent<InfoManager>().GL_LegalType;
		SetLegalText(PV_CurrentType);
	}

	//*************************************************************************
	//	Behavior
	//*************************************************************************
	public void TapCloseButton(){
		ClosePopupPanel();
	}
	void TapLicenseButton(){
		SetLegalText(LEGAL_TYPE.LICENSE);
	}
	void TapPrivacyButton(){
		SetLegalText(LEGAL_TYPE.PRIVACY);
	}
	void TapCopyrightButton(){
		SetLegalText(LEGAL_TYPE.COPYRIGHT);
	}
	void TapTransactButton(){
		SetLegalText(LEGAL_TYPE.TRANSACT);
	}

	//*************************************************************************
	//	Functions
	//*************************************************************************
	void SetLegalText(LEGAL_TYPE type){
		GI_SunbirdImage.gameObject.SetActive(false);
		GI_LicenseButton.GetComponent<Image>().sprite	= GI_ButtonOFF;
		GI_PrivacyButton.GetComponent<Image>().sprite	= GI_ButtonOFF;
		GI_CopyrightButton.GetComponent<Image>().sprite	= GI_ButtonOFF;
		GI_TransactButton.GetComponent<Image>().sprite	= GI_ButtonOFF;
		PV_CurrentType = type;
		TextLocalizer localize	= GI_LegalText.GetComponent<TextLocalizer>();
		// Only the PRIVACY and TRANSACT cases set this back to true.
		localize.GI_FileByPlatform = false;
		switch(type){
			case LEGAL_TYPE.LICENSE  :
				GI_LicenseButton.GetComponent<Image>().sprite	= GI_ButtonON;
				localize.GI_Item								= "LICENSE";
				break;
			case LEGAL_TYPE.PRIVACY  :
				GI_PrivacyButton.GetComponent<Image>().sprite	= GI_ButtonON;
				localize.GI_Item								= "PRIVACY";
				localize.GI_FileByPlatform						= true;
				break;
			case LEGAL_TYPE.COPYRIGHT:
				GI_SunbirdImage.gameObject.SetActive(true);
				GI_CopyrightButton.GetComponent<Image>().sprite	= GI_ButtonON;
				localize.GI_Item								= "COPYRIGHT";
				break;
			case LEGAL_TYPE.TRANSACT :
				GI_TransactButton.GetComponent<Image>().sprite	= GI_ButtonON;
				localize.GI_Item								= "TRANSACT";
				localize.GI_FileByPlatform						= true;
				break;
		}
		// The text is rebuilt only after the key and platform flag are both set.
		localize.SetLocalizeText();
		// StopMovement cancels scroll inertia, so the new text is not carried off the top
		// position; 1 is the top of a vertical ScrollRect.
		GI_ScrollView.StopMovement();
		GI_ScrollView.verticalNormalizedPosition	= 1f;
	}

	public override void OpenCompleteHandler(){
		PV_IsScrollLock	= false;
	}
	/// <summary>
	/// Listener for every scroll change; it has no effect once the lock is cleared.
	/// </summary>
	public void ChangeScrollPosition(Vector2 value){
		if(PV_IsScrollLock){
			GI_ScrollView.StopMovement();
			GI_ScrollView.verticalNormalizedPosition	= 1f;
		}
	}
}
