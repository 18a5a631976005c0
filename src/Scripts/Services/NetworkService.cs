using UnityEngine;

public class NetworkService : CSingleton
{
	// No in-app web view here: the page opens in the system browser.
	public void LoadWebView(string url)
	{
		Application.OpenURL(url);
	}
}
