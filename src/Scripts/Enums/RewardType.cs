/// <summary>
/// Two reward kinds: HeadStart is 0, ExtraLife is 1.
/// </summary>
public enum RewardType { HeadStart, ExtraLife }
