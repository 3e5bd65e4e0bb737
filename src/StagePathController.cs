/*
 * Moves a target object between anchor poses, one per path index, and keeps an optional mirror
 * object at the same pose with its x position and z rotation negated. InitStagePath runs once: it
 * moves the mirror and each anchor under GI_Target's parent, stores each anchor's local position
 * and rotation in an 11-slot table, and hides the anchors. MoveStageTransform then takes the
 * nearest enabled slot at or below the requested index and either jumps or tweens the target and
 * its mirror there, first killing any move still running.
 */
using DG.Tweening;
using UnityEngine;

public class StagePathController : MonoBehaviour
{
    // パス情報
    private struct stPath
    {
        /// <summary>
        /// False when no anchor was assigned, so MoveStageTransform skips that slot.
        /// </summary>
        public bool Enable;
        public GameObject Target;
        /// <summary>
        /// Local values under GI_Target's parent, taken after reparenting, so they can be applied
        /// directly to GI_Target's local transform.
        /// </summary>
        public Vector3 Position;
        public Vector3 Rotation;
    };

    // Prefab
    public GameObject GI_Target;
    public GameObject GI_Mirror;

    // ステージパス位置
    public GameObject GI_Title;
    public GameObject GI_Tutorial;
    public GameObject GI_Stage01;
    public GameObject GI_Stage02;
    public GameObject GI_Stage03;
    public GameObject GI_Stage04;
    public GameObject GI_Stage05;
    public GameObject GI_Stage06;
    public GameObject GI_Stage07;
    public GameObject GI_Stage08;
    public GameObject GI_Stage09;

    // Private
    private bool PV_IsInit;
    private GameObject PV_MirrorTarget;
    /// <summary>
    /// Indexed by the int value of PATH_INDEX; its 11 slots match the 11 SetAnchorPath calls.
    /// </summary>
    private stPath[] PV_ArrPath;
    /// <summary>
    /// Kept so the next move can kill this one before starting.
    /// </summary>
    private Sequence PV_MoveSeq;
    private Sequence PV_MirrorSeq;

    ///////////////////////////////
    //作成：初期化
    ///////////////////////////////
    //
    void Start()
    {
    }

    ///////////////////////////////
    //作成：パス初期化
    ///////////////////////////////
    //
    public void InitStagePath()
    {
        // Makes repeat calls do nothing, so anchors are recorded only once.
        if (PV_IsInit) return;
        PV_IsInit = true;

        // ミラー
        if (GI_Mirror != null)
        {
            PV_MirrorTarget = GI_Mirror;
            PV_MirrorTarget.SetActive(true);
            // true keeps its world pose while reparenting, so it shares GI_Target's local space.
            PV_MirrorTarget.transform.SetParent(GI_Target.transform.parent, true);
            // Starts the mirror at the flipped pose of the target's current transform.
            MoveMirrorTarget();
        }
        else
        {
            PV_MirrorTarget = null;
        }

        // パスの保存に使う
        PV_ArrPath = new stPath[11];
        SetAnchorPath(PATH_INDEX.TITLE, GI_Title);
        SetAnchorPath(PATH_INDEX.TUTORIAL, GI_Tutorial);
        SetAnchorPath(PATH_INDEX.STAGE_01, GI_Stage01);
        SetAnchorPath(PATH_INDEX.STAGE_02, GI_Stage02);
        SetAnchorPath(PATH_INDEX.STAGE_03, GI_Stage03);
        SetAnchorPath(PATH_INDEX.STAGE_04, GI_Stage04);
        SetAnchorPath(PATH_INDEX.STAGE_05, GI_Stage05);
        SetAnchorPath(PATH_INDEX.STAGE_06, GI_Stage06);
        SetAnchorPath(PATH_INDEX.STAGE_07, GI_Stage07);
        SetAnchorPath(PATH_INDEX.STAGE_08, GI_Stage08);
        SetAnchorPath(PATH_INDEX.STAGE_09, GI_Stage09);
    }

