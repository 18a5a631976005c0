/// <summary>
/// Six inbox message kinds, Inbox_Misc (0) through Inbox_Leaderboard_Weekly (5).
/// </summary>
public enum InboxMessageType { Inbox_Misc, Inbox_Thanks, Inbox_Maint, Inbox_Promo_short, Inbox_Reward_General, Inbox_Leaderboard_Weekly }
