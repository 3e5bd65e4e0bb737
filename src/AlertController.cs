/*
 * Plays a short warning effect. StartAlert slows game time to a fifth and starts a coroutine that
 * blinks the alert image and fades the flash overlay three times, playing the alert sound each
 * time. The coroutine then hides both images and invokes the stored callback. StopAlert cancels
 * the running coroutine and hides both images without invoking the callback. Start hides both
 * images so nothing shows before the first alert.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class AlertController : MonoBehaviour
{
#region Inspector Parameters
public Image	GI_Alert	= null;
/// アラート画像
public Image	GI_Flash	= null;
/// 背景(alpha)
#endregion
#region LOCAL PARAMETER
[HideInInspector]
public Delegater	GL_CallBack	= null;
#endregion
#region PRIVATE PARAMETER
Coroutine	PV_AlertCoroutine	= null;
#endregion
#region BUILT-IN EVENTS

	// Use this for initialization
	void Start ()
	{
		GI_Alert.gameObject.SetActive( false );
		GI_Flash.gameObject.SetActive( false );
	}
#endregion
#region PUBLIC FUNCTIONS

	public void StartAlert( Delegater callback )
	{
		GL_CallBack		= callback;

		if ( PV_AlertCoroutine != null )	{	StopCoroutine( PV_AlertCoroutine );}
		Time.timeScale		= 0.2f;
		PV_AlertCoroutine	= StartCoroutine( AlertAnimation() );
	}

	public void StopAlert()
	{
		if ( PV_AlertCoroutine != null )	{	StopCoroutine( PV_AlertCoroutine );}

		GI_Alert.gameObject.SetActive( false );
		GI_Flash.gameObject.SetActive( false );
	}

#endregion
#region AFX FUNCTIONS
	IEnumerator AlertAnimation()
	{
		GI_Flash.gameObject.SetActive( true );
		
		Color	col	= GI_Flash.color;

		float	alpha	= 0.35f;

		for ( int i = 0; i < 3; ++i )	{
			SoundPlayer.PlaySE( SOUND_TYPE.Alert );

			GI_Alert.gameObject.SetActive( true );

			col.a	= alpha;
			GI_Flash.color	= col;

			GI_Flash.DOFade( 0.0f, 0.08f ).SetEase( Ease.InQuad );

			// WaitForSeconds runs on scaled time, so at timeScale 0.2 each 0.06s wait lasts 0.3
			// real seconds.
			yield return new WaitForSeconds( 0.06f );

			GI_Alert.gameObject.SetActive( false );

			yield return new WaitForSeconds( 0.03f );
		}

		GI_Alert.gameObject.SetActive( false );
		GI_Flash.gameObject.SetActive( false );

		GL_CallBack();
	}
#endregion
}