    ///////////////////////////////
    //パス：パス登録
    ///////////////////////////////
    //
    private void SetAnchorPath(PATH_INDEX idx, GameObject anchor)
    {
        stPath path = new stPath();
        path.Enable = false;
        path.Target = null;

        if (anchor != null)
        {
            // The world pose is kept while reparenting, so the recorded local values are in the
            // same space as GI_Target.
            anchor.transform.SetParent(GI_Target.transform.parent, true);

            path.Enable = true;
            path.Target = anchor;
            path.Position = anchor.transform.localPosition;
            path.Rotation = anchor.transform.localEulerAngles;
            // Anchors serve only as recorded poses and are hidden afterwards.
            anchor.SetActive(false);
        }
        PV_ArrPath[(int)idx] = path;
    }

    ///////////////////////////////
    //パス：ミラー反映
    ///////////////////////////////
    //
    private void MoveMirrorTarget()
    {
        if (PV_MirrorTarget == null)
            return;

        // 座標反転
        Vector3 pos = GI_Target.transform.localPosition;
        // Example: a target at (2, 1, 0) rotated 30 degrees on z puts the mirror at (-2, 1, 0)
        // rotated -30 degrees.
        pos.x *= -1;
        PV_MirrorTarget.transform.localPosition = pos;

        // 角度反転
        Vector3 rot = GI_Target.transform.localEulerAngles;
        rot.z *= -1;
        PV_MirrorTarget.transform.localEulerAngles = rot;
    }

    ///////////////////////////////
    //パス：パス移動
    ///////////////////////////////
    //
    public void MoveStageTransform(PATH_INDEX index, bool anime, float duration)
    {
        // 異常値があるかもしれないので補正
        int idx = (int)index;

        // 配列外ならリミット
        if (idx >= PV_ArrPath.Length)
            return;

        // 有効パスを直前から検索する
        for (int ii = idx; ii >= 0; ii--)
        {
            // Example: if slot 5 has no anchor but slot 4 does, a request for 5 moves to slot 4's
            // pose.
            if (PV_ArrPath[ii].Enable)
            {
                idx = ii;
                break;
            }
        }
        // True only when no slot from 0 to the requested index is enabled; then nothing moves.
        if (PV_ArrPath[idx].Enable == false)
            return;

        // ミラー座標
        Vector3 pos_mirror = PV_ArrPath[idx].Position;
        pos_mirror.x *= -1;

        Vector3 rot_mirror = PV_ArrPath[idx].Rotation;
        rot_mirror.z *= -1;

        // A move still running is stopped, so it cannot finish after this one.
        if (PV_MoveSeq != null) PV_MoveSeq.Kill();
        if (PV_MirrorSeq != null) PV_MirrorSeq.Kill();

        if (!anime)
        {
            // Without animation the pose is applied directly and no tween is made.
            GI_Target.transform.localPosition = PV_ArrPath[idx].Position;
            GI_Target.transform.localEulerAngles = PV_ArrPath[idx].Rotation;

            if (PV_MirrorTarget == null)
                return;

            PV_MirrorTarget.transform.localPosition = pos_mirror;
            PV_MirrorTarget.transform.localEulerAngles = rot_mirror;
        }
        else
        {
            Sequence seq = PV_MoveSeq = DOTween.Sequence();
            // Join makes the rotation run at the same time as the move, both over duration.
            seq.Append(GI_Target.transform.DOLocalMove(PV_ArrPath[idx].Position, duration, false).SetEase(Ease.OutSine));
            seq.Join(GI_Target.transform.DOLocalRotate(PV_ArrPath[idx].Rotation, duration).SetEase(Ease.OutSine));
            seq.Play();

            if (PV_MirrorTarget == null)
                return;

            // The mirror gets its own sequence, stored separately so both can be killed on the
            // next call.
            Sequence seq2 = PV_MirrorSeq = DOTween.Sequence();
            seq2.Append(PV_MirrorTarget.transform.DOLocalMove(pos_mirror, duration, false).SetEase(Ease.OutSine));
            seq2.Join(PV_MirrorTarget.transform.DOLocalRotate(rot_mirror, duration).SetEase(Ease.OutSine));
            seq2.Play();
        }
    }

}
