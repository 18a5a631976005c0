/// <summary>
/// Picks server base URLs from one shared static ServerType, which starts as Production and can be
/// changed through ConnectServer. UrlGameServer and SharedServerUrl map each value in the same way.
/// Development gives localhost on ports 20002 and 10000, and Staging and Production give their own
/// hosts. Any other value, which in this enum is only Test, falls through to a last host. Because
/// the setting is a single static, changing it affects both URLs for every later read. Each URL
/// ends in a slash. Platform and the private asset subfolder always return "Android".
/// </summary>
public sealed class Domain
{
    public enum ServerType { Development, Staging, Production, Test }
    static ServerType s_serverType = ServerType.Production;
    
    public static string UrlGameServer
    {
        get
        {
            if(s_serverType == ServerType.Development)
                return "http://localhost:20002/";
            else if(s_serverType == ServerType.Staging)
            {
                return "http://runner.staging.bridelia.com/";
            }
            else if(s_serverType == ServerType.Production)
            {
                return "https://runner.production.bridelia.com/";
            }

            return "http://s.staging.bridelia.com:20002/";
        }
    }

    public static ServerType ConnectServer
    {
        get
        {
            return s_serverType;
        }
        set
        {
            s_serverType = value;
        }
    }

    private static string AssetSubForder
    {
        get
        {
            return "Android";
        }
    }

    public static string Platform
    {
        get
        {
            return "Android";
        }
    }

    public static string SharedServerUrl
    {
        get
        {
            if(s_serverType == ServerType.Development)
                return "http://localhost:10000/";
            else if(s_serverType == ServerType.Staging)
            {
                return "http://shared.staging.bridelia.com/";
            }
            else if(s_serverType == ServerType.Production)
            {
                return "https://shared.production.bridelia.com/";
            }

            return "http://s.staging.bridelia.com/";
        }
    }
}
