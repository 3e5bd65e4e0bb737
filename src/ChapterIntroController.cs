using UnityEngine;

using UnityEngine.UI;

public class ChapterIntroController : ChapterBase
{
	// Use this for initialization
	void	Start()
	{
	}

	/// <summary>
	/// This frame has no contents to fill.
	/// </summary>
	public override void SetFrameContents()
	{
	}
}
