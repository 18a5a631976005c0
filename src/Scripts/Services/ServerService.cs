/// <summary>
/// Holds no state or behaviour of its own beyond what CSingleton provides.
/// </summary>
public class ServerService : CSingleton
{
	public ServerService ()
	{
	}
}
