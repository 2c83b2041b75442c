using UnityEngine;

/// <summary>
/// One pointer position in the screen, viewport and world coordinates of a camera.
/// </summary>
public class PositionStruct
{
    public Vector3  ScreenPos;
    public Vector3  ViewPos;
    public Vector3  WorldPos;

    public PositionStruct() { }
    public PositionStruct(PositionStruct ps) { SetPositionStruct(ps); }

    public void SetPositionStruct(PositionStruct ps)
    {
        ScreenPos   = ps.ScreenPos;
        ViewPos     = ps.ViewPos;
        WorldPos    = ps.WorldPos;
    }
    public void SetScreenPos(Vector3 screenPos, Camera camera)
    {
        ScreenPos   = screenPos;
        ViewPos     = camera.ScreenToViewportPoint(screenPos);
        WorldPos    = camera.ScreenToWorldPoint(screenPos);
    }
    public void SetWorldPos(Vector3 worldPos, Camera camera)
    {
        WorldPos    = worldPos;
        ScreenPos   = camera.WorldToScreenPoint(worldPos);
        ViewPos     = camera.WorldToViewportPoint(worldPos);
    }
    /// <summary>
    /// Keeps only the difference from ps, e.g. the step since the previous position.
    /// </summary>
    public void SetDiff(PositionStruct ps)
    {
        ScreenPos   -= ps.ScreenPos;
        ViewPos     -= ps.ViewPos;
        WorldPos    -= ps.WorldPos;
    }
}
