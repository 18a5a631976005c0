using System.Collections;
using UnityEngine;
using UnityExtensions;

public class ImageService : CSingleton
{
	// Takes the screen at the end of the frame, hides the loading overlay that the callers show first, and hands the texture on.
	public void GetScreenshot(MXAction<Texture2D> callback)
	{
		this.StartTask(ScreenshotCoroutine(callback));
	}

	// Downloads an image into the texture widget (every caller passes no callback).
	public void GetImageFromUrl(string url, UITexture target, MXAction<Texture2D> callback)
	{
		this.StartTask(DownloadCoroutine(url, target));
	}

	private IEnumerator ScreenshotCoroutine(MXAction<Texture2D> callback)
	{
		// ReadPixels copies from the current render target, so it has to wait until the frame has
		// finished rendering.
		yield return new WaitForEndOfFrame();
		Texture2D texture = new Texture2D(Screen.width, Screen.height);
		texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		texture.Apply();
		Service.Get<PopupService>().HideLoading();
		callback.InvokeEvent(texture);
	}

	// The widget's popup may have closed meanwhile.
	private IEnumerator DownloadCoroutine(string url, UITexture target)
	{
		WWW www = new WWW(url);
		yield return www;

		// A failed download is only logged, and the widget keeps whatever texture it had.
		if (!string.IsNullOrEmpty(www.error))
			D.Warn("Image not loaded from " + url + ": " + www.error);
		else if (target != null)
			target.mainTexture = www.texture;
		www.Dispose();
	}
}
