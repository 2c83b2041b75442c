namespace ActionProcessTool
{
    /// <summary>
    /// Group a touch object belongs to.
    /// </summary>
    public enum TOUCH_OBJECT_TAG
    {
        def,
    }
}
