/*
 * Works out a virtual screen size from the device aspect ratio and applies it in Awake. If this
 * object has a UIRoot, its minimum and maximum height are pinned to that size. Otherwise, if it
 * has a Camera, the orthographic size is set instead. The values are public statics, so other code
 * reads the adjusted size.
 */
using UnityEngine;

public class AspectRatio : MonoBehaviour {
	public static float ScreenWidth = 1920.0f;
	public static float ScreenHeight = 1280.0f;
	public static float StandardSize = 6.4f;
	
	private void Awake () {
		AdjustAspectRatio();

		UIRoot uiRoot = GetComponent<UIRoot>();
		if(uiRoot != null) {
			GetComponent<UIRoot>().minimumHeight = (int)ScreenHeight;
			GetComponent<UIRoot>().maximumHeight = (int)ScreenHeight;
		} else if(gameObject.GetComponent<Camera>() != null) {
			gameObject.GetComponent<Camera>().orthographicSize = StandardSize;
		}
	}

	public static void AdjustAspectRatio() {
		float aspectRatio = (float)Screen.width / Screen.height;
		// Screens more than 0.1 narrower than 3:2 get a taller virtual height. For example, 4:3
		// gives 1.333 - 1.5 = -0.167, so the height becomes 1536 and the size 7.68. A 16:9 screen
		// keeps 1280, and its width is 1280 * 1.778 ≈ 2276.
		if(aspectRatio - 3.0f / 2.0f <= -0.1f) {
			D.Log("This is a wider screen");
			StandardSize = 7.68f;
			ScreenHeight = 1536.0f;
		}
		ScreenWidth = ScreenHeight * aspectRatio;
	}
}
