// Stand-in for Unity's UnityEngine.QualitySettings: the quality level the game chooses changes nothing here.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static void SetQualityLevel(int index)
        {
        }
    }
}
