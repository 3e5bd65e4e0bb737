/*
 * Shows a Text warning that pops in and then disappears. It activates the object, sets the text
 * fully opaque, scales it from zero to one over 0.4 seconds, and holds. After 2 seconds it grows
 * toward 1.2 while fading out over 0.2 seconds, then deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Plugins.Options;

public class WarningController : MonoBehaviour
{
    protected const float DEF_OPEN_DURATION = 0.4f;
    protected const float DEF_CLOSE_DURATION = 0.2f;

    // Use this for initialization
    void Start () {
	}
    
    //--------------------------------------------------
    public void ShowWarning()
    {
        // The object is activated first because Unity cannot start a coroutine on an inactive
        // GameObject.
        this.gameObject.SetActive(true);
        StartCoroutine( StartWarningAnimation() );
    }

    //--------------------------------------------------
    public IEnumerator StartWarningAnimation()
    {
        Debug.Log("bossWarningCoroutine");

        Text theText = this.gameObject.GetComponent<Text>();
        // A zero-duration fade sets full alpha at once, undoing the faded-out state left by the
        // previous showing.
        theText.DOFade(1.0f, 0f);
        theText.rectTransform.localScale = Vector3.zero;
        theText.rectTransform.DOScale(Vector3.one, DEF_OPEN_DURATION);

        yield return new WaitForSeconds(2f);

        theText.rectTransform.DOScale(new Vector3(1.2f, 1.2f, 0f), DEF_CLOSE_DURATION);
        // Deactivation waits for the fade to complete, so the text is fully transparent before it
        // is hidden.
        theText.DOFade(0f, DEF_CLOSE_DURATION).OnComplete( () => 
        {
            this.gameObject.SetActive(false);
        });     
    }
}
