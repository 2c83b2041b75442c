/*
 * Shared grid sizes: each cell is 70 by 70 units, with no shift.
 */
using UnityEngine;

public class ConstCells : MonoBehaviour
{
    public static Vector2   cellSize = Vector2.one * 70f;
    public static Vector2   cellShift = Vector2.one * 0f;
}
