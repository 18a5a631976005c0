/// <summary>
/// Three button positions: Left is 0, Center is 1, Right is 2.
/// </summary>
public enum ButtonControl { Left, Center, Right }
