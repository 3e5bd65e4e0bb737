/*
 * Shows the play button only when the game manager's preferences have the tutor flag set, once the
 * frame is initialised.
 */
using UnityEngine;

using UnityEngine.UI;

public class ChapterGameController : ChapterBase
{
	// Use this for initialization
	void Start()
	{
	}

	public override void SetFrameContents()
	{
		if ( GL_GameMan.GL_Prefs.GL_TutorFlag ){
			GI_PlayButton.gameObject.SetActive( true );
		}else{
			GI_PlayButton.gameObject.SetActive( false );
		}
	}
}
