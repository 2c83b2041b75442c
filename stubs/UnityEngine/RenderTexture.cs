// Stand-in for Unity's UnityEngine.RenderTexture: a texture of a given size; nothing renders into it.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
