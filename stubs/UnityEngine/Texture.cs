// Stand-in for Unity's UnityEngine.Texture: size and sampling settings; nothing lives on a GPU.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }

        public int height { get; internal set; }

        public TextureWrapMode wrapMode { get; set; }
    }
}
