/*
 * Moves a target 10 units left in local x and back while shrinking a line's x scale by 0.3 and
 * back, taking 2 seconds each way. Start records the target's local position and the line's scale
 * as the start points and counter-rotates the target by this object's rotation. Each Update
 * advances PV_Rate, interpolates both values and reverses direction when the rate reaches 0 or 1.
 */
using UnityEngine;

public class LerpAxisController : MonoBehaviour {

	private const int DEF_SPEED_TUNER = 4;

	public RectTransform GI_LineRect;
	public RectTransform GI_TargetRect;

	private Quaternion PV_TargetInitialRot;
	private Vector3 PV_TargetLocalPos;
	private Vector3 PV_LineInitialScale;

	private float PV_Rate = 0f;
	private bool PV_Inverse = false;
	private float PV_duration = 2f;

	private void Start()
	{
		this.PV_LineInitialScale = GI_LineRect.gameObject.transform.localScale;
		this.PV_TargetLocalPos = GI_TargetRect.transform.localPosition;

		this.PV_TargetInitialRot = GI_TargetRect.transform.rotation;
		// Multiplying by the inverse of this object's rotation cancels it, keeping the target's
		// orientation steady when this object is rotated.
		GI_TargetRect.transform.rotation = PV_TargetInitialRot * Quaternion.Inverse(this.transform.rotation);
	}

	private void Update()
	{
		this.LerpTarget();
	}

	private void LerpTarget()
	{
		Vector3 start = PV_TargetLocalPos;
		Vector3 distance = new Vector3(-10, 0, 0);
		Vector3 end  = PV_TargetLocalPos + distance;

		Vector3 startScale = PV_LineInitialScale;
		Vector3 distanceScale = new Vector3(0.3f, 0, 0);
		Vector3 endScale  = PV_LineInitialScale - distanceScale;
	
		// 往路
		if (this.PV_Inverse == false) {
			// Each frame adds or removes elapsed time divided by 2 seconds, so a full sweep takes
			// PV_duration.
			PV_Rate += Time.deltaTime / PV_duration;
		} else {
			PV_Rate -= Time.deltaTime / PV_duration;
		}

		this.GI_TargetRect.transform.localPosition = Vector3.Lerp(start, end, this.PV_Rate);
		this.GI_LineRect.transform.localScale = Vector3.Lerp(startScale, endScale, this.PV_Rate);
		// Lerp clamps the rate, so an overshoot such as 1.01 still lands on the end point; the
		// rate is then pinned to the bound and the direction flips.
		if (PV_Rate <= 0 || PV_Rate >= 1) {
			PV_Inverse = !PV_Inverse;
			if(PV_Inverse){
				PV_Rate = 1;
			}else{
				PV_Rate = 0;
			}
		}
	}
}
