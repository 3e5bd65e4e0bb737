/*
 * Drives one bit button, which holds the bit's index, its place value and an on/off state, and
 * shows them through text labels and an ON or OFF sprite. Init fills the labels and turns the bit
 * on. SetButtonStatus is the one place that applies a state to the visuals, and FlipBitStatus
 * routes through it.
 */
using UnityEngine;

using UnityEngine.UI;

using DG.Tweening;

public class BitButtonController : MonoBehaviour
{
#region Inspector Parameters
public bool		GI_Fixed	= false;
public bool		GI_FixedSwitch	= false;
public int		GI_FixedIndex	= 0;
public int		GI_FixedNumber	= 0;
public Image	GI_BitImage	= null;
/// ビット表示タグ画像
public Text		GI_BitIndex	= null;
/// ビットインデックス
public Text		GI_BitOnOff	= null;
/// ビット数
public Text		GI_BitNumber	= null;
/// ビット状態
public Sprite	GI_SpriteBitON	= null;
/// ON状態画像
public Sprite	GI_SpriteBitOFF	= null;
/// OFF状態画像
#endregion
#region GAME LOGIC PARAMETER
[HideInInspector]
public bool		GL_Status	= false;
/// ビット状態
[HideInInspector]
public int		GL_Index	= 0;
/// ビットインデックス
[HideInInspector]
public int		GL_Number	= 0;
/// ビットの数値
[HideInInspector]
public Color	GL_NumColorON	= new Color();
/// 数値の色（ON状態）
[HideInInspector]
public Color	GL_NumColorOFF	= new Color();
/// 数値の色（OFF状態）
#endregion
#region BUILT-IN EVENTS
	void Start()
	{
		// Buttons marked fixed set themselves up from inspector values; others wait for an
		// external Init call, such as the panel's.
		if ( GI_Fixed ){
			Init( GI_FixedIndex, GI_FixedNumber );
			SetButtonStatus( GI_FixedSwitch );
		}
	}
#endregion
#region PUBLIC FUNCTIONS
	public void Init( int index, int number )
	{
		GL_NumColorON	= CommonConsts.GetBitNumberColor( true );
		GL_NumColorOFF	= CommonConsts.GetBitNumberColor( false );

		// ビットインデックス
		GL_Index		= index;
		GI_BitIndex.text	= "BIT " + GL_Index.ToString();

		// ビット数
		GL_Number		= number;
		// GI_BitOnOff shows the place value, while GI_BitNumber shows the ON or OFF word.
		GI_BitOnOff.text	= GL_Number.ToString();

		// 初期ステータスはON
		SetButtonStatus( true );
	}

	/// ボタンモード設定
	public void SetButtonStatus( bool stat )
	{
		// ステータス
		GL_Status	= stat;

		if ( GL_Status ){
			// ON/OFFボタン状態
			GI_BitNumber.color	= GL_NumColorON;
			GI_BitNumber.text	= "ON";

			// 背景
			GI_BitImage.sprite	= GI_SpriteBitON;
		}else{
			GI_BitNumber.color	= GL_NumColorOFF;
			GI_BitNumber.text	= "OFF";

			GI_BitImage.sprite	= GI_SpriteBitOFF;
		}
	}

	/// ビットON/OFF切替え
	public void FlipBitStatus()
	{
		if ( GL_Status ){
			GL_Status	= false;
		}else{
			GL_Status	= true;
		}

		SetButtonStatus( GL_Status );
	}

	/// ビット値取得
	public int GetBitNumberByStatus()
	{
		// An off bit contributes 0, so summing all buttons gives the displayed value; with values
		// 2 and 8 on and the rest off the sum is 10.
		if ( GL_Status ){	return	GL_Number;	}
		return	0;
	}
#endregion
}
