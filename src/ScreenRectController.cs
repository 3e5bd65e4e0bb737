/*
 * Fits the attached RectTransform's anchors inside Screen.safeArea once, in Awake. On six listed
 * resolutions, or on a screen with an aspect below 0.51, it can also set the parent CanvasScaler's
 * match value. On the listed resolutions a score panel also moves its rank and point panels down.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenRectController : MonoBehaviour
{
	public bool underMargin = false;			// 横画面でも上下の余白を残す
	public bool IsScorePanel = false;			// スコアパネルかどうか
	public Image RankPanel;
	public Image PointPanel;

	private RectTransform target;

	public bool scalerMode = true;				// CanvasScalerを調整するかどうか
	public float scalerMatch = 1f;				// CanvasScalerのマッチ値
	public bool emulateIPhoneX = true;			// ノッチ付き端末かどうか

	//----------------------------------------
	void Awake()
	{
		target = GetComponent<RectTransform>();
		ApplySafeArea();
	}

	//----------------------------------------
	private void ApplySafeArea()
	{
		Rect area = Screen.safeArea;
		int width = Screen.width;
		int height = Screen.height;

		// ノッチ付き端末の解像度判定
		bool notch = (width == 1125 && height == 2436) || (width == 2436 && height == 1125)
			|| (width == 1242 && height == 2688) || (width == 2688 && height == 1242)
			|| (width == 828 && height == 1792) || (width == 1792 && height == 828);

		// The Inspector value of emulateIPhoneX is overwritten here; it ends up true only for the
		// six listed sizes.
		if (notch) {
			emulateIPhoneX = true;
			if (scalerMode) {
				// With scalerMode on, the direct parent must have a CanvasScaler.
				CanvasScaler scaler = gameObject.transform.parent.GetComponent<CanvasScaler>();
				scaler.matchWidthOrHeight = scalerMatch;
			}
		} else {
			emulateIPhoneX = false;
		}

		// 縦長の画面
		if (Camera.main.aspect < 0.51f && scalerMode) {
			CanvasScaler scaler = gameObject.transform.parent.GetComponent<CanvasScaler>();
			scaler.matchWidthOrHeight = scalerMatch;
		}

		// セーフエリアを0～1の比率に変換
		Vector2 anchorLow = area.position;
		Vector2 anchorHigh = area.position + area.size;
		// Converts pixels to 0–1 ratios: on a 1000×2000 screen, a safe area starting at y 100 with
		// a height of 1800 gives 0.05 to 0.95 vertically.
		anchorLow.x /= width;
		anchorLow.y /= height;
		anchorHigh.x /= width;
		anchorHigh.y /= height;

		// In landscape without underMargin only the side insets apply, and the vertical range is
		// opened to the full 0–1.
		if (width > height && !underMargin) {
			anchorLow.y = 0f;
			anchorHigh.y = 1f;
		}

		// Anchors already inside the safe range stay put, and any outside are pulled to its edge,
		// so an anchorMin.y of 0 becomes 0.05.
		target.anchorMin = new Vector2(Mathf.Clamp(target.anchorMin.x, anchorLow.x, anchorHigh.x),
									   Mathf.Clamp(target.anchorMin.y, anchorLow.y, anchorHigh.y));
		target.anchorMax = new Vector2(Mathf.Clamp(target.anchorMax.x, anchorLow.x, anchorHigh.x),
									   Mathf.Clamp(target.anchorMax.y, anchorLow.y, anchorHigh.y));

		// スコアパネルの位置を下げる
		if (emulateIPhoneX && IsScorePanel) {
			Vector3 rankPos = RankPanel.transform.localPosition;
			// Moves each panel down by 70 units once per Awake; RankPanel and PointPanel must be
			// assigned when IsScorePanel is on.
			rankPos.y -= 70f;
			RankPanel.transform.localPosition = rankPos;

			Vector3 pointPos = PointPanel.transform.localPosition;
			pointPos.y -= 70f;
			PointPanel.transform.localPosition = pointPos;
		}
	}

	//----------------------------------------
	void Start()
	{
	}
}
