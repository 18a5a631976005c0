// Stand-in for Google Analytics' GoogleAnalyticsV4: nothing is sent; the events and the user id are recorded.
using System.Collections.Generic;

public class GoogleAnalyticsV4
{
    /// <summary>The events logged, in order (not the plug-in's API).</summary>
    public readonly List<EventHitBuilder> Events = new List<EventHitBuilder>();
    /// <summary>The user id set for the hits (not the plug-in's API).</summary>
    public string UserId { get; private set; }

    public void LogEvent(EventHitBuilder builder) { Events.Add(builder); }
    public void SetUserIDOverride(string userId) { UserId = userId; }
}
