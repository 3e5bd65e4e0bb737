/*
 * Shows one floating score balloon at a ball's screen position. It sets the text and position,
 * then a coroutine pops the balloon in, fades the effect image, waits, and grows and fades the
 * balloon before deactivating it, which returns it to OverRayManager's pool.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class PointController : MonoBehaviour {
	protected const float		DEF_OPEN_DURATION = 0.2f;
	protected const float		DEF_CLOSE_DURATION = 0.2f;

	// インスペクター参照
	public Image GI_BackPanel;
	public Image GI_Effect;
	public Text GI_PointText;

	void Start () {
	}

	public void AppearPointBaloon(Vector3 ball_pos, int point) {
		GI_PointText.text = point.ToString ();
		// Converts the world position to screen pixels through the main camera and assigns it as
		// the RectTransform's world position.
		Vector3 screenpos = RectTransformUtility.WorldToScreenPoint (Camera.main, ball_pos);
		GetComponent <RectTransform>().position = screenpos;
		StartCoroutine(StartPointAnimation(screenpos));
	}

	IEnumerator StartPointAnimation(Vector3 point_pos) {
		Image panel = gameObject.GetComponent<Image>();
		panel.rectTransform.localScale = Vector3.zero;
		panel.rectTransform.DOScale (Vector3.one, DEF_OPEN_DURATION);
		// Alpha goes back to 1 because a reused balloon's last fade left it at 0.
		Color col = GI_Effect.color;
		col.a = 1f;
		GI_Effect.color = col;
		GI_Effect.DOFade (0, DEF_OPEN_DURATION).SetDelay (0.05f).SetEase (Ease.InQuad);
	// アセットのアニメーション問題の為、処理遅延
		yield return new WaitForSeconds(0.3f);
		// The balloon grows to 1.5 on x and y while its CanvasGroup fades out over 0.2 s.
		panel.rectTransform.DOScale (new Vector3(1.5f,1.5f,0), DEF_CLOSE_DURATION);
		CanvasGroup cg = gameObject.GetComponent<CanvasGroup>();
		cg.DOFade (0, DEF_CLOSE_DURATION).OnComplete(delegate() {
			gameObject.SetActive(false);
			// Alpha is restored after deactivation so the next reuse starts fully visible.
			cg.alpha = 1f;
		});
	}
}
