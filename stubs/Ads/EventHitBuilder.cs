// Stand-in for Google Analytics' EventHitBuilder: builds one analytics event (category and action); nothing reads it here.
public class EventHitBuilder
{
    public EventHitBuilder SetEventCategory(string category) { return this; }
    public EventHitBuilder SetEventAction(string action) { return this; }
}
