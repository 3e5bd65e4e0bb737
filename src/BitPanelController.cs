/*
 * Manages a row of eight bit buttons whose on states add up to a byte value. Init links each image
 * to its BitButtonController and gives bit i the value 2 to the power i. SetBitCount lays out and
 * shows only the first count buttons and switches the rest off, and a tap flips one visible
 * button. After any change CalcBitSum totals the values, shows the result as decimal or as two hex
 * digits depending on the game manager's mode, and tells the scene manager the panel changed.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;

public class BitPanelController : MonoBehaviour, IPointerDownHandler
{
#region CONSTANT DATAS
private const float	DEF_APPEAR_ANIME_DURATION	= 0.3f;
#endregion

#region Inspector Parameters
public Image	GI_BitButton_0	= null;
public Image	GI_BitButton_1	= null;
public Image	GI_BitButton_2	= null;
public Image	GI_BitButton_3	= null;
public Image	GI_BitButton_4	= null;
public Image	GI_BitButton_5	= null;
public Image	GI_BitButton_6	= null;
public Image	GI_BitButton_7	= null;
/// ビットボタン
public Text		GI_Number	= null;
public Text		GI_Hexa		= null;
public Text		GI_Decimal		= null;
/// 指定した数値
#endregion

#region LOCAL PARAMETER
[HideInInspector]
public SceneBase	GL_GameMan	= null;
[HideInInspector]
public int		GL_BitCount	= 0;
[HideInInspector]
public int		GL_Sum	= 0;
[HideInInspector]
public Image[]	PV_Bit	= null;
[HideInInspector]
public BitButtonController[]	PV_BitCon	= null;
#endregion

#region PRIVATE PARAMETER
bool	PV_IsInit	= false;
#endregion

#region BUILT-IN EVENTS
	// Use this for initialization
	void Start()
	{
	}
#endregion
#region PUBLIC FUNCTIONS

	public void Init( SceneBase gman )
	{
		GL_GameMan	= gman;

		// The scene manager is updated on every call, but the arrays are built only once, so
		// repeated Init calls keep the buttons' current states.
		if ( PV_IsInit ){	return;}
		PV_IsInit	= true;

		PV_Bit	= new Image[8];
		PV_Bit[0]	= GI_BitButton_0;
		PV_Bit[1]	= GI_BitButton_1;
		PV_Bit[2]	= GI_BitButton_2;
		PV_Bit[3]	= GI_BitButton_3;
		PV_Bit[4]	= GI_BitButton_4;
		PV_Bit[5]	= GI_BitButton_5;
		PV_Bit[6]	= GI_BitButton_6;
		PV_Bit[7]	= GI_BitButton_7;

		PV_BitCon	= new BitButtonController[8];
		for ( int i = 0; i < PV_Bit.Length; ++i ){
			PV_BitCon[i]	= PV_Bit[i].GetComponent<BitButtonController>();
		}

		// Values double per bit: 1, 2, 4 ... 128, so eight bits sum to at most 255.
		int	number = 1;
		for ( int i = 0; i < PV_Bit.Length; ++i ){
			PV_BitCon[i].Init( i, number );
			number	= number * 2;
		}
	}

	public void SetBitCount( int count, bool anime )
	{
		Vector2[]	positions	= new Vector2[8];

		for ( int i = 0; i < PV_Bit.Length; ++i ){
			positions[i]	= Vector2.zero;
		}

		// Buttons keep the first button's height. Bit 0 gets the largest x, so higher bits sit to
		// its left like written binary. Widths shrink as count grows: 234 for up to four buttons,
		// and 116 at eight with 118 between centres.
		float	posY	= GI_BitButton_0.transform.localPosition.y;
		float	sizeX	= 234.0f;

		// A count outside 1 to 8 matches no case and leaves every position at zero; a count of 0
		// hides every button.
		switch ( count ){
		case 1:
			positions[0]	= new Vector3( 0.0f, posY, 0.0f );
			break;
		case 2:
			positions[0]	= new Vector3( 122.5f, posY, 0.0f );
			positions[1]	= new Vector3( -122.5f, posY, 0.0f );
			break;
		case 3:
			positions[0]	= new Vector3( 245.0f, posY, 0.0f );
			positions[1]	= new Vector3( 0.0f, posY, 0.0f );
			positions[2]	= new Vector3( -245.0f, posY, 0.0f );
			break;
		case 4:
			positions[0]	= new Vector3( 366.0f, posY, 0.0f );
			positions[1]	= new Vector3( 122.5f, posY, 0.0f );
			positions[2]	= new Vector3( -122.5f, posY, 0.0f );
			positions[3]	= new Vector3( -366.0f, posY, 0.0f );
			break;
		case 5:
			sizeX	= 186.0f;
			positions[0]	= new Vector3( 392.0f, posY, 0.0f );
			positions[1]	= new Vector3( 196.0f, posY, 0.0f );
			positions[2]	= new Vector3( 0.0f, posY, 0.0f );
			positions[3]	= new Vector3( -196.0f, posY, 0.0f );
			positions[4]	= new Vector3( -392.0f, posY, 0.0f );
			break;
		case 6:
			sizeX	= 156.0f;
			positions[0]	= new Vector3( 406.0f, posY, 0.0f );
			positions[1]	= new Vector3( 244.0f, posY, 0.0f );
			positions[2]	= new Vector3( 82.0f, posY, 0.0f );
			positions[3]	= new Vector3( -82.0f, posY, 0.0f );
			positions[4]	= new Vector3( -244.0f, posY, 0.0f );
			positions[5]	= new Vector3( -406.0f, posY, 0.0f );
			break;
		case 7:
			sizeX	= 134.0f;
			positions[0]	= new Vector3( 417.0f, posY, 0.0f );
			positions[1]	= new Vector3( 278.0f, posY, 0.0f );
			positions[2]	= new Vector3( 139.0f, posY, 0.0f );
			positions[3]	= new Vector3( 0.0f, posY, 0.0f );
			positions[4]	= new Vector3( -139.0f, posY, 0.0f );
			positions[5]	= new Vector3( -278.0f, posY, 0.0f );
			positions[6]	= new Vector3( -417.0f, posY, 0.0f );
			break;
		case 8:
			sizeX	= 116.0f;
			positions[0]	= new Vector3( 426.0f, posY, 0.0f );
			positions[1]	= new Vector3( 308.0f, posY, 0.0f );
			positions[2]	= new Vector3( 190.0f, posY, 0.0f );
			positions[3]	= new Vector3( 72.0f, posY, 0.0f );
			positions[4]	= new Vector3( -72.0f, posY, 0.0f );
			positions[5]	= new Vector3( -190.0f, posY, 0.0f );
			positions[6]	= new Vector3( -308.0f, posY, 0.0f );
			positions[7]	= new Vector3( -426.0f, posY, 0.0f );
			break;
		}

		for ( int i = 0; i < PV_Bit.Length; ++i ){
			if ( i < count ){
				// Inactive buttons and ones still below full scale count as appearing, including
				// those shrunk by an animated hide, which stay active. Their width and position
				// are set at once and, when animated, the scale grows from 0.
				if ( !PV_Bit[i].gameObject.activeSelf || PV_Bit[i].transform.localScale.x < 1.0f ){
					PV_Bit[i].gameObject.SetActive( true );
					Vector2	sizeDelta	= PV_Bit[i].rectTransform.sizeDelta;
					sizeDelta.x	= sizeX;
					PV_Bit[i].rectTransform.sizeDelta	= sizeDelta;

					if ( anime ){
						PV_Bit[i].transform.localScale	= Vector2.zero;
						PV_Bit[i].rectTransform.DOScale( 1.0f, DEF_APPEAR_ANIME_DURATION ).SetEase( Ease.OutQuart );
						PV_Bit[i].rectTransform.localPosition	= positions[i];
					}else{
						PV_Bit[i].transform.localScale	= Vector2.one;
						PV_Bit[i].rectTransform.localPosition	= positions[i];
					}
				}else{
					if ( anime ){
						Vector2	sizeDelta	= PV_Bit[i].rectTransform.sizeDelta;
						sizeDelta.x	= sizeX;

						float	prevposX	= PV_Bit[i].rectTransform.localPosition.x;

						// Already visible buttons slide to the new x. The first step is a 0.01s
						// move to the current x, and Join runs the width change alongside the
						// slide.
						Sequence	seq	= DOTween.Sequence();
						seq.Append( PV_Bit[i].rectTransform.DOLocalMoveX( prevposX, 0.01f ));
						seq.Append( PV_Bit[i].rectTransform.DOLocalMoveX( positions[i].x, DEF_APPEAR_ANIME_DURATION ).SetEase( Ease.OutQuart ));
						seq.Join( PV_Bit[i].rectTransform.DOSizeDelta( sizeDelta, DEF_APPEAR_ANIME_DURATION ).SetEase( Ease.OutQuart ));
						seq.Play();
					}else{
						PV_Bit[i].rectTransform.localPosition	= positions[i];
						Vector2	sizeDelta	= PV_Bit[i].rectTransform.sizeDelta;
						sizeDelta.x	= sizeX;
						PV_Bit[i].rectTransform.sizeDelta = sizeDelta;
					}
				}
			}else{
				// Hidden bits are switched off, so CalcBitSum, which reads all eight, adds nothing
				// for them.
				PV_BitCon[i].SetButtonStatus( false );

				if ( anime ){
					PV_Bit[i].rectTransform.DOScale( 0.0f, DEF_APPEAR_ANIME_DURATION ).SetEase( Ease.OutQuart );
				}else{
					PV_Bit[i].gameObject.SetActive( false );
				}

				PV_BitCon[i].SetButtonStatus( false );
			}
		}

		GL_BitCount	= count;

		CalcBitSum();
	}

	public void OnPointerDown( PointerEventData posdata )
	{
		if ( !PV_IsInit ){	return;}

		bool	tapped	= false;

		// Only the visible buttons are tested, and the raycast hit must be the button's own
		// object; the first match flips and stops the search.
		for ( int i = 0; i < GL_BitCount; ++i )	{
			if ( posdata.pointerCurrentRaycast.gameObject == PV_Bit[i].gameObject )	{
				SoundPlayer.PlaySE( SOUND_TYPE.TapBitButton );

				// ＯＮ⇔ＯＦＦ切替え
				PV_BitCon[i].FlipBitStatus();
				tapped	= true;
				break;
			}
		}

		if ( tapped ){	CalcBitSum();}
	}

	/// ビット値合成
	public void CalcBitSum()
	{
		// Example: bits 0, 2 and 7 on give 1 + 4 + 128 = 133.
		int	sum	= 0;
		for ( int i = 0; i < PV_Bit.Length; ++i ){
			sum	+= PV_BitCon[i].GetBitNumberByStatus();
		}

		GL_Sum	= sum;

		// 値反映
		GameManager	gman	= (GameManager)GL_GameMan;
		
		// The cast requires the scene manager to be a GameManager. In hex mode the high and low
		// nibbles are shown separately: 173 is 0xAD, giving "A D" and "( 173 )".
		if ( gman.GL_IsHexaMode ){
			int	hexaHigh	= ( sum & 0xF0 ) >> 4;
			int	hexaLow	= sum & 0x0F;

			GI_Hexa.text	= hexaHigh.ToString( "X" ) + " " + hexaLow.ToString( "X" );
			GI_Decimal.text	= "( " + sum.ToString() + " )";
			GI_Number.gameObject.SetActive( false );
			GI_Hexa.gameObject.SetActive( true );
			GI_Decimal.gameObject.SetActive( true );
		}else{
			GI_Number.text	= sum.ToString();
			GI_Number.gameObject.SetActive( true );
			GI_Hexa.gameObject.SetActive( false );
			GI_Decimal.gameObject.SetActive( false );
		}

		// The scene manager is notified after every recalculation, including the one SetBitCount
		// makes.
		GL_GameMan.ChangeBitPanel();
	}
#endregion
}
