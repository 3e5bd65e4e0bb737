/*
 * Common base for scene controllers. InitSceneCommon applies app-wide frame-rate, rotation and
 * touch settings. The other public methods are virtual hooks with empty bodies, so calling one on
 * a scene that does not override it does nothing.
 */
using UnityEngine;

/// <summary>
/// Derived scenes override only the hooks their UI uses, and code holding a SceneBase reference can
/// call any hook without knowing the concrete scene type.
/// </summary>
public class SceneBase : MonoBehaviour 
{

	//----------------------------------------
	void Start()
	{
	}

	//----------------------------------------
	public void InitSceneCommon()
	{
        // Appの設定
        Application.targetFrameRate = 60;
        // These flags take effect only when Screen.orientation is AutoRotation, which is not set
        // here; both portrait directions are allowed.
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        // Both landscape directions are excluded, so automatic rotation is limited to the two
        // portrait ones.
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;

        // マルチタッチ有効
        Input.multiTouchEnabled = true;
	}

	//----------------------------------------
	public virtual void InitAndAppearTitle(bool anime)
	{
	}

	//----------------------------------------
	public virtual void ChangeBitPanel()
	{
	}

	//----------------------------------------
	public virtual void CheckAutoLockOn(BitBallController target)
	{
	}

	//----------------------------------------
	public virtual void OpenInfoPanel()
	{
	}

	//----------------------------------------
	public virtual void CloseInfoPanel()
	{
	}

	//----------------------------------------
	public virtual void OpenConfigPanel()
	{
	}

	//----------------------------------------
	public virtual void RemoveAdsComplete()
	{
	}

	//----------------------------------------
	public virtual void CloseRemoveAdsPanel()
	{
	}

	//----------------------------------------
	public virtual void OpenChapterSelectPanel()
	{
	}
	//----------------------------------------
	public virtual void StartChapter()
	{
	}

	//----------------------------------------
	public virtual void ReplayIntroduction()
	{
	}

	//----------------------------------------
	public virtual void ReplayTutorFinish()
	{
	}

	//----------------------------------------
	public virtual void CloseChapterSelectPanel()
	{
	}

	//----------------------------------------
	public virtual void CloseGameOverPanel(bool is_continue)
	{
	}

	//----------------------------------------
	public virtual void CloseHowToPanel()
	{
	}

	//----------------------------------------
	public virtual void StartTutorialGame()
	{
	}

	//----------------------------------------
	public virtual void CloseClearPanel()
	{
	}

	//----------------------------------------
	public virtual void GotoNextChapter()
	{
	}

	//----------------------------------------
	public virtual void SaveChapter()
	{
	}

	//----------------------------------------
	public virtual void ShowRanking()
	{
	}

	//----------------------------------------
	public virtual void ExitApplication()
	{
	}

	//----------------------------------------
	public virtual void SetMusicVolume()
	{
	}

	//----------------------------------------
	public virtual void SetSoundVolume()
	{
	}
}
