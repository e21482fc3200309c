/*
 * Runs once at start and moves this RectTransform's right edge so the element stops
 * MarginRightPercent of the screen width short of the right side.
 */
using UnityEngine;

public class AdjustWidthHeightToScreenSize : MonoBehaviour {

    public float MarginRightPercent = 20f;

	// Use this for initialization
	void Start () {
        RectTransform rt = base.GetComponent<RectTransform>();

        float leftMargin = -rt.offsetMin.x;

        // Example: with a 1000-pixel-wide screen, 20 percent and offsetMin.x of -50, the right
        // offset is 1000 - 200 - 50 = 750.
        float newOffsetRightX = (Screen.width - (Screen.width * (this.MarginRightPercent / 100)) - leftMargin);
        rt.offsetMax = new Vector2(newOffsetRightX, rt.offsetMax.y);
	}
}
