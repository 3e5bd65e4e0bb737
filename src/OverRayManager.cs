/*
 * Drives the overlay UI for the title and game screens: the play button, the ad-backed
 * double-point button, the pause button, the title logo, the chapter-select panel, and pooled
 * score and star balloons. InitOverRayManager must run before the other public methods, because it
 * wires the button listeners and the swipe and ad controllers and creates the balloon pools; later
 * calls only redo the button layout. Two full-screen images block taps: the back one covers the
 * screen behind the chapter panel, and the fore one swallows input during tweens and while a
 * chapter starts. Most show and hide steps are DOTween scale tweens from or to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class OverRayManager : MonoBehaviour {
	private const float DEF_OPEN_DURATION = 0.2f;
	private const float DEF_CLOSE_DURATION = 0.2f;
	private const float DEF_TITLE_SCALE_DURATION = 0.3f;

	public Canvas GI_MySelf;
      public RectTransform GI_LogoTop;
      public RectTransform GI_PointTop;
      public RectTransform GI_StarTop;
      public Image GI_ChapterTop;
      public Button GI_PlayButton;
	public Button GI_PlayX2Button;
	public Button GI_PauseButton;
      public Image GI_TapBackDisabler;
      public Image GI_TapForeDisabler;
      public GameObject GI_PointPrefab;
      public GameObject GI_StarPrefab;
      public Canvas GI_PopupCanvas;
      [HideInInspector]
      public GameManager GL_GameMan;
      [HideInInspector]
      public StageManager GL_StageMan;
      [HideInInspector]
      public CanvasGroup GL_CanvasGroup;
      /// <summary>
      /// Guards InitOverRayManager so listeners are added only once; a second AddListener would
      /// make each tap call its handler twice.
      /// </summary>
      bool PV_IsInit;
	LogoController PV_LogoCon;
	SwipeController PV_SwipeCon;
	/// <summary>
	/// Pools of balloon controllers; entries are never removed, and inactive ones are reused by
	/// PutPointBaloon and PutStar.
	/// </summary>
	List<PointController> PV_ArrPoint;
	List<StarController> PV_ArrStar;
	PopupManager PV_PopupMan;
	UnityAdsButtonController PV_AdsCon;

	void Start () {
		// TapPauseButton uses this popup manager; the pause button stays hidden until
		// AppearPauseButton is called.
		PV_PopupMan = GI_PopupCanvas.GetComponent <PopupManager >();
            GI_PauseButton.gameObject.SetActive(false);
	}

      public void InitOverRayManager(GameManager gman, StageManager stman) {
		// On a repeat call the play buttons are only laid out again and popped in.
		if (PV_IsInit) {
			SetLayoutPlayButton();
			return;
		}
		PV_IsInit = true;
		GL_GameMan = gman;
		GL_StageMan = stman;
		GL_CanvasGroup = gameObject.GetComponent <CanvasGroup>();

		PV_SwipeCon = GI_ChapterTop.GetComponent<SwipeController>();
		PV_SwipeCon.InitChapterSwipe(gman,this, GL_StageMan);

		// The panel starts collapsed and hidden so OpenChapterPanel can grow it from zero.
		GI_ChapterTop.rectTransform.localScale = Vector3.zero;
		GI_ChapterTop.gameObject.SetActive(false);

		PV_LogoCon = GI_LogoTop.GetComponent <LogoController>();

		GI_PlayButton.onClick.AddListener(TapPlayButton);

		PV_AdsCon = GI_PlayX2Button.GetComponent <UnityAdsButtonController>();
		// The movie button gets the tap handler, the finish handler, and FailedMovieHandler for
		// both remaining callbacks, so either failure path returns to the title.
		PV_AdsCon.InitMovieButton(TapPlayX2Button, FinishMovieHandler, FailedMovieHandler, FailedMovieHandler);

		SetLayoutPlayButton();
	
		// Zero scale lets AppearPauseButton's tween grow it into view.
		GI_PauseButton.transform.localScale = Vector3.zero;
		GI_PauseButton.onClick.AddListener(TapPauseButton);
		GI_PauseButton.gameObject.SetActive(false);

	// ポイント吹き出し
		PV_ArrPoint = new List<PointController>();

	// ステージクリア星
		PV_ArrStar = new List<StarController>();
      }

	/// <summary>
	/// When GL_TutorFlag is set, the play button sits at x = -176 and the double-point button at x
	/// = 176, side by side. When it is clear, the play button is centred at x = 0 and the
	/// double-point button is hidden and zeroed. Both paths end by popping the buttons in.
	/// </summary>
	void SetLayoutPlayButton() {
		if (GL_GameMan.GL_Prefs.GL_TutorFlag) {
			Vector3 temp = GI_PlayButton.transform.localPosition;
			temp.x = -176f;
			GI_PlayButton.transform.localPosition = temp;

			temp = GI_PlayX2Button.transform.localPosition;
			temp.x = 176f;
			GI_PlayX2Button.transform.localPosition = temp;
			GI_PlayX2Button.gameObject.SetActive(true);
			GI_PlayX2Button.transform.localScale = Vector3.one;
		} else {
			Vector3 temp = GI_PlayButton.transform.localPosition;
			temp.x = 0;
			GI_PlayButton.transform.localPosition = temp;
			
			GI_PlayX2Button.gameObject.SetActive(false);
			GI_PlayX2Button.transform.localScale = Vector3.zero;
		}
		AppearMainButton();
	}


	// 外部コール系

	public void AppearMainButton() {
		// The double-point button is animated only while active, so it stays hidden in the
		// single-button layout.
		GI_PauseButton.gameObject.SetActive (false);
		GI_PlayButton.transform.localScale = Vector3.zero;
		GI_PlayButton.transform.DOScale(1f, DEF_OPEN_DURATION);
		if (GI_PlayX2Button.gameObject.activeSelf) {
			GI_PlayX2Button.transform.localScale = Vector3.zero;
			GI_PlayX2Button.transform.DOScale(1f, DEF_OPEN_DURATION);
		}
	}


      public void UpdateChapter(GameManager gman) {
            // Re-runs the swipe controller's init with the given game manager, reusing the stage
            // manager stored at init.
            PV_SwipeCon.InitChapterSwipe(gman, this, GL_StageMan);
      }

	public void StartLogoAnimation() {
		GI_LogoTop.gameObject.SetActive(true);
		GI_LogoTop.localScale = Vector3.zero;
		GI_LogoTop.DOScale(1f, DEF_TITLE_SCALE_DURATION);
		PV_LogoCon.ExecTitleAnimation();
	}

      public void HideTitleLogo() {
		// The logo is deactivated only after the 0.3 s shrink ends, so it stays visible while it
		// shrinks.
		GI_LogoTop.DOScale(0f, DEF_TITLE_SCALE_DURATION).OnComplete(delegate () {
			GI_LogoTop.gameObject.SetActive(false);
		});
	}

	public bool CheckChapterEnable() {
		return GI_ChapterTop.gameObject.activeSelf;
	}

	public void OpenChapterPanel() {
		SoundPlayer.PlaySE(SOUND_TYPE.PopupOpen);

		// The fore blocker and the disabled swipe stop input until the 0.2 s grow completes; after
		// that only the fore blocker is dropped, and the back one stays up.
		GI_TapBackDisabler.gameObject.SetActive (true);
		GI_TapForeDisabler.gameObject.SetActive (true);
		GI_ChapterTop.gameObject.SetActive (true);
		PV_SwipeCon.SetEnable (false);
		GI_ChapterTop.rectTransform.localScale = Vector3.zero;
		GI_ChapterTop.rectTransform.DOScale(Vector3.one, DEF_OPEN_DURATION).OnComplete(delegate() {
			GI_TapForeDisabler.gameObject.SetActive(false);
			PV_SwipeCon.SetEnable(true);
		});
	}

	public void CloseChapterPanel(bool playactive) {
		// Closing a panel that is not shown does nothing, so CloseChapterSelectPanel is reached
		// only from an open panel.
		if (GI_ChapterTop.gameObject.activeSelf == false) {
			return;
		}
		
		GI_TapForeDisabler.gameObject.SetActive (true);
		PV_SwipeCon.SetEnable (false);
		// The back blocker fades out alongside the shrink. Its colour is reset to black at 0.65
		// alpha in the callback so that the next open shows it again.
		GI_TapBackDisabler.DOFade(0, DEF_CLOSE_DURATION);
		GI_ChapterTop.rectTransform.DOScale(Vector3.zero, DEF_CLOSE_DURATION).OnComplete(delegate() {
			GI_TapBackDisabler.color = new Color(0f,0f,0f,0.65f);
			GI_TapForeDisabler.gameObject.SetActive(false);
			GI_TapBackDisabler.gameObject.SetActive(false);
			GI_ChapterTop.gameObject.SetActive(false);
			GL_GameMan.CloseChapterSelectPanel();
		});
	}

	void TapPlayX2Button() {
		// Blocks taps while the ad runs; FinishMovieHandler's delayed EnableForeTap or
		// FailedMovieHandler lifts the block.
		GI_TapForeDisabler.gameObject.SetActive (true);
		CommonData.SendTrackEvent(TRACK_TYPE.VIEW_ADS_POINT);
	}
	public void FinishMovieHandler() {
		// Sets GL_CurrentChapter on the prefs object directly, not through SetPrefsCurrentChapter
		// as TapPlayButton does. Taps are re-enabled 0.2 s after the chapter starts.
		GL_GameMan.GL_ViewedDoublePointAd = true;
		GL_GameMan.GL_Prefs.GL_CurrentChapter = CHAPTER_ID.GAME;
		GL_GameMan.StartChapter();
		Invoke("EnableForeTap", DEF_OPEN_DURATION);
	}
	public void FailedMovieHandler() {
		GI_TapForeDisabler.gameObject.SetActive (false);
		GL_GameMan.InitAndAppearTitle (true);
	}


	void TapPlayButton() {
            // Cleared so a normal play does not carry over the flag from an earlier ad.
            GL_GameMan.GL_ViewedDoublePointAd = false;
		GI_TapForeDisabler.gameObject.SetActive (true);
		// With GL_TutorFlag set, play goes to GAME; otherwise it starts at TUTOR_BIT_2. Each
		// branch sends its own track event.
		if (GL_GameMan.GL_Prefs.GL_TutorFlag) {
			GL_GameMan.GL_Prefs.SetPrefsCurrentChapter (CHAPTER_ID.GAME);
			CommonData.SendTrackEvent(TRACK_TYPE.GAME_PLAY_COUNT);
		} else {
			GL_GameMan.GL_Prefs.SetPrefsCurrentChapter (CHAPTER_ID.TUTOR_BIT_2);
			CommonData.SendTrackEvent(TRACK_TYPE.TUTOR_PLAY_COUNT);
		}
		GL_GameMan.StartChapter();
		// EnableForeTap is reached only by name through Invoke, so renaming it silently breaks the
		// unblock.
		Invoke("EnableForeTap", DEF_OPEN_DURATION);
	}

	void EnableForeTap() {
		GI_TapForeDisabler.gameObject.SetActive (false);
	}

      public bool CheckPauseEnable() {
		return GI_PauseButton.gameObject.activeSelf;
      }

 	public void TapPauseButton() {
		// For the PAUSE type, PopupBaseController sets Time.timeScale to 0 once the popup is open.
		PV_PopupMan.OpenPanel (POPUP_TYPE.PAUSE);
            GL_GameMan.GL_MusicMan.pauseMusic();
		SoundPlayer.StopLockOnSound();
      }
	
	public void AppearPlayButton() {
		// SetLayoutPlayButton already pops the buttons in from zero; these tweens also target full
		// scale, including the double-point button while it is inactive.
		SetLayoutPlayButton();
		GI_PlayButton.transform.DOScale (Vector3.one, DEF_OPEN_DURATION);
		GI_PlayX2Button.transform.DOScale (Vector3.one, DEF_OPEN_DURATION);
	}
	public void HidePlayButton() {
		// Only shrinks; both buttons stay active.
		GI_PlayButton.transform.DOScale (Vector3.zero, DEF_OPEN_DURATION);
		GI_PlayX2Button.transform.DOScale (Vector3.zero, DEF_OPEN_DURATION);
	}

	public void AppearPauseButton() {
		GI_PauseButton.gameObject.SetActive (true);
		GI_PauseButton.transform.DOScale (Vector3.one, DEF_OPEN_DURATION);
	}
	public void HidePauseButton() {
		// Only shrinks; the object stays active, so CheckPauseEnable returns true until
		// AppearMainButton deactivates it.
		GI_PauseButton.transform.DOScale (Vector3.zero, DEF_OPEN_DURATION);
	}

// ポイント吹き出し
	public void PutPointBaloon(Vector3 ball_pos, int point) {
		// Reuses the first inactive balloon, which PointController deactivates at the end of its
		// fade. A new one is instantiated and added only when all are busy, so the pool grows to
		// the peak number shown at once.
		for (int i = 0; i < PV_ArrPoint.Count; i++) {
			if (PV_ArrPoint[i].gameObject.activeSelf == false) {
				PV_ArrPoint[i].gameObject.SetActive(true);
				PV_ArrPoint[i].AppearPointBaloon(ball_pos, point);
				return;
			}
		}
		// 該当なし
		GameObject plus = Instantiate(GI_PointPrefab);
		// Passing false keeps the prefab's local layout under the new parent.
		plus.transform.SetParent(GI_PointTop.transform, false);
		PointController cont = plus.GetComponent <PointController>();
		cont.AppearPointBaloon(ball_pos, point);

		PV_ArrPoint.Add(cont);
	}

	// ステージクリア星
	public void PutStar(Vector3 ball_pos, int point) {
		// Same pooling as PutPointBaloon, using inactive stars under GI_StarTop.
		for (int i = 0; i < PV_ArrStar.Count; i++) {
			if (PV_ArrStar[i].gameObject.activeSelf == false) {
				PV_ArrStar[i].gameObject.SetActive(true);
				PV_ArrStar[i].AppearStarBaloon(ball_pos, point, GL_GameMan, false);
				return;
			}
		}
		// 該当なし
		GameObject star = Instantiate(GI_StarPrefab);
		star.transform.SetParent(GI_StarTop.transform, false);
		StarController cont = star.GetComponent <StarController>();
		cont.AppearStarBaloon(ball_pos, point, GL_GameMan, false);

		PV_ArrStar.Add(cont);
	}
	public void DestroyStars() {
		// Runs over every pooled star, active or not.
		for (int i = 0; i < PV_ArrStar.Count; i++) {
			PV_ArrStar[i].DestroyStar();
		}
	}
	public void ShrinkStars() {
		for (int i = 0; i < PV_ArrStar.Count; i++) {
			PV_ArrStar[i].ShrinkStar();
		}
	}
}
