/*
 * Runs a paged tutorial overlay. StartIntroTutorial builds or reuses one page per localized text
 * item, then fades the panel and robot sprite in over a dimming overlay and slides pages in from
 * the right. TapNextButton advances one page at a time while a tap blocker is up. The last page's
 * button calls TapCloseButton, which fades everything out, destroys the pages and returns to the
 * title. StartIntroTutorial must run first, since it sets the references the tap handlers use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Random = UnityEngine.Random;

public class IntroManager : MonoBehaviour {

  /// <summary>
  /// Horizontal page offset: a waiting page sits at +1200, the shown one at 0, and a page that has
  /// been left slides to -1200.
  /// </summary>
  const float DEF_PAGE_SCROLL_WIDTH = 1200.0f;
  const float DEF_FADE_DURATION = 0.3f;
  const float DEF_SCROLL_DURATION = 0.2f;

  public GameObject GI_BitRobo;
  public RectTransform GI_TutorTop;
  public Image GI_BackTapDisabler, GI_ForeTapDisabler;
  public GameObject GI_IntroBlockPrefab;

  public PlayerPrefsManager GI_PlayerPrefsManager;

  [HideInInspector]
  public GameManager GL_GameMan;

  [HideInInspector]
  public Canvas GL_OverRay;

  [HideInInspector]
  public MusicManager GL_MusicMan;

  [HideInInspector]
  public StarController GI_StarController;

  private CanvasGroup PV_CanvasGroup, PV_OverRayGroup;
  private BitRoboAnimeController PV_RoboCon;
  private SpriteRenderer PV_RoboRender;
  private List<RectTransform> PV_ArrPage;
  private int PV_Page;
  private string PV_TutorID;
  /// <summary>
  /// Compared with the requested type to decide whether cached pages can be reused.
  /// </summary>
  private TUTOR_TYPE PV_Type = TUTOR_TYPE.NONE;

  void Start() {
  }

  public void StartIntroTutorial( TUTOR_TYPE tutor_id, Canvas overray,
                                  GameManager gman, MusicManager musicman ) {
    PV_RoboCon = GI_BitRobo.GetComponent<BitRoboAnimeController>();
    PV_RoboRender = GI_BitRobo.GetComponent<SpriteRenderer>();
    PV_CanvasGroup = gameObject.GetComponent<CanvasGroup>();
    GL_GameMan = gman;
    GL_MusicMan = musicman;
    GL_OverRay = overray;
    PV_OverRayGroup = GL_OverRay.GetComponent<CanvasGroup>();
    PV_OverRayGroup.alpha = 1.0f;

    PV_RoboCon.InitBitRobo( null );

    // Pages built for another tutorial type are dropped so that the block below rebuilds them for
    // the new text set.
    if ( PV_Type != tutor_id && PV_ArrPage != null ) {
      PV_ArrPage.Clear();
      PV_ArrPage = null;
    }

    switch ( tutor_id ) {
    case TUTOR_TYPE.INTRODUCTION:
      PV_TutorID = "INTRO";
    break;

    case TUTOR_TYPE.TUTOR_FINISH:
      PV_TutorID = "TUTOR_FINISH";
    break;
    }

    if ( PV_ArrPage == null ) {
      PV_ArrPage = new List<RectTransform>();
      // One page is made per item in the "TEXT" category of PV_TutorID, and only the last index
      // gets the close handler. With 3 items, pages 0 and 1 advance and page 2 closes.
      int page_num = CommonLocalizer.GetCategoryItemCount( PV_TutorID, "TEXT" );
      for ( int i = 0; i < page_num; i++ ) {
        GameObject page = Instantiate( GI_IntroBlockPrefab );
        page.transform.SetParent( GI_TutorTop.transform, false );
        page.transform.localPosition = new Vector3( DEF_PAGE_SCROLL_WIDTH, 0, 0 );
        IntroBlockController con = page.GetComponent<IntroBlockController>();
        if ( ( i + 1 ) == page_num ) {
          con.InitPage( i, PV_TutorID, TapCloseButton );
        } else {
          con.InitPage( i, PV_TutorID, TapNextButton );
        }
        RectTransform rtr = page.GetComponent<RectTransform>();
        PV_ArrPage.Add( rtr );

        // Only the first page starts active; TapNextButton activates each following page just
        // before sliding it in.
        if ( i > 0 ) {
          PV_ArrPage[i].gameObject.SetActive( false );
        }
      }
    } else {
      // Reused pages are parked off-screen to the right again so that OpenCanvas can slide page 0
      // in.
      for ( int i = 0; i < PV_ArrPage.Count; i++ ) {
        PV_ArrPage[i].localPosition = new Vector3( DEF_PAGE_SCROLL_WIDTH, 0, 0 );
      }
    }

    GI_BackTapDisabler.gameObject.SetActive( true );
    GI_ForeTapDisabler.gameObject.SetActive( true );
    gameObject.SetActive( true );

    // The canvas and robot start transparent and are faded in by OpenCanvas.
    PV_CanvasGroup.alpha = 0.0f;
    Color temp = PV_RoboRender.color;
    temp.a = 0.0f;
    PV_RoboRender.color = temp;

    StartCoroutine( OpenCanvas() );
  }

  private IEnumerator OpenCanvas() {
    GL_MusicMan.PlayMusic( MUSIC_TYPE.INTRO );

    PV_OverRayGroup.DOFade( 0.0f, DEF_FADE_DURATION );
    PV_RoboRender.DOFade( 1.0f, DEF_FADE_DURATION );
    PV_CanvasGroup.DOFade( 1.0f, DEF_FADE_DURATION );

    // Page 0 starts sliding after 0.2 s, while the 0.3 s fades are still running, and taps unlock
    // at 0.4 s when the slide ends.
    yield return new WaitForSeconds( DEF_SCROLL_DURATION );

    PV_Page = 0;
    PV_ArrPage[PV_Page].DOLocalMoveX( 0, DEF_SCROLL_DURATION ).SetEase( Ease.OutQuad );

    yield return new WaitForSeconds( DEF_SCROLL_DURATION );

    SetBitroboTrigger();

    // Hiding the overlay and the front blocker here is what first lets the player tap the page's
    // button.
    GL_OverRay.gameObject.SetActive( false );
    GI_ForeTapDisabler.gameObject.SetActive( false );
  }

  public void TapNextButton() {
    // Blocks taps until the slide ends, so PV_Page cannot change before the completion callback
    // reads PV_Page-1.
    GI_ForeTapDisabler.gameObject.SetActive( true );

    // When leaving page index 1, the star held by a StarController among this object's children is
    // removed, if one exists.
    if ( PV_Page == 1 ) {
      GI_StarController = GetComponentInChildren<StarController>();
      if ( GI_StarController != null ) {
        GI_StarController.DestroyStar();
      }
    }

    PV_ArrPage[PV_Page].DOLocalMoveX( ( -1 ) * DEF_PAGE_SCROLL_WIDTH, DEF_SCROLL_DURATION ).SetEase(Ease.OutQuad);
    PV_Page++;
    // Reached only from pages other than the last, because StartIntroTutorial wires the last page
    // to TapCloseButton.
    PV_ArrPage[PV_Page].gameObject.SetActive( true );
    PV_ArrPage[PV_Page].DOLocalMoveX( 0, DEF_SCROLL_DURATION ).SetEase(Ease.OutQuad).OnComplete(() => {
      GI_ForeTapDisabler.gameObject.SetActive( false );
      PV_ArrPage[PV_Page-1].gameObject.SetActive( false );
    });

    SetBitroboTrigger();
  }

  public void TapCloseButton() {
    GL_GameMan.InitAndAppearTitle( false );
    GL_MusicMan.StopMusic( true, DEF_FADE_DURATION );

    GI_ForeTapDisabler.gameObject.SetActive( true );
    GL_OverRay.gameObject.SetActive( true );
    PV_OverRayGroup.DOFade( 1.0f, DEF_FADE_DURATION );
    PV_RoboRender.DOFade( 0.0f, DEF_FADE_DURATION );
    // After the fade the pages are destroyed and the list is set to null, so the next
    // StartIntroTutorial rebuilds them.
    PV_CanvasGroup.DOFade( 0.0f, DEF_FADE_DURATION ).OnComplete(() => {
      for ( int i = 0; i < PV_ArrPage.Count; i++ ) {
        Destroy( PV_ArrPage[i].gameObject );
      }
      PV_ArrPage.Clear();
      PV_ArrPage = null;
      gameObject.SetActive( false );
    });

    // Runs at once, without waiting for the fade.
    GI_PlayerPrefsManager.SetPrefsFirstLogin();
  }

  private void SetBitroboTrigger() {
    // Integer Random.Range excludes 5, so 0 to 4 each pick one of five triggers with equal chance;
    // 4 falls to the default.
    switch ( Random.Range( 0, 5 ) ) {
      case 0: PV_RoboCon.SetTrigger( BitRoboAnimTrigger.ArmShakeHigh );
      break;
      case 1: PV_RoboCon.SetTrigger( BitRoboAnimTrigger.ArmShakeLow );
      break;
      case 2: PV_RoboCon.SetTrigger( BitRoboAnimTrigger.Blink );
      break;
      case 3: PV_RoboCon.SetTrigger( BitRoboAnimTrigger.RightArmShake );
      break;
      default: PV_RoboCon.SetTrigger( BitRoboAnimTrigger.RightArmUp );
      break;
    }
  }
}
