/*
 * Base for a chapter frame. InitChapterFrame stores the game manager, the chapter data and the
 * parameters, and takes the chapter number from the chapter's ID. It then calls the virtual
 * SetFrameContents, which subclasses override to fill in the frame.
 */
using UnityEngine;

using UnityEngine.UI;

/// チャプター枠基底クラス
public class ChapterBase : MonoBehaviour
{
	public Image	GI_MySelf	= null;
	public Text		GI_ChapterText	= null;
	public Image	GI_PlayButton	= null;

	[HideInInspector]
	public GameManager	GL_GameMan	= null;
	[HideInInspector]
	public stChapter	GL_Chapter	= null;
	[HideInInspector]
	public ChapterParameter	GL_ChapterParam	= null;
	[HideInInspector]
	public int	GL_ChapterNumber	= 0;

	void	Start()
	{
	}

	public void	InitChapterFrame( GameManager gman, stChapter chapter, ChapterParameter param )
	{
		this.GL_GameMan	= gman;
		this.GL_Chapter	= chapter;
		this.GL_ChapterParam	= param;
		this.GL_ChapterNumber	= (int)chapter.ChapterID;

		SetFrameContents();
	}

	virtual public void SetFrameContents(){}
}
