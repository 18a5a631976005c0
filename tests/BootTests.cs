using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void NewPlayerBootsToTheMainMenuAndTheProfileIsReadBackAtTheNextStart()
	{
		string dataPath;
		using (GameSession game = new GameSession())
		{
			// Kept past Dispose, so that the second session reads the same PlayerPrefs and files.
			dataPath = game.DataPath;
			string screen = game.Run("show");
			Assert.Contains("m_coinValue: 0", screen);
			Assert.Contains("m_highestScore: Best: 0", screen);
			Assert.Contains("minion: GameScene(Clone)/m_minionsController/m_minionParent/Minion001(Clone)", screen);
			Assert.NotNull(Object.FindObjectOfType<MainMenuButtonsController>());
			Assert.True(GameStatus.GameLoaded);
			Assert.Empty(Host.Errors);
			Assert.True(PlayerPrefs.HasKey("playerProfile"));
			// Changed on the live profile. Only what SaveProfileLocally writes reaches the second
			// start.
			GameSession.Self.coins = 321;
			GameSession.Self.highestScore = 77;
			Service.Get<ProfileService>().SaveProfileLocally();
		}
		// A second start on the same data reads the saved profile.
		using (GameSession game = new GameSession(dataPath: dataPath))
		{
			string screen = game.Run("show");
			Assert.Contains("m_coinValue: 321", screen);
			Assert.Contains("Best: 77", screen);
			Assert.Empty(Host.Errors);
		}
	}

	[Fact]
	public void AServiceAlreadyInTheSceneHoldsTheServices()
	{
		// The builder adds Service before Starter, so that Starter meets a Service that already
		// exists. The AssetService check then finds it on that object.
		Host.RegisterScene("ServiceFirst", () => { new GameObject("Service").AddComponent<Service>(); new GameObject("Starter").AddComponent<Starter>(); });
		using (GameSession game = new GameSession("ServiceFirst"))
		{
			Assert.Contains("m_highestScore: Best: 0", game.Run("show"));
			Assert.Equal("Service", Service.Get<AssetService>().gameObject.name);
			Assert.Empty(Host.Errors);
		}
	}
}
