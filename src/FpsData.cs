/// <summary>
/// The lowest frame rate seen; LowFpsContentSwitcher turns to the light content below 25.
/// </summary>
static class FpsData
{
    public static int MinFps = 60;
}
