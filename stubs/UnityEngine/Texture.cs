// Stand-in for Unity's UnityEngine.Texture: an image's size (nothing is drawn here).
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }
}
