/*
 * Flies a laser particle upward from a marker and flags its arrival, and blinks a target image.
 * StartMissile instantiates the particle under a new holder object, parents the holder next to
 * this object at GI_MissileRect's world position and starts the flight. Update then raises the
 * holder in local y at 300 units per second until it reaches 314, destroys it and sets
 * GL_MissileReached. Start fetches blink from the target image, so TargetBlink needs Start to have
 * run.
 */
using UnityEngine;
using DG.Tweening;

public class IntroSpeedIconController : MonoBehaviour {

	private const float DEF_SPEED_TUNER = 300f;
	private const float DEF_MISSILE_END_YPOS = 314f;

	public RectTransform GI_RotateAxisRect;
	public RectTransform GI_MissileRect;
	public RectTransform GI_TargetRect;
	public RectTransform GI_TargetImage;

	public GameObject GI_RoboLaserPrefab;

	[HideInInspector]
	public UIBlinker blink;

	[HideInInspector]
	public bool GL_MissileReached = false;

	/// <summary>
	/// Only y is written each frame; x and z stay zero, so the flight is straight up.
	/// </summary>
	private Vector3 PV_Forward = new Vector3 (0, 0, 0);
	private GameObject PV_MissileParticle;
	private bool PV_AnimationStarted;

	private GameObject PV_MissileHolder;
	
	private void Start()
	{
		this.blink = this.GI_TargetImage.GetComponent<UIBlinker>();
	}

	private void Update()
	{
		if(PV_AnimationStarted){
			if(PV_MissileHolder.transform.localPosition.y < DEF_MISSILE_END_YPOS){
				// Movement scales with frame time: at 60 frames per second each step is 5 units.
				PV_Forward.y = Time.deltaTime * DEF_SPEED_TUNER;
				PV_MissileHolder.transform.localPosition += PV_Forward;
			}else{
				// Destroying the holder also removes the particle parented to it.
				Destroy(PV_MissileHolder);
				GL_MissileReached = true;
				PV_AnimationStarted = false;
			}
		}

	}

	public void TargetBlink()
	{
		this.blink.StartBlink();
	}

	public void StartMissile()
	{
		this.PV_MissileParticle = Instantiate(this.GI_RoboLaserPrefab);
		// The particle is zeroed while the new holder is still at the world origin, so it ends up
		// centered on the holder and moves with it.
		PV_MissileParticle.transform.position = Vector3.zero;
		PV_MissileHolder = new GameObject ("MissileHolder");
		PV_MissileParticle.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		PV_MissileParticle.transform.SetParent (PV_MissileHolder.transform);
		PV_MissileHolder.transform.SetParent (this.transform.parent);
		PV_MissileHolder.transform.position = GI_MissileRect.transform.position;

		PV_AnimationStarted = true;
		GL_MissileReached = false;
	}

	public void SetActive(bool active)
	{
		GI_TargetImage.gameObject.SetActive (active);
		GI_RotateAxisRect.gameObject.SetActive (active);
	}
}
