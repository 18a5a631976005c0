// Stand-in for the Facebook SDK's Facebook.Unity.FB: no account can sign in here, so every login, Graph API call
// and app request answers with an error; every call is recorded in Calls.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST }

    public static class FB
    {
        private const string NoAccount = "No Facebook account can sign in here.";

        /// <summary>What the game asked of Facebook, one line a call (not the SDK's API).</summary>
        public static readonly List<string> Calls = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete)
        {
            Calls.Add("Init");
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Calls.Add("LogInWithReadPermissions " + string.Join(",", permissions ?? new string[0]));
            if (callback != null) callback(new FBResult(NoAccount));
        }

        public static void LogOut()
        {
            Calls.Add("LogOut");
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            Calls.Add("API " + method + " " + query);
            if (callback != null) callback(new FBResult(NoAccount));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Calls.Add("API " + method + " " + query);
            if (callback != null) callback(new FBResult(NoAccount));
        }

        public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
            int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback)
        {
            Calls.Add("AppRequest " + title + ": " + message);
            if (callback != null) callback(new FBResult(NoAccount));
        }
    }
}
