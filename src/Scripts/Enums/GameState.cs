// Ready is the main menu under the name that Minions.ChangeMinion reads.
public enum GameState { MainMenu, Ready = MainMenu, WarmingUp, Running, WaveBreak, Dead }
