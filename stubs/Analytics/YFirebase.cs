// Stand-in for the YPlugins Firebase wrapper's YFirebase: accepts Init and does nothing.
public static class YFirebase
{
    public static void Init()
    {
    }
}
