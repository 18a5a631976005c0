// Stand-in for Unity's UnityEngine.WWWForm: form fields for a request; the only one made here goes to FB.API, which
// sends nothing, so the fields are not kept.
namespace UnityEngine
{
    public class WWWForm
    {
        public void AddField(string fieldName, string value) { }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { }
    }
}
