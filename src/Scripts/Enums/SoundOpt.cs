/// <summary>
/// Combinable flags: Repeat makes a sound loop as music, and FadeIn raises its volume from zero.
/// </summary>
[System.Flags]
public enum SoundOpt { None = 0, FadeIn = 1, Repeat = 2 }
