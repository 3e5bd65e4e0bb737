/*
 * Spawns lock-on axis objects under the small robo and fans them across a half turn. Each
 * AddLockOn instantiates one, stores it in the next slot of a ten-slot array, parents it with its
 * local values kept, and re-angles all objects so far.
 */
using UnityEngine;

public class LockOnIconController : MonoBehaviour {

	public GameObject GI_LerpAxisPrefab;
	public Transform GI_SmallRoboTransform;

	private int maxNumOfLocks = 10;

	private int PV_CurrentIndex;
	private GameObject[] PV_AxisList;
	private float angle;

	public LockOnIconController()
	{
		PV_CurrentIndex = 0;
		PV_AxisList = new GameObject[maxNumOfLocks];
	}

	private void Start()
	{
	}

	public void SetLockOn(int LockOnNum)
	{
		for (int k = 0; k < LockOnNum; k++) {
			AddLockOn();
		}
	}

	public void AddLockOn()
	{
		this.angle = 180;

		GameObject g = Instantiate (GI_LerpAxisPrefab);
		PV_AxisList [PV_CurrentIndex] = g;
		g.transform.SetParent (this.GI_SmallRoboTransform, false);
		g.transform.localPosition = new Vector3 (0, 0, 0);

		RePositionLockOn ();

		// The index moves on only after repositioning, so the loop above already includes the new
		// object.
		PV_CurrentIndex++;
	}

	//2体以上のときの位置調整
	private void RePositionLockOn()
	{

		this.angle = 180;

		// The step is 180 / (count + 1) in integer division: one axis sits at 90 degrees, two at
		// 120 and 60, three at 135, 90 and 45.
		for (int k = 0; k <= PV_CurrentIndex; k++) {
			this.PV_AxisList [k].transform.rotation = Quaternion.Euler (0, 0, this.angle - (180 / (PV_CurrentIndex + 2)));
			this.angle = this.angle - (180 / (PV_CurrentIndex + 2));
		}
	}
}
