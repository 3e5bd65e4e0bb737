/*
 * Base for popup panels. InitPanel is called once per panel, then OpenPopupPanel and
 * ClosePopupPanel show and hide it with a scale-and-fade tween. Subclasses override InitPanelType,
 * SetPanelContents, OpenPanelHandler and OpenCompleteHandler to hook into setup, each open,
 * animation start and animation end. The popup manager's GI_TapForeDisabler blocks input during
 * tweens. PAUSE, WARN_STEALTH and WARN_HEXA popups also set Time.timeScale to 0 once fully open.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class PopupBaseController : MonoBehaviour {

protected const float		DEF_OPEN_DURATION = 0.2f;
protected const float		DEF_CLOSE_DURATION = 0.2f;

[HideInInspector]
public SceneBase			GL_SceneMan;
[HideInInspector]
public PlayerPrefsManager	GL_Prefs;
[HideInInspector]
public PopupManager			GL_PopupMan;
[HideInInspector]
public CanvasGroup			GL_CanvasGroup;
[HideInInspector]
public POPUP_TYPE			GL_PopupType;

/// <summary>
/// When set, OpenPopupPanel waits GL_OpenDelayTime seconds before animating.
/// </summary>
[HideInInspector]
public bool				GL_IsOpenDelay;
[HideInInspector]
public float			GL_OpenDelayTime;

	bool					PV_IsInit;
	
	void Start () {
	}

/// <summary>
/// 外部から初期化(Initialize)
/// </summary>
/// <param name="sceneman">Sceneman.</param>
/// <param name="prefs">Prefs.</param>
/// <param name="popupman">Popupman.</param>
/// <param name="type">Type.</param>
public void InitPanel(SceneBase sceneman, PlayerPrefsManager prefs, PopupManager popupman, CanvasGroup cg, POPUP_TYPE type) {
	// References are refreshed on every call, but the setup below runs only on the first.
	GL_SceneMan = sceneman;
	GL_Prefs = prefs;
	GL_PopupMan = popupman;
	GL_CanvasGroup = cg;
	GL_PopupType = type;
	if (PV_IsInit) {
		return;
	}
	PV_IsInit = true;
	InitPanelType();
	SetPanelContents();
	// Panels start hidden until OpenPopupPanel.
	gameObject.SetActive(false);
}
// 継承クラス対応用
public virtual void InitPanelType() {
}


// 継承クラス対応用
public virtual void SetPanelContents() {
}


/// <summary>
/// Opens the popup panel
/// </summary>
public void OpenPopupPanel(POPUP_TYPE type) {
	// Contents are refreshed before each open. Alpha 0 keeps the active panel invisible during any
	// delay.
	SetPanelContents();
	GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(true);
	gameObject.SetActive(true);
	GL_CanvasGroup.alpha = 0;
	if (GL_IsOpenDelay) {
		// Invoke can call only parameterless methods, so the delayed path uses the overload that
		// tweens over the full 0.2 s for every type and checks GL_PopupType instead of the
		// argument.
		Invoke("OpenPanelAnimation", GL_OpenDelayTime);
	} else {
		OpenPanelAnimation(type);
	}
}


/// <summary>
/// ポップアップパネルを開くアニメーション
/// 座標移動のセットは、キャンバスのサイズが変わる関係から、位置が微妙にずれてしまう為、現状ではやめています。
/// </summary>
void OpenPanelAnimation() {
	OpenPanelHandler();
	SoundPlayer.PlaySE(SOUND_TYPE.PopupOpen);
	Image panel = gameObject.GetComponent<Image>();
	panel.rectTransform.localScale = Vector3.zero;
	panel.rectTransform.DOScale (Vector3.one, DEF_OPEN_DURATION);
	GL_CanvasGroup.DOFade (1, DEF_OPEN_DURATION).OnComplete(delegate() {
		OpenCompleteHandler();
		GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(false);
		if ((GL_PopupType == POPUP_TYPE.PAUSE) ||(GL_PopupType == POPUP_TYPE.WARN_STEALTH) ||(GL_PopupType == POPUP_TYPE.WARN_HEXA)) {
			Time.timeScale = 0;
		}
	});
}
// 各パネルに個別の追加処理がある場合、
public virtual void OpenPanelHandler() {
}

// ポップアップパネルを開くアニメーション（一部の種別は即時表示し、時間を止める）
void OpenPanelAnimation(POPUP_TYPE type) {
	OpenPanelHandler();
	SoundPlayer.PlaySE(SOUND_TYPE.PopupOpen);
	Image panel = gameObject.GetComponent<Image>();
	panel.rectTransform.localScale = Vector3.zero;

	float duration = DEF_OPEN_DURATION;
	// These three types open instantly, with duration 0, and stop time as soon as the tween
	// completes.
	if ((type == POPUP_TYPE.PAUSE) ||(type == POPUP_TYPE.WARN_STEALTH) ||(type == POPUP_TYPE.WARN_HEXA)) {
		duration = 0;
	}

	panel.rectTransform.DOScale (Vector3.one, duration);
	GL_CanvasGroup.DOFade (1, duration).OnComplete(delegate() {
		OpenCompleteHandler();
		GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(false);
		if ((type == POPUP_TYPE.PAUSE) ||(type == POPUP_TYPE.WARN_STEALTH) ||(type == POPUP_TYPE.WARN_HEXA)) {
			Time.timeScale = 0;
		}
	});
}

// オープンアニメーション終了ハンドリング（外部から使用する為に、 virtual 化）
public virtual void OpenCompleteHandler() {
}

/// <summary>
/// Closes the popup panel
/// </summary>
public void ClosePopupPanel() {
	// The manager's GL_IsClosing is set first. FinishPanel runs only after the 0.2 s fade, once
	// the panel is inactive and input is unblocked.
	GL_PopupMan.GL_IsClosing = true;
	GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(true);
	Image panel = gameObject.GetComponent<Image>();
	panel.rectTransform.DOScale (Vector3.zero, DEF_CLOSE_DURATION);
	GL_CanvasGroup.DOFade (0, DEF_CLOSE_DURATION).OnComplete(delegate() {
		gameObject.SetActive(false);
		GL_PopupMan.GI_TapForeDisabler.gameObject.SetActive(false);
		GL_PopupMan.FinishPanel();
	});
}
}
