// Stand-in for the Facebook SDK's result objects: here always an error result, with no data.
using UnityEngine;

namespace Facebook.Unity
{
    public class FBResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        public FBResult(string error) { Error = error; }

        public string Error { get; private set; }
        public string RawResult { get { return null; } }
        public Texture2D Texture { get { return null; } }
    }
}
