/*
 * Passes lock-on state and one-shot animation triggers to the Animator on the same GameObject, and
 * asks the game manager to destroy the robo on any 2D trigger contact. InitBitRobo must run before
 * the other methods, because it fetches the Animator they use.
 */
using UnityEngine;

public class BitRoboAnimeController : MonoBehaviour
{
    [HideInInspector] public GameManager GL_GameMan = null;
    /// <summary>
    /// Null until InitBitRobo fetches it.
    /// </summary>
    private Animator S_BitRoboAnime = null;

	// 初期化
	void Start ()
    {
    }

    //------------------------------
    // 初期化処理
    //------------------------------
    public void InitBitRobo(GameManager gman)
    {
        GL_GameMan = gman;
        S_BitRoboAnime = gameObject.GetComponent<Animator>();
    }

    //------------------------------------------------------
    // ロックオンアニメーション処理
    //------------------------------------------------------
    public void SetLockon()
    {
        // The bool parameter stays true until SetUnLock clears it.
        S_BitRoboAnime.SetBool("isLockon", true);
    }

    //------------------------------------------------------
    // ロックオン解除アニメーション処理
    //------------------------------------------------------
    public void SetUnLock()
    {
        S_BitRoboAnime.SetBool("isLockon", false);
    }

    //-------------------------
    // トリガーセット
    //-------------------------
    public void SetTrigger(BitRoboAnimTrigger trigger)
    {
        // Only the trigger calls are skipped while the Animator is inactive or disabled.
        if (!S_BitRoboAnime.isActiveAndEnabled) return;
        // Each enum value maps to one Animator trigger name; any other value does nothing.
        switch (trigger)
        {
            case BitRoboAnimTrigger.Blink:
                S_BitRoboAnime.SetTrigger("triggerBlink");
                break;
            case BitRoboAnimTrigger.RightArmUp:
                S_BitRoboAnime.SetTrigger("triggerRightArmUp");
                break;
            case BitRoboAnimTrigger.RightArmShake:
                S_BitRoboAnime.SetTrigger("triggerRightArmShake");
                break;
            case BitRoboAnimTrigger.ArmShakeLow:
                S_BitRoboAnime.SetTrigger("triggerArmShakeLow");
                break;
            case BitRoboAnimTrigger.ArmShakeHigh:
                S_BitRoboAnime.SetTrigger("triggerArmShakeHigh");
                break;
        }
    }

    //------------------------------------------------------
    // ぶつかり時のコールバック
    //------------------------------------------------------
    void OnTriggerEnter2D(Collider2D collision)
    {
        // ビットロボ削除処理
        GL_GameMan.DestroyBitRobo();
    }
}
