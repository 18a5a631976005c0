/*
 * Switches Unity scenes in a coroutine and tracks the current and previous scene names. LoadScene
 * and RefreshCurrentScene share the GameStatus.LoadingScene flag, so a request made while a load
 * is running is dropped and its callback never runs. Each load raises OnPreSceneLoaded, closes all
 * popups, loads asynchronously, clears the flag, raises OnPostSceneLoaded and unloads unused
 * assets.
 */
using System.Collections;
using UnityEngine;

using UnityExtensions;

public class SceneService : CSingleton
{
	public static event MXAction OnPreSceneLoaded;
	public static event MXAction OnPostSceneLoaded;

	private string m_lastScene;

	private string m_currentScene;

	public string SplashScene {
		get {return "Splash";}
	}

	public string GameScene {
		get {return "Game";}
	}
	
	public string LastScene {
		get {return m_lastScene;}
	}
	
	public string CurrentScene {
		get {return m_currentScene;}
	}

	public string MenuScene {
		get {return "RPSMenu";}
	}

	public string TutorialScene {
		get {return "Tutorial";}
	}

	void Awake ()
	{
		m_lastScene = string.Empty;
		// Starts as GameScene, so LastScene stays empty until the first LoadScene call.
		m_currentScene = GameScene;
	}

	public void Restart (string language = "")
	{
		LoadScene (SplashScene, language);
	}

	public void EnterGame ()
	{
		LoadScene (GameScene);
	}

	public void EnterMenu (MXAction callback = null)
	{
		LoadScene (MenuScene, string.Empty, callback);
	}
	public void EnterTutorial (MXAction callback = null)
	{
		LoadScene (TutorialScene, string.Empty, callback);
	}

	public void LoadScene (string sceneName, string language = "", MXAction callback = null)
	{	
		// Only reloading the splash scene while already on it is ignored; any other scene,
		// including the current one, is loaded again.
		if (m_currentScene == sceneName && sceneName == SplashScene) 
			return;

		if (!GameStatus.LoadingScene) {
			GameStatus.LoadingScene = true;
			this.StartTask (LoadSceneCoroutine (sceneName, language, callback));
		}
	}

	public void RefreshCurrentScene ()
	{
		if (!GameStatus.LoadingScene) {
			GameStatus.LoadingScene = true;
			this.StartTask (RefreshSceneCoroutine ());
		}
	}

	IEnumerator RefreshSceneCoroutine ()
	{
		OnPreSceneLoaded.InvokeEvent();

		D.Log("---> Destory all popups first");
		Service.Get<PopupService>().CloseAllPopups();

		AsyncOperation async  = Application.LoadLevelAsync (m_currentScene);
		yield return async;

		D.Warn (m_currentScene + " is refreshed successfully!");
		GameStatus.LoadingScene = false;

		OnPostSceneLoaded.InvokeEvent();

		Service.Get<AssetService>().UnloadUnusedAssetsFromResource();
	}

	IEnumerator LoadSceneCoroutine (string sceneName, string language, MXAction callback = null)
	{
		OnPreSceneLoaded.InvokeEvent();
		// The names are swapped before loading, so CurrentScene already reports the target scene
		// while it loads.
		m_lastScene = m_currentScene;
		m_currentScene = sceneName;

		Service.Get<AssetService>().UnloadUnusedAssetsFromResource();
		Service.Get<PopupService>().CloseAllPopups();

		if (sceneName == GameScene) {
			// Entering the game fetches the player's own profile and passes no callback.
			Service.Get<ProfileService>().GetSelfProfile(null);
		}

		if (!string.IsNullOrEmpty(language)) {
			Text.SetLanguage(language);
		}

		AsyncOperation async  = Application.LoadLevelAsync (sceneName);
		yield return async;

		D.Warn (m_currentScene + " is loaded successfully!");
		GameStatus.LoadingScene = false;
		OnPostSceneLoaded.InvokeEvent();

		Service.Get<AssetService>().UnloadUnusedAssetsFromResource();

		// The menu screen prefab is loaded only after the scene is in place and post-load
		// listeners have run.
		if(sceneName == MenuScene) {
			Service.Get<AssetService>().LoadPrefab("Popups", "MenuScreen");
		}

		callback.InvokeEvent();
	}
}
