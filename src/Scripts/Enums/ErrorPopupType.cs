/// <summary>
/// Three error popup kinds, One to Three, with values 0 to 2.
/// </summary>
public enum ErrorPopupType { One, Two, Three }
