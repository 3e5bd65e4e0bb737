/*
 * Lays out up to eight bit buttons in a row and shows the decimal total of the buttons. Init runs
 * once, collecting the eight images and their BitButtonController components and giving button k
 * the index k and the weight 2 to the power k. SetBitCount needs Init first: it picks centered x
 * positions and a width for the requested count, shows or slides the first count buttons into
 * place, switches off and hides the rest, then refreshes the total. CalcBitSum adds each button's
 * GetBitNumberByStatus value and writes the result to GI_Number.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class IntroBitPanelController : MonoBehaviour , IPointerDownHandler {

	private const float DEF_APPEAR_ANIME_DURATION = 0.3f;

	public Image GI_BitButton_0;
	public Image GI_BitButton_1;
	public Image GI_BitButton_2;
	public Image GI_BitButton_3;
	public Image GI_BitButton_4;
	public Image GI_BitButton_5;
	public Image GI_BitButton_6;
	public Image GI_BitButton_7;

	public Text GI_Number;

	[HideInInspector]
	public int GL_BitCount;

	[HideInInspector]
	public int GL_Sum;

	[HideInInspector]
	public Image[] PV_Bit;

	[HideInInspector]
	public BitButtonController[] PV_BitCon;

	private bool PV_IsInit = false;

	private void Start()
	{
	}

	public void Init()
	{
		// Later calls return here, so the arrays and the button weights are set up only once.
		if(PV_IsInit){
			return;
		}
		PV_IsInit = true;
		PV_Bit = new Image[8];
		PV_Bit[0] = GI_BitButton_0;
		PV_Bit[1] = GI_BitButton_1;
		PV_Bit[2] = GI_BitButton_2;
		PV_Bit[3] = GI_BitButton_3;
		PV_Bit[4] = GI_BitButton_4;
		PV_Bit[5] = GI_BitButton_5;
		PV_Bit[6] = GI_BitButton_6;
		PV_Bit[7] = GI_BitButton_7;

		PV_BitCon = new BitButtonController[8];
		for(int k=0; k < PV_Bit.Length; k++){
			PV_BitCon[k] = PV_Bit[k].GetComponent<BitButtonController>();
		}

		int keta = 1;
		// Weights double per button: button 0 gets 1, button 3 gets 8, button 7 gets 128.
		for(int k=0; k < PV_Bit.Length; k++){
			PV_BitCon[k].Init(k, keta);
			keta *= 2;
		}
	}

	public void SetBitCount(int count, bool anime)
	{
		// 引数は1字目の場合1、8字目の場合8

		Vector2[] GL_Pos = new Vector2[8];
		// Slots at or beyond count stay zero; only slots below count are read in the layout loop.
		for (int initPosItr = 0; initPosItr < PV_Bit.Length; ++initPosItr) {
			GL_Pos [initPosItr] = Vector2.zero;
		}

		// Every button uses button 0's current y, so the row keeps one height.
		float YPos = GI_BitButton_0.transform.localPosition.y;
		// 234 is the width for one to four buttons; the cases below narrow it to 186, 156, 134 and
		// 116 as the count grows to eight.
		float BitSize = 234;

		switch(count){
		case 1:
			GL_Pos [0] = new Vector3 (0, YPos, 0);
			break;
		case 2:
			// Button 0, the lowest weight, is placed at positive x and each higher bit further
			// left, so the row reads like a binary number: with two buttons, bit 0 sits at 122.5
			// and bit 1 at -122.5.
			GL_Pos[0] = new Vector3(122.5f, YPos, 0);
			GL_Pos[1] = new Vector3(-122.5f, YPos, 0);
			break;
		case 3:
			GL_Pos[0] = new Vector3(245, YPos, 0);
			GL_Pos[1] = new Vector3(0, YPos, 0);
			GL_Pos[2] = new Vector3(-245, YPos, 0);
			break;
		case 4:
			GL_Pos[0] = new Vector3(366,YPos, 0);
			GL_Pos[1] = new Vector3(122.5f,YPos, 0);
			GL_Pos[2] = new Vector3(-122.5f,YPos, 0);
			GL_Pos[3] = new Vector3(-366, YPos, 0);
			break;
		case 5:
			BitSize = 186;
			GL_Pos[0] = new Vector3(392,YPos, 0);
			GL_Pos[1] = new Vector3(196,YPos, 0);
			GL_Pos[2] = new Vector3(0,YPos, 0);
			GL_Pos[3] = new Vector3(-196,YPos, 0);
			GL_Pos[4] = new Vector3(-392,YPos, 0);
			break;
		case 6:
			BitSize = 156;
			GL_Pos[0] =  new Vector3(406,YPos,0);
			GL_Pos[1] =  new Vector3(244,YPos,0);
			GL_Pos[2] =  new Vector3(82,YPos,0);
			GL_Pos[3] =  new Vector3(-82,YPos,0);
			GL_Pos[4] =  new Vector3(-244,YPos,0);
			GL_Pos[5] =  new Vector3(-406,YPos,0);
			break;
		case 7:
			BitSize = 134;
			GL_Pos[0] =  new Vector3(417,YPos,0);
			GL_Pos[1] =  new Vector3(278,YPos,0);
			GL_Pos[2] =  new Vector3(139,YPos,0);
			GL_Pos[3] =  new Vector3(0,YPos,0);
			GL_Pos[4] =  new Vector3(-139,YPos,0);
			GL_Pos[5] =  new Vector3(-278,YPos,0);
			GL_Pos[6] =  new Vector3(-417,YPos,0);
			break;
		case 8:
			BitSize = 116;
			GL_Pos[0] = new Vector3(426,YPos,0);
			GL_Pos[1] = new Vector3(308,YPos,0);
			GL_Pos[2] = new Vector3(190,YPos,0);
			GL_Pos[3] = new Vector3(72,YPos,0);
			GL_Pos[4] = new Vector3(-72,YPos,0);
			GL_Pos[5] = new Vector3(-190,YPos,0);
			GL_Pos[6] = new Vector3(-308,YPos,0);
			GL_Pos[7] = new Vector3(-426,YPos,0);
			break;
		// For a count outside 1 to 8 every position stays zero; zero or less then hides all eight,
		// and more than eight shows all eight at the origin.
		default:
			break;
		}

		for(int k=0; k < PV_Bit.Length; k++){
			if(k < count){
				// A button is treated as newly appearing if it is inactive or its scale is below
				// 1, which includes one left at scale 0 by an animated hide.
				if(PV_Bit[k].gameObject.activeSelf == false || PV_Bit[k].transform.localScale.x < 1){
					PV_Bit[k].gameObject.SetActive(true);
					Vector2 size = PV_Bit[k].rectTransform.sizeDelta;
					size.x = BitSize;
					PV_Bit[k].rectTransform.sizeDelta = size;
					if(anime){
						PV_Bit[k].transform.localScale = Vector2.zero;
						PV_Bit[k].rectTransform.DOScale(1, DEF_APPEAR_ANIME_DURATION).SetEase(Ease.OutQuart);

						// Only the scale is tweened here; the position is set at once, so the
						// button grows in place.
						PV_Bit[k].rectTransform.localPosition = GL_Pos[k];
					}else{
						PV_Bit[k].transform.localScale = Vector2.one;
						PV_Bit[k].rectTransform.localPosition = GL_Pos[k];
					}
				}else{
					// An already visible button slides from its current x to the new one while its
					// width tweens, both over the same 0.3 seconds.
					if(anime){
						Vector2 size = PV_Bit[k].rectTransform.sizeDelta;
						size.x = BitSize;
						float posStart = PV_Bit[k].rectTransform.localPosition.x;
						Sequence seq = DOTween.Sequence();
						seq.Append(PV_Bit[k].rectTransform.DOLocalMoveX(posStart, 0.01f));
						seq.Append(PV_Bit[k].rectTransform.DOLocalMoveX(GL_Pos[k].x, DEF_APPEAR_ANIME_DURATION).SetEase(Ease.OutQuart));
						// Join runs the width tween alongside the preceding move step rather than
						// after it.
						seq.Join(PV_Bit[k].rectTransform.DOSizeDelta(size, DEF_APPEAR_ANIME_DURATION).SetEase(Ease.OutQuart));
						seq.Play();
					}else{
						PV_Bit[k].rectTransform.localPosition = GL_Pos[k];
						Vector2 size = PV_Bit[k].rectTransform.sizeDelta;
						size.x = BitSize;
						PV_Bit[k].rectTransform.sizeDelta = size;
					}
				}
			}else{
				// The button's status is cleared before CalcBitSum runs at the end of this method.
				PV_BitCon[k].SetButtonStatus(false);
				if(anime){
					// An animated hide leaves the object active at scale 0; the next call that
					// includes it takes the appearing branch.
					PV_Bit[k].rectTransform.DOScale(0, DEF_APPEAR_ANIME_DURATION).SetEase(Ease.OutQuart);
				}else{
					PV_Bit[k].gameObject.SetActive(false);
				}
			}
		}

		// The total is recomputed after every layout change so GI_Number matches the current
		// buttons.
		GL_BitCount = count;
		CalcBitSum();
	}

	/// <summary>
	/// IPointerDownHandler requires this method; presses on the panel itself do nothing.
	/// </summary>
	public void OnPointerDown(PointerEventData posdata)
	{
	}

	public int CalcBitSum()
	{
		// 1~8のビットが入ってるかをカウントし合計値を求める
		int sum = 0;
		// Loops over all eight buttons, hidden ones included.
		for(int k=0; k < PV_Bit.Length; k++){
			sum += PV_BitCon[k].GetBitNumberByStatus();
		}

		// 10進数に直し表示
		GL_Sum = sum;
		GI_Number.text = sum.ToString();
		return sum;
	}
}
