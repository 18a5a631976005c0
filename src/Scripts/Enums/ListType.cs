/// <summary>
/// The axis of list layout: Horizontal lays items along +x, Vertical along -y.
/// </summary>
public enum ListType { Horizontal, Vertical }
