/*
 * Treats anything that enters the floor's trigger as a fallen ball and asks GameManager to remove
 * it, passing the object, its BitBallController and true.
 */
using UnityEngine;

public class StageFloorController : MonoBehaviour
{
    // Script
    public GameManager GI_GameMan;

    ///////////////////////////////
    //初期化
    ///////////////////////////////
    //
    void Start()
    {
    }

    ///////////////////////////////
    //床：当たり判定
    ///////////////////////////////
    //
    void OnTriggerEnter2D(Collider2D collision)
    {
        // GetComponent returns null when the object has no BitBallController, and that null is
        // passed on unchanged.
        BitBallController bit_ball = collision.gameObject.GetComponent<BitBallController>();

        // リストから消去
        GI_GameMan.DestroyBitBall(collision.gameObject, bit_ball, true);
    }


}
