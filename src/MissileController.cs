/*
 * Moves a homing missile from a robot toward a target object and reports a hit to GameManager.
 * InitLockonMissile stores the robot and hides the missile, and SetTargetAndFire places it at the
 * robot and enables it. Update then turns the root toward the target each frame and pushes the
 * child mover forward along the root's up axis. A hit is reported either by MissileCollider on
 * contact or here once the mover is farther from the robot than the ball's GL_Distance;
 * UnLockMissile clears the state and hides the missile.
 */
using UnityEngine;

public class MissileController : MonoBehaviour
{
    // Prefab
    public GameObject GI_Mover;

    // Script
    [HideInInspector]
    public GameManager GL_GameMan;

    // Member
    [HideInInspector]
    public bool GL_Enable;
    [HideInInspector]
    public GameObject GL_BitRobo;
    [HideInInspector]
    public GameObject GL_Target;
    [HideInInspector]
    public BitBallController GL_BallCon;
    [HideInInspector]
    public float GL_Speed = 10.0f;

    // Private
    private Vector3 PV_Forward;
    private Vector2 PV_Direction;

    ///////////////////////////////
    //初期化
    ///////////////////////////////
    //
    void Start()
    {
    }

    ///////////////////////////////
    //毎フレーム：ロックオンミサイル更新
    ///////////////////////////////
    //
    void Update()
    {
        // Also stops updates before SetTargetAndFire and after UnLockMissile, when the target is
        // null.
        if (GL_Enable == false || GL_Target == null || GL_BitRobo == null)
            return;

        // 向きを求める
        PV_Direction = (GL_Target.transform.position - gameObject.transform.position).normalized;

        // ターゲットの方向へ向ける
        gameObject.transform.rotation = Quaternion.FromToRotation(Vector3.up, PV_Direction);

        // 物理移動
        PV_Forward.y = GL_Speed * Time.deltaTime;
        GI_Mover.transform.localPosition += PV_Forward;

        // ビットが動くし、こちらは時間や速度を反映しないと追随できない。
        float distance = Vector2.Distance(GL_BitRobo.transform.position, GI_Mover.transform.position);
        // Measures how far the mover has gone out from the robot against the ball's own distance,
        // so a hit is reported once it passes that range without waiting for a contact.
        if (distance > GL_BallCon.GL_Distance)
        {
            HitTarget();
        }
    }

    ///////////////////////////////
    //生成：初期化
    ///////////////////////////////
    //
    public void InitLockonMissile(GameManager gman, GameObject bitrobo)
    {
        GL_GameMan = gman;

        GL_BitRobo = bitrobo;
        GL_Target = null;
        GL_Enable = false;

        gameObject.SetActive(false);
    }

    ///////////////////////////////
    //生成：ロックオン発射
    ///////////////////////////////
    //
    public void SetTargetAndFire(GameObject target, float speed)
    {
        GL_Enable = true;

        GL_Target = target;
        GL_Speed = speed;
        // The target must carry a BitBallController, because Update reads its GL_Distance.
        GL_BallCon = GL_Target.GetComponent<BitBallController>();

        PV_Forward = Vector3.zero;
        // Reset before activation so a reused missile starts at the robot rather than at its last
        // offset.
        GI_Mover.transform.localPosition = Vector3.zero;
        gameObject.transform.position = GL_BitRobo.transform.position;

        gameObject.SetActive(true);
    }

    ///////////////////////////////
    //生成：ミサイルを消去
    ///////////////////////////////
    //
    public void UnLockMissile()
    {
        GL_Enable = false;
        GL_Target = null;
        GL_BallCon = null;
        gameObject.SetActive(false);
    }

    ///////////////////////////////
    //衝突：ミサイル衝突
    ///////////////////////////////
    //
    public void HitTarget()
    {
        // GL_Target is passed as it stands; after UnLockMissile it is null.
        GL_GameMan.HitBitBall(GL_Target);
    }

}
