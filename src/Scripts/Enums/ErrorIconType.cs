/// <summary>
/// Eleven error icon kinds, General (0) through NoEnoughGoldSp (10).
/// </summary>
public enum ErrorIconType { General, NoGame, NoMoxiToFight, NoEnoughGold, NoEnoughGem, NoEnoughSp, NoQuest, Connecting, Fatal, FreePower, NoEnoughGoldSp }
