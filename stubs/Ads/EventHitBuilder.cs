// Stand-in for Google Analytics' EventHitBuilder: builds one analytics event (category and action).
public class EventHitBuilder
{
    public string eventCategory = string.Empty;
    public string eventAction = string.Empty;

    public EventHitBuilder SetEventCategory(string category) { eventCategory = category; return this; }
    public EventHitBuilder SetEventAction(string action) { eventAction = action; return this; }
}
