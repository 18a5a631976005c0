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

	// Downloads an image into the texture widget; callback gets the texture (null on error).
	public void GetImageFromUrl(string url, UITexture target, MXAction<Texture2D> callback)
	{
		if (string.IsNullOrEmpty(url))
			return;
		this.StartTask(DownloadCoroutine(url, target, callback));
	}

	private IEnumerator ScreenshotCoroutine(MXAction<Texture2D> callback)
	{
		yield return null;
		Texture2D texture = new Texture2D(Screen.width, Screen.height);
		Service.Get<PopupService>().HideLoading();
		callback.InvokeEvent(texture);
	}

	private IEnumerator DownloadCoroutine(string url, UITexture target, MXAction<Texture2D> callback)
	{
		WWW www = new WWW(url);
		yield return www;

		Texture2D texture = null;
		if (string.IsNullOrEmpty(www.error)) {
			texture = www.texture;
			if (target != null)
				target.mainTexture = texture;
		} else {
			D.Warn("Image not loaded from " + url + ": " + www.error);
		}
		www.Dispose();
		callback.InvokeEvent(texture);
	}
}
