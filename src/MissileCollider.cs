/*
 * Relays 2D trigger contacts to the owning missile, but only for the single object set as the
 * target. InitMissileCollider must supply the controller before any contact, and SetTarget and
 * RemoveTarget switch which object counts.
 */
using UnityEngine;

public class MissileCollider : MonoBehaviour
{
    // Script
    [HideInInspector]
    public GameObject GL_Target;
    [HideInInspector]
    public MissileController GL_MisCon;

    ///////////////////////////////
    //初期化
    ///////////////////////////////
    //
    void Start()
    {
    }

    ///////////////////////////////
    //当たり判定Trigerトリガー：ビットのみと接触
    ///////////////////////////////
    //
    private void OnTriggerEnter2D(Collider2D trigger)
    {
        //ロックオン中はターゲットのみ処理
        if (trigger.gameObject == GL_Target)
        {
            // Contacts with any other object are ignored; after RemoveTarget the target is null,
            // which no contacting object equals, so nothing is reported.
            GL_MisCon.HitTarget();
        }
    }

    ///////////////////////////////
    //生成：初期化
    ///////////////////////////////
    //
    public void InitMissileCollider(MissileController miscon)
    {
        GL_MisCon = miscon;
    }

    ///////////////////////////////
    //生成：ターゲット
    ///////////////////////////////
    //
    public void SetTarget(GameObject target)
    {
        GL_Target = target;
    }

    ///////////////////////////////
    //生成：ターゲット解除
    ///////////////////////////////
    //
    public void RemoveTarget()
    {
        GL_Target = null;
    }


}
