/*
 * Shows, hides and labels a ball built from a content layer, a shadow and a ball body, and sets
 * four bit images to on or off sprites from a number's low bits. SetScale grows the three parts
 * with tweens, while SetScaleWithoutAnime and SetActive snap them to full size with the shadow at
 * 1.2. DestroyBall either hides the parts at once or shrinks them, spawns a burst object and has
 * the star object show a balloon. SetBitSprite builds its image list on first use and zeroes the
 * ball's scale at that moment, so the ball stays invisible until a scale method restores it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class IntroBitBallController : MonoBehaviour {

	private const float DEF_BALL_APPEAR_DURATION = 0.2f;
	private const float DEF_BALL_HIDE_DURATION = 0.3f;

	public Transform GI_Shadow;
	public Transform GI_BitBall;
	public Transform GI_ContentTop;

	public Image GI_Number;

	public Image GI_Bit0;
	public Image GI_Bit1;
	public Image GI_Bit2;
	public Image GI_Bit3;

	[HideInInspector]
	public Image[] GL_BitImage;

	public GameObject GI_StarPrefab;
	public GameObject GI_SmallRobo;
	public GameObject GI_BallDestroyPrefab;

	public Sprite GI_SpriteBitON;
	public Sprite GI_SpriteBitOFF;

	private StarController PV_StarController;

	public void SetScale()
	{
		GI_ContentTop.gameObject.SetActive(true);
		GI_Shadow.gameObject.SetActive(true);
		GI_BitBall.gameObject.SetActive(true);

		var defScale = 1;
		GI_BitBall.DOScale(defScale, DEF_BALL_APPEAR_DURATION);
		GI_ContentTop.DOScale(defScale, DEF_BALL_APPEAR_DURATION);
		// The shadow ends at 1.2, the same size the two instant methods use.
		GI_Shadow.DOScale(1.2f, DEF_BALL_APPEAR_DURATION);
	}

	public void SetScaleWithoutAnime()
	{
		GI_ContentTop.gameObject.SetActive(true);
		GI_Shadow.gameObject.SetActive(true);
		GI_BitBall.gameObject.SetActive(true);

		GI_ContentTop.transform.localScale = Vector3.one;
		GI_Shadow.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
		GI_BitBall.transform.localScale = Vector3.one;
	}

	public void SetActive()
	{
		GI_ContentTop.gameObject.SetActive(true);
		GI_Shadow.gameObject.SetActive(true);
		GI_BitBall.gameObject.SetActive(true);

		GI_BitBall.localScale = Vector3.one;
		GI_ContentTop.transform.localScale = Vector3.one;
		GI_Shadow.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
	}

	public void DestroyBall(GameManager gman, bool anime)
	{
		if(anime == false){
			GI_ContentTop.gameObject.SetActive(false);
			GI_Shadow.gameObject.SetActive(false);
			GI_BitBall.gameObject.SetActive(false);
		}else{
			GI_ContentTop.transform.DOScale(0, DEF_BALL_HIDE_DURATION);
			GI_Shadow.transform.DOScale(0, DEF_BALL_HIDE_DURATION);
			// Only the ball tween carries the completion callback; all three tweens share one
			// duration, so they finish together and the parts are deactivated only after the
			// shrink.
			GI_BitBall.gameObject.transform.DOScale(0, DEF_BALL_HIDE_DURATION).OnComplete(()=>{
				this.GI_ContentTop.gameObject.SetActive(false);
				this.GI_Shadow.gameObject.SetActive(false);
				this.GI_BitBall.gameObject.SetActive(false);
			});

			GameObject burst = Instantiate(GI_BallDestroyPrefab);
			// The burst is a sibling of this ball and is placed at its world position after
			// parenting; scale 20 is applied in the parent's space.
			burst.transform.SetParent (this.transform.parent);
			burst.transform.localScale = new Vector3(20, 20, 20);
			burst.transform.position = this.transform.position;

			ShowStar(gman);
		}
	}

	private void ShowStar(GameManager gman)
	{
		// The same scene object is activated on every call rather than a new copy being
		// instantiated.
		this.GI_StarPrefab.SetActive (true);
		this.PV_StarController = this.GI_StarPrefab.GetComponent<StarController> ();
		// The robo reference is handed over before AppearStarBaloon, which receives it through
		// this field.
		this.PV_StarController.GI_Bitrobo = this.GI_SmallRobo;
		this.PV_StarController.AppearStarBaloon(this.transform.position, 0, gman, true);
	}

	public void SetNumber(Sprite newNumber)
	{
		this.GI_Number.sprite = newNumber;
	}

	public void SetBitSprite(int ballNumber)
	{
		// An array with fewer than two entries is treated as not yet built.
		if (this.GL_BitImage.Length < 2){
			this.GI_BitBall.localScale = Vector3.zero ;
			this.GI_ContentTop.transform.localScale = Vector3.zero;
			this.GI_Shadow.transform.localScale = Vector3.zero;
			
			// The trailing null ends the loop below, so adding a bit image means inserting it
			// before the null.
			this.GL_BitImage = new Image[] { this.GI_Bit0, this.GI_Bit1, this.GI_Bit2, this.GI_Bit3, null };
		}

		// keta is the weight of bit k: 1, 2, 4, 8. For ballNumber 5 (binary 0101), bits 0 and 2
		// get the ON sprite and bits 1 and 3 get OFF.
		int keta = 1;
		for (int k = 0; this.GL_BitImage [k] != null; k++) {
			if ((ballNumber & keta) == 0) {
				this.GL_BitImage [k].sprite = this.GI_SpriteBitOFF;
			} else {
				this.GL_BitImage [k].sprite = this.GI_SpriteBitON;
			}
			keta *= 2;
		}
	}
}
