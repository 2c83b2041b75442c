// Stand-in for Unity's UnityEngine.Cubemap: a texture asset the game only passes to materials.
namespace UnityEngine
{
    public sealed class Cubemap : Texture
    {
    }
}
