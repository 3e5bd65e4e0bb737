/*
 * Animates a speed indicator from three moving parts. An axis swings back and forth between 35 and
 * 45 degrees, a target image follows GI_TargetRect, and a missile moves right until its local x
 * reaches 74 and then jumps back to its start. The missile speed comes from CommonConsts for the
 * level passed to SetMissileSpeed; before that call the speed is zero and the missile does not
 * move. Start records the missile's starting position and starts the target blinking.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SpeedIconController : MonoBehaviour {
    private const float DEF_SPEED_TUNER                     = 10f;
    private const float DEF_MISSILE_END_XPOS                = 74f;
    private const float DEF_ROTATE_XANGLE_MIN               = 35f;
    private const float DEF_ROTATE_XANGLE_MAX               = 45f;

    public RectTransform GI_RotateAxisRect;
    public RectTransform GI_MissileRect;
    public RectTransform GI_TargetRect;
    public RectTransform GI_TargetImage;

    [HideInInspector]
    public UIBlinker  blink;

    // private
    private Vector3     PV_MissileInitialLocalPos;
    private Vector3     PV_Forward;
    private float       PV_MissileSpeed;
    private float       PV_Rate;
    private bool        PV_Inverse;
    /// <summary>
    /// Seconds for one sweep between the two angles, so a full back-and-forth takes 4 seconds.
    /// </summary>
    private float       PV_Duration = 2f;

    // Use this for initialization
    void Start() {
		PV_MissileInitialLocalPos = GI_MissileRect.localPosition;
        blink = GI_TargetImage.GetComponent<UIBlinker>();
        blink.StartBlink();
    }

    // Update is called once per frame
    void Update() {
        RotateAxis();

        GI_TargetImage.position = GI_TargetRect.position;

        if (GI_MissileRect.localPosition.x < DEF_MISSILE_END_XPOS)
        {   // missile
            // Only x of PV_Forward is ever written, so y and z stay zero. Example: speed 3 and a
            // 0.02 s frame give 3 * 0.02 * 10 = 0.6 units per frame.
            PV_Forward.x = PV_MissileSpeed * Time.deltaTime * DEF_SPEED_TUNER;
            GI_MissileRect.localPosition += PV_Forward;            
        }
        else
        {   // 初期化
            SetToInitialPos();
        }
    }

    public void SetToInitialPos()
    {
		GI_MissileRect.localPosition = PV_MissileInitialLocalPos;
    }

    private void RotateAxis()
    {
        Quaternion from = Quaternion.Euler(0f, 0f, DEF_ROTATE_XANGLE_MIN);
        Quaternion to   = Quaternion.Euler(0f, 0f, DEF_ROTATE_XANGLE_MAX);

        if (!PV_Inverse){
            PV_Rate +=  Time.deltaTime / PV_Duration;
        }else{
            PV_Rate -=  Time.deltaTime / PV_Duration;
        }

        GI_RotateAxisRect.rotation = Quaternion.Lerp(from, to, PV_Rate);

        // At either end the direction flips and the rate is set to the end just passed, which
        // keeps it within 0 to 1.
        if(PV_Rate <= 0f || PV_Rate >= 1f){
            PV_Inverse = !PV_Inverse;

            if (PV_Inverse){
                PV_Rate = 1f;
            }else{
                PV_Rate = 0f;
            }
        }
    }

    public void SetMissileSpeed(int level)
    {
        PV_MissileSpeed = CommonConsts.GetMissileSpeed(level);
    }
}
