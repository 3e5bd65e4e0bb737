/*
 * Fades the main logo in and then pulses it. ExecTitleAnimation hides the logo and starts a
 * coroutine that makes it transparent, waits 0.1 seconds, shows it, waits a frame, fades it in
 * over 0.5 seconds, waits 0.6 seconds and then scales it to 1.05 and back every 2 seconds without
 * end.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class LogoController : MonoBehaviour {

	private const float DEF_FADEIN_DURATION = 0.5f;
	private const float DEF_WAIT_DURATION = 2.5f;
	private const float DEF_FADEOUT_DURATION = 0.6f;

	public Image GI_MainLogo;

	private void Start()
	{
	}

	public void ExecTitleAnimation()
	{
		this.GI_MainLogo.gameObject.SetActive (false);
		this.StartCoroutine (this.TitleLogoAnimation());
	}

	IEnumerator TitleLogoAnimation()
	{
		// Alpha drops to zero while the logo is still inactive, so activating it does not flash at
		// full opacity.
		GI_MainLogo.DOFade(0, 0.01f);
		yield return new WaitForSeconds(0.1f);
		this.GI_MainLogo.gameObject.SetActive (true);
		yield return null;
		GI_MainLogo.DOFade(1, DEF_FADEIN_DURATION);
		yield return new WaitForSeconds(DEF_FADEOUT_DURATION);
		this.GI_MainLogo.rectTransform.DOScale (1.05f, 2f).SetEase (Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
	}

}
