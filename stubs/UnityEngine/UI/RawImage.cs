// Stand-in for Unity's UnityEngine.UI.RawImage: a texture on the UI; it keeps the values set on it.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
    }
}
