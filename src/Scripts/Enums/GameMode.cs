// Costume.GameMode holds the value as a number: 0 survival, 1 non-stop.
public enum GameMode { Survival, Nonstop }
