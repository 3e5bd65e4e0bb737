/*
 * Power-up shop popup for two upgrades, missile speed and lock-on count, paid with the star total
 * held by the game manager. InitPanelType sets the current and next-level icons from saved prefs.
 * SetPanelContents refreshes levels, prices and stars, and hides an upgrade's controls when no
 * next price exists (-1). Each tap checks the star total, deducts the price and saves both the
 * total and the new level. It then updates the icons, plays a burst effect on the button and
 * refreshes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TextFx;

public class PopupPowController : PopupBaseController {
	public Button		GI_CloseButton;
	public Button		GI_SpeedUpButton;
	public Button		GI_LockonUpButton;
	public Text			GI_PointText;
	public Text			GI_StarText;
	public Text			GI_SpeedLevNow;
	public Text			GI_SpeedLevUp;
	public Text			GI_SpeedPrice;
	public Text			GI_LockonLevNow;
	public Text			GI_LockonLevUp;
	public Text			GI_LockonPrice;
	public GameManager	GI_GameMan;

	public GameObject	GI_SpeedIconNow;
	public GameObject	GI_SpeedIconUp;
	public GameObject	GI_LockOnIconNow;
	public GameObject	GI_LockOnIconUp;

	private int				PV_SpeedPrice;
	private int				PV_LockonPrice;
	/// <summary>
	/// Set only in the tap handlers, once the level just bought has no next price.
	/// </summary>
	private bool			MaxSpeedReached;
	private bool			MaxLockOnReached;

	/// <summary>
	/// Ensures the effect children are hidden only on the first SetPanelContents.
	/// </summary>
	private bool			PV_IsSeqInit;
	private Sequence		PV_EffectSeqSpeed;
	private Sequence		PV_EffectSeqLockon;

	//*************************************************************************
	//	Initialize
	//*************************************************************************
	void Start(){
	}
	public override void InitPanelType(){
		GI_CloseButton.onClick.AddListener(TapCloseButton);
		GI_SpeedUpButton.onClick.AddListener(TapSpeedUpButton);
		GI_LockonUpButton.onClick.AddListener(TapLockOnUpButton);

		GI_SpeedIconNow.GetComponent<SpeedIconController>().SetMissileSpeed(GL_Prefs.GL_MissileSpeed);
		GI_LockOnIconNow.GetComponent<LockOnIconController>().SetLockOn(GL_Prefs.GL_LockOnCount);

		// A next price of -1 marks the top level, so the next-level icon is hidden rather than set
		// past it.
		if(CommonConsts.GetNextMissilePrice(GL_Prefs.GL_MissileSpeed) != -1){
			GI_SpeedIconUp.GetComponent<SpeedIconController>().SetMissileSpeed(GL_Prefs.GL_MissileSpeed + 1);
		}else{
			GI_SpeedIconUp.SetActive(false);
		}
		if(CommonConsts.GetNextLockonPrice(GL_Prefs.GL_LockOnCount) != -1){
			GI_LockOnIconUp.GetComponent<LockOnIconController>().SetLockOn(GL_Prefs.GL_LockOnCount + 1);
		}else{
			GI_LockOnIconUp.SetActive(false);
		}
	}
	public override void SetPanelContents(){
		string text			= GI_GameMan.GI_TotalStar.ToString();
		GI_StarText.text	= GI_PointText.text	= text;

		int speedLev		= GL_Prefs.GL_MissileSpeed;
		// Speed is stored 0-based but shown 1-based: a stored 0 reads "LEV 1" with "LEV 2" next.
		// Lock-on below is shown as stored.
		GI_SpeedLevNow.text	= "LEV " + (speedLev+1).ToString();
		GI_SpeedLevUp.text	= "LEV " + (speedLev+2).ToString();
		PV_SpeedPrice		= CommonConsts.GetNextMissilePrice(speedLev);
		// A negative price means the maximum level. The next level, price and buy button are
		// hidden, and the stored price stays negative.
		if(PV_SpeedPrice < 0){
			GI_SpeedLevUp.gameObject.SetActive(false);
			GI_SpeedPrice.gameObject.SetActive(false);
			GI_SpeedUpButton.gameObject.SetActive(false);
		}else{
			GI_SpeedPrice.text	= PV_SpeedPrice.ToString();
		}

		int lockonLev		= GL_Prefs.GL_LockOnCount;
		GI_LockonLevNow.text= "LEV " + lockonLev.ToString();
		GI_LockonLevUp.text	= "LEV " + (lockonLev+1).ToString();
		PV_LockonPrice		= CommonConsts.GetNextLockonPrice(lockonLev);
		if(PV_LockonPrice < 0){
			GI_LockonLevUp.gameObject.SetActive(false);
			GI_LockonPrice.gameObject.SetActive(false);
			GI_LockonUpButton.gameObject.SetActive(false);
		}else{
			GI_LockonPrice.text	= PV_LockonPrice.ToString();
		}

		if(!PV_IsSeqInit){
			PV_IsSeqInit = true;
			StartApplyAnimation(GI_SpeedUpButton, null, true);
			StartApplyAnimation(GI_LockonUpButton , null, true);
		}
	}

	//*************************************************************************
	//	Behavior
	//*************************************************************************
	public void TapCloseButton(){
		ClosePopupPanel();
	}
	void TapSpeedUpButton(){
		int speedLev	= GL_Prefs.GL_MissileSpeed;
		// This flag is set only after a purchase in this panel reaches the top level.
		if(MaxSpeedReached){
			Debug.Log("ミサイル：MAXレベル到達済");
			return;
		}

		// Example: with 500 stars and a price of 300, the purchase goes through and leaves 200,
		// which is saved at once.
		if(GI_GameMan.GI_TotalStar >= PV_SpeedPrice){
			SoundPlayer.PlaySE(SOUND_TYPE.BonusPoint);
			GI_GameMan.GI_TotalStar	-= PV_SpeedPrice;
			GL_Prefs.SetTotalPoints(GI_GameMan.GI_TotalStar);

			speedLev		+= 1;
			GL_Prefs.SetPrefsMissileSpeed(speedLev);
			CommonData.SendPowupSpeedTrackEvent(speedLev);
			GI_SpeedIconNow.GetComponent<SpeedIconController>().SetMissileSpeed(speedLev);
			StartApplyAnimation(GI_SpeedUpButton, PV_EffectSeqSpeed);

			if(CommonConsts.GetNextMissilePrice(speedLev) != -1){
				GI_SpeedIconUp.GetComponent<SpeedIconController>().SetMissileSpeed(speedLev + 1);
			}else{
				GI_SpeedIconUp.SetActive(false);
				MaxSpeedReached	= true;
			}
		}else{
			SoundPlayer.PlaySE(SOUND_TYPE.Alert);
		}
		// Runs whether or not the purchase succeeded, so texts, prices and hidden buttons match
		// the new state.
		SetPanelContents();
	}
	/// <summary>
	/// Needs child objects named "Effect" and "Effect2" under the button; if either is missing,
	/// nothing happens. With is_init it only hides both.
	/// </summary>
	public void StartApplyAnimation(Button target, Sequence effectseq, bool is_init=false){
		Transform tran01	= target.transform.Find("Effect");
		Transform tran02	= target.transform.Find("Effect2");
		if(tran01 == null || tran02 == null){
			return;
		}
		if(is_init){
			tran01.gameObject.SetActive(false);
			tran02.gameObject.SetActive(false);
			return;
		}

		tran01.gameObject.SetActive(true);
		tran02.gameObject.SetActive(true);

		Image img01		= tran01.gameObject.GetComponent<Image>();
		Image img02		= tran02.gameObject.GetComponent<Image>();
		// Scale and alpha are reset on every call, so each replay starts from 0.7 scale and full
		// opacity.
		img01.rectTransform.localScale	= new Vector3(0.7f, 0.7f, 0.7f);
		img02.rectTransform.localScale	= new Vector3(0.7f, 0.7f, 0.7f);

		Color color01	= img01.color;
		Color color02	= img02.color;
		color01.a		= 1f;
		color02.a		= 1f;
		img01.color		= color01;
		img02.color		= color02;

		// With no sequence given, a new one is built: both images grow from 0.7 to 1.4 and fade to
		// zero over 0.2 s.
		if(effectseq == null){
			effectseq	= DOTween.Sequence();
			effectseq.Append(img01.rectTransform.DOScale(1.4f, 0.2f));
			effectseq.Join(img01.DOFade(0, 0.2f)).SetEase(Ease.InQuad);
			effectseq.Join(img02.rectTransform.DOScale(1.4f, 0.2f));
			effectseq.Join(img02.DOFade(0, 0.2f)).SetEase(Ease.InQuad);
		}

		// A sequence already playing is restarted from the start. Otherwise it is played, and both
		// effect objects are hidden when it completes.
		if(effectseq.IsPlaying()){
			effectseq.Restart(true, -1f);
		}else{
			effectseq.Play().OnComplete(() => {
				tran01.gameObject.SetActive(false);
				tran02.gameObject.SetActive(false);
			});
		}
	}
	void TapLockOnUpButton(){
		int lockonLev	= GL_Prefs.GL_LockOnCount;
		if(MaxLockOnReached){
			Debug.Log("ロックオン：MAXレベル到達済");
			return;
		}

		if(GI_GameMan.GI_TotalStar >= PV_LockonPrice){
			SoundPlayer.PlaySE(SOUND_TYPE.BonusPoint);
			GI_GameMan.GI_TotalStar	-= PV_LockonPrice;
			GL_Prefs.SetTotalPoints(GI_GameMan.GI_TotalStar);

			lockonLev		+= 1;
			GL_Prefs.SetPrefsLockonCount(lockonLev);
			CommonData.SendPowupLockonTrackEvent(lockonLev);
			// The icons are advanced by one step rather than set to the saved count. Both stay in
			// step only if they matched the prefs beforehand.
			GI_LockOnIconNow.GetComponent<LockOnIconController>().AddLockOn();
			StartApplyAnimation(GI_LockonUpButton, PV_EffectSeqLockon);

			if(CommonConsts.GetNextLockonPrice(lockonLev) != -1){
				GI_LockOnIconUp.GetComponent<LockOnIconController>().AddLockOn();
			}else{
				GI_LockOnIconUp.SetActive(false);
				MaxLockOnReached	= true;
			}
		}else{
			SoundPlayer.PlaySE(SOUND_TYPE.Alert);
		}
		SetPanelContents();
	}
}
