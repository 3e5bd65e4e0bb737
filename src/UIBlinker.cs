/*
 * Makes a UI Image blink in an endless loop by fading its alpha and/or scaling it from a start
 * value to an end value over GI_Duration, then snapping back. The DOTween sequence is built lazily
 * on the first StartBlink, and later calls restart it. StopBlink pauses it in place.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIBlinker : MonoBehaviour
{
    Sequence PV_MySequence;

    public float GI_Duration = 0.5f;
    public bool  GI_IsScale = true;
    public float GI_ScaleFrom = 1.2f;
    public float GI_ScaleTo = 1.0f;
    public bool  GI_IsFade = true;
    public float GI_FadeFrom = 0.3f;
    public float GI_FadeTo = 1.0f;

	void Start () {
	}

    //--------------------------------------------------
    void CreateSequence()
    {
        // The start alpha and scale are applied immediately, so the image jumps to its from-values
        // before tweening.
        Image         theImage = this.gameObject.GetComponent<Image>();
        Color         theColor = theImage.color;
        Vector3       theScale = new Vector3(GI_ScaleFrom, GI_ScaleFrom, GI_ScaleFrom);

        if ( GI_IsFade )
            theColor.a         = GI_FadeFrom;
        theImage.color         = theColor;
        if ( GI_IsScale )
            theImage.transform.localScale = theScale;

        PV_MySequence = DOTween.Sequence();

        if ( GI_IsFade )
            PV_MySequence.Append( theImage.DOFade(GI_FadeTo, GI_Duration) );
        if ( GI_IsScale )
            PV_MySequence.Join( theImage.transform.DOScale(GI_ScaleTo, GI_Duration) );
        // A loop count of -1 repeats forever, and Restart jumps back to the from-values on each
        // cycle.
        PV_MySequence.SetLoops(-1, LoopType.Restart);
    }
    
    //--------------------------------------------------
    public void StartBlink()
    {
        if ( PV_MySequence == null )
        {
            CreateSequence();
        }
        else
        {
            PV_MySequence.Restart();
        }
    }

    // Called every frame while wanted, so a blink already running is left as it is.
    public void EnableBlink()
    {
        if ( PV_MySequence == null || !PV_MySequence.IsPlaying() )
            StartBlink();
    }

    public void StopBlink()
    {
        if ( PV_MySequence == null )
            return;

        // Pausing keeps the sequence, so a later StartBlink restarts it rather than building a new
        // one.
        PV_MySequence.Pause();
    }

}
