// Stand-in for Unity's UnityEngine.Screen: a 1080x1920 portrait phone screen; SetResolution
// changes it (as in Unity), so tests can try other sizes.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;

        public static int height { get; private set; } = 1920;

        public static int sleepTimeout { get; set; } = -2;
    }
}
