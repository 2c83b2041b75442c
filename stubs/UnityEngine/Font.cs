// Stand-in for Unity's UnityEngine.Font: a font asset with the material its glyphs are drawn with.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Material material { get; set; }
    }
}
