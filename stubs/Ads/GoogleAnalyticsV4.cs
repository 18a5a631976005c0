// Stand-in for Google Analytics' GoogleAnalyticsV4: nothing is sent.
public class GoogleAnalyticsV4
{
    public void LogEvent(EventHitBuilder builder) { }
    public void SetUserIDOverride(string userId) { }
}
