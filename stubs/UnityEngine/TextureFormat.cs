// Stand-in for Unity's UnityEngine.TextureFormat (the formats the game names; values as in Unity).
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }
}
