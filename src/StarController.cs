/*
 * Plays a star that pops up, spins and flies onto the robot, then fades out with a particle burst
 * on arrival. AppearStarBaloon places the star and starts the StartStarAnimation coroutine. In
 * intro mode it uses positions as given; otherwise it converts world positions to screen points
 * with offsets and reports the star's points to the game manager. DestroyStar replaces the flight
 * with a delayed fade, and ShrinkStar scales the star away.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class StarController : MonoBehaviour {

    protected const float   DEF_OPEN_DURATION               = 0.2f;
    protected const float   DEF_CLOSE_DURATION              = 0.2f;

    public float        GI_StarOffsetY;
    public float        GI_RoboOffsetY;
    public GameObject   GI_Bitrobo;
    public GameObject   particle;

    [HideInInspector]
    public GameManager      GL_GameMan;
    [HideInInspector]
    public ParticleSystem   GL_RoboEffect;

    // private
    private Sequence    PV_Sequence;    // 星演出Sequence
    private RectTransform PV_Rect;
    private Coroutine   PV_StarCoroutine;   // 星演出ルーチン
    /// <summary>
    /// Random extra time of 0 to 0.5 seconds, shared by the flight timing and by the wait in
    /// DestroyStarAnimation.
    /// </summary>
    private float       randomTime;

    private int         PV_Point;
    private bool        PV_IsIntro;

    // Use this for initialization
    void Start() {
    }

    public void AppearStarBaloon(Vector3 ball_pos, int point, GameManager gman,bool IsIntro)
    {
        GL_GameMan      = gman;
        PV_Point        = point;
        PV_IsIntro      = IsIntro;

        // create particle
        if (GL_RoboEffect == null)
        {
            // Each star creates its effect once, then reuses it on later appearances.
            GameObject effect = Instantiate(particle);
            GL_RoboEffect = effect.GetComponent<ParticleSystem>();
            effect.SetActive(false);
        }
        
        // 槍口演出
        if(!PV_IsIntro){
            Vector3 target      = RectTransformUtility.WorldToScreenPoint(Camera.main, ball_pos);
            GetComponent<RectTransform>().position = target;
            // This second assignment replaces the first, leaving the star GI_StarOffsetY above the
            // ball's screen point.
            GetComponent<RectTransform>().position = new Vector3(target.x, target.y + GI_StarOffsetY, target.z);
        }else{
            // In intro mode ball_pos is used directly, with no screen conversion or offset.
            GetComponent<RectTransform>().position = ball_pos;
        }
        
        PV_StarCoroutine        = StartCoroutine(StartStarAnimation());	
    }

    IEnumerator StartStarAnimation()
    {
        Image starImage         = gameObject.GetComponent<Image>();
        PV_Rect                 = starImage.rectTransform;
        // Starts at zero scale so the first phase grows the star to full size.
        PV_Rect.localScale      = Vector3.zero;

        Vector3 robo_pos        = Vector3.zero;
        PV_Rect.rotation        = Quaternion.identity;
        if(!PV_IsIntro){
            robo_pos                = RectTransformUtility.WorldToScreenPoint(Camera.main,GI_Bitrobo.transform.position);
            robo_pos.y              = robo_pos.y + GI_RoboOffsetY;
        }else{
            robo_pos                = GI_Bitrobo.transform.position;
        }

        randomTime              = Random.Range(0.0f, 0.5f);

        PV_Sequence = DOTween.Sequence();
        // First phase, 0.5 s: a full turn, growth to scale one and, outside intro, a 20 unit rise,
        // all joined to run together.
        PV_Sequence.Append(PV_Rect.DORotate(new Vector3(0f, 0f, -360f), 0.5f, RotateMode.FastBeyond360));
        PV_Sequence.Join(PV_Rect.DOScale(Vector3.one, 0.5f));

        if(!PV_IsIntro){
            PV_Sequence.Join(PV_Rect.DOMoveY(20f, 0.5f).SetRelative());
        }

        // Second phase: a 1340 degree spin over 1 + randomTime seconds, while the move to the
        // robot lasts 0.5 + randomTime. Example: randomTime 0.3 gives a 0.8 s move inside a 1.3 s
        // spin.
        PV_Sequence.Append(PV_Rect.DORotate(new Vector3(0f, 0f, -1340f), 1f + randomTime, RotateMode.FastBeyond360).SetEase(Ease.InQuad));
        PV_Sequence.Join(PV_Rect.DOMove(robo_pos, 0.5f+randomTime, false).SetEase(Ease.InQuad));
        PV_Sequence.Play();
        // The wait equals only the second phase's length, so the burst and fade begin 0.5 s before
        // the whole sequence ends.
        yield return new WaitForSeconds(1f+randomTime);
        //create particle
        CreateParticle();
        PV_Rect.DOScale(new Vector3(1.5f, 1.5f, 0f), DEF_OPEN_DURATION);
        CanvasGroup starCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        // Alpha is reset to 1 after hiding, so the star shows at full opacity when reused.
        starCanvasGroup.DOFade(0.0f, DEF_OPEN_DURATION).OnComplete(() => {
            gameObject.SetActive(false);
            starCanvasGroup.alpha = 1.0f;
        });

        // Outside intro mode, the star's points go to the game manager as soon as the fade starts.
        if(!PV_IsIntro){
            // update total star
            GL_GameMan.UpdateTotalStar(PV_Point,false);
        }
    }

    public void CreateParticle()
    {
        // create particle
        Vector3 robo_pos = GI_Bitrobo.transform.position;
        if(!PV_IsIntro){
            // Outside intro mode the burst is placed 0.2 units below the robot.
            robo_pos.y -= 0.2f;
        }
        GL_RoboEffect.gameObject.SetActive(true);
        GL_RoboEffect.gameObject.transform.position = robo_pos;
        if(PV_IsIntro){
            GameObject effect = GL_RoboEffect.gameObject;
            // In intro mode the effect is moved under the star's parent, scaled 80 times, and put
            // on the EFFECT sorting layer at order 30.
            effect.transform.SetParent(transform.parent);
            effect.transform.localScale = new Vector3(80,80,80);
            effect.GetComponent<ParticleSystemRenderer>().sortingLayerName = "EFFECT";
            effect.GetComponent<ParticleSystemRenderer>().sortingOrder = 30;
        }
        GL_RoboEffect.Play();
    }

    public void DestroyStar()
    {
        // Acts only on an active star: it kills the sequence without completing it and stops the
        // flight coroutine before starting the replacement fade. It needs AppearStarBaloon to have
        // run first, since PV_Rect and PV_StarCoroutine are set there.
        if (gameObject.activeSelf)
        {
            PV_Sequence.Kill(false);
            StopCoroutine(PV_StarCoroutine);
            StartCoroutine(DestroyStarAnimation());
        }
    }

    IEnumerator DestroyStarAnimation()
    {
        // Waits the same 1 + randomTime as the flight before scaling up and fading.
        yield return new WaitForSeconds(1f + randomTime);
        PV_Rect.DOScale(new Vector3(1.5f, 1.5f, 0f), DEF_OPEN_DURATION);
        CanvasGroup starCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        starCanvasGroup.DOFade(0.0f, DEF_OPEN_DURATION).OnComplete(() =>
        {
            gameObject.SetActive(false);
            starCanvasGroup.alpha = 1.0f;
        });
    }

    // stock on ロボット
    public void ShrinkStar()
    {
        // Hides the star once it has shrunk; unlike the fade paths, the scale is left at zero.
        PV_Rect.DOScale(Vector3.zero, DEF_CLOSE_DURATION).OnComplete(() =>{
            gameObject.SetActive(false);
        });
    }
}
