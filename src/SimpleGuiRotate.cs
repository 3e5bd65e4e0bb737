/*
 * Spins its own object around z by GI_RotateValue degrees each frame while enabled, and
 * SetRotateEnable switches this on or off.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SimpleGuiRotate : MonoBehaviour {
    public float GI_RotateValue;

    Vector3 PV_Rotate = Vector3.zero;
    bool    PV_IsRotate = true;

    // Use this for initialization
    void Start() {
      
    }

    // Update is called once per frame
    void Update() {
        if (PV_IsRotate)
        {
            PV_Rotate.z = GI_RotateValue;
            gameObject.transform.Rotate(PV_Rotate);
        }
    }

public void SetRotateEnable(bool status)
{
    PV_IsRotate = status;
}
}
