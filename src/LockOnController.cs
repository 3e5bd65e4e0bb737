/*
 * Draws a lock-on line from a robot object to a chosen target and keeps a crosshair image over the
 * target on screen. InitLockonLine must run first: it caches the LineRenderer, creates the
 * crosshair under the scope, and hides both. SetTargetAndStartLock shows them, sizes the crosshair
 * by the target's bit type and the stage scale, and starts its blink. Update then re-aims them
 * each frame while enabled, and UnLockLine hides everything and stops the blink.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockOnController : MonoBehaviour
{
    // Prefab
    public GameObject GI_CrossHairPrefab;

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
    public RectTransform GL_ScopeTop;
    [HideInInspector]
    public Image GL_CrossHair;

    // Private
    private LineRenderer PV_Line;

    ///////////////////////////////
    //初期化
    ///////////////////////////////
    //
    void Start()
    {
    }

    ///////////////////////////////
    //毎フレーム：ロックオンバー更新
    ///////////////////////////////
    //
    void Update()
    {
        // PV_Line stays null until InitLockonLine runs, and GL_Target is null while nothing is
        // locked, so this returns in both cases before SetPosition dereferences them.
        if (GL_Enable == false || PV_Line == null || GL_Target == null || GL_BitRobo == null)
            return;

        // Runs every frame because both ends can move; the line and crosshair only follow them
        // while this is called.
        SetPosition();
    }

    ///////////////////////////////
    //表示：位置更新
    ///////////////////////////////
    private void SetPosition()
    {
        // 始点はビットロボ
        PV_Line.SetPosition(0, GL_BitRobo.transform.position);

        // 終点はターゲット
        PV_Line.SetPosition(1, GL_Target.transform.position);

        // 照準は画面スコープに割り当てる
        GL_CrossHair.rectTransform.position = RectTransformUtility.WorldToScreenPoint(Camera.main, GL_Target.transform.position);
    }

    ///////////////////////////////
    //生成：初期化
    ///////////////////////////////
    //
    public void InitLockonLine(GameObject bitrobo, RectTransform top, GameManager gman)
    {
        GL_GameMan = gman;

        GL_BitRobo = bitrobo;
        GL_Target = null;
        GL_Enable = false;

        GL_ScopeTop = top;

        PV_Line = gameObject.GetComponent<LineRenderer>();

        // The crosshair is made once here and reused; later lock and unlock calls only show or
        // hide it.
        GameObject cross = Instantiate(GI_CrossHairPrefab);
        GL_CrossHair = cross.GetComponent<Image>();
        // false keeps the prefab's local offset and scale relative to the scope instead of its
        // world pose.
        GL_CrossHair.transform.SetParent(GL_ScopeTop.transform, false);

        gameObject.SetActive(false);
        GL_CrossHair.gameObject.SetActive(false);
    }

    ///////////////////////////////
    //生成：ロックオン開始
    ///////////////////////////////
    //
    public void SetTargetAndStartLock(BitBallController target)
    {
        GL_Enable = true;
        GL_Target = target.gameObject;

        gameObject.SetActive(true);
        GL_CrossHair.gameObject.SetActive(true);

        // Placed at once so the first visible frame does not show a stale position before Update
        // runs.
        SetPosition();

        // Larger bit types get a larger base crosshair; any type not listed uses 1.0.
        float default_scale;
        switch (target.GL_BitType)
        {
            case BIT_TYPE.BIT_1: default_scale = 1.1f; break;
            case BIT_TYPE.BIT_2: default_scale = 1.3f; break;
            case BIT_TYPE.BIT_3: default_scale = 1.5f; break;
            case BIT_TYPE.BIT_4: default_scale = 1.8f; break;
            case BIT_TYPE.BIT_5: default_scale = 2.7f; break;
            case BIT_TYPE.BIT_6: default_scale = 2.7f; break;
            case BIT_TYPE.BIT_8: default_scale = 2.7f; break;
            default: default_scale = 1.0f; break;
        }

        float scale = GL_GameMan.GL_ChapterParam.StageScale;
        float stage_scale = default_scale * scale;
        // Example: BIT_3 with StageScale 2 gives stage_scale 1.5 × 2 = 3.0 and from_scale 4.5,
        // which become the blinker's start and end scales.
        float from_scale = stage_scale * 1.5f;

        // Set before the blink starts so the crosshair's first shown frame already uses
        // from_scale.
        GL_CrossHair.transform.localScale = new Vector3(from_scale, from_scale, from_scale);
        UIBlinker blink = GL_CrossHair.GetComponent<UIBlinker>();
        blink.GI_ScaleFrom = from_scale;
        blink.GI_ScaleTo = stage_scale;
        blink.StartBlink();
    }

    ///////////////////////////////
    //生成：ロックオン解除
    ///////////////////////////////
    //
    public void UnLockLine()
    {
        GL_Enable = false;
        GL_Target = null;

        // The LineRenderer sits on this same GameObject, so deactivating it also hides the line.
        gameObject.SetActive(false);
        GL_CrossHair.gameObject.SetActive(false);

        UIBlinker blink = GL_CrossHair.GetComponent<UIBlinker>();
        blink.StopBlink();
    }

}
