using UnityEngine;

/// <summary>
/// Serializable so these test values can be edited in the Unity inspector.
/// </summary>
[System.Serializable]
// テスト用パラメータクラス
public class TestParameter {

    #region setteing_params
    // Has BOSS been defeated in the past in Bitrobo?
    public bool BitroboUndead;

    // Stage Number
    public PATH_INDEX StageNumber;

    // LockOnMax
    public int LockOnMax;

    // Missile Speed
    public float MissileSpeed;
	#endregion
}
