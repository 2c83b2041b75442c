using UnityEngine;

/// <summary>
/// A touch area of objectSize world units centred on the object.
/// </summary>
public class objectSizeGetter : MonoBehaviour
{
    public Vector2  objectSize = Vector2.one;

    /// <summary>
    /// The centre moved by x, y whole sizes; (0, 0) is the object's own centre.
    /// </summary>
    public Vector2 GetObjectPosition(int x, int y)
    {
        return (Vector2)transform.position + new Vector2(x * objectSize.x, y * objectSize.y);
    }
    public Rect GetObjectRect()
    {
        Vector2 pos = GetObjectPosition(0, 0) - objectSize * 0.5f;
        return new Rect(pos.x, pos.y, objectSize.x, objectSize.y);
    }
}
