// Stand-in for Unity's UnityEngine.ScreenCapture: nothing is rendered, so a capture is a blank screen-sized texture.
namespace UnityEngine
{
    public static class ScreenCapture
    {
        public static Texture2D CaptureScreenshotAsTexture()
        {
            return new Texture2D(Mathf.Max(Screen.width, 1), Mathf.Max(Screen.height, 1), TextureFormat.RGBA32, false);
        }
    }
}
