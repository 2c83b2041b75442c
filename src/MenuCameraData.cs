/*
 * Serializable snapshot of a menu camera's position, rotation, anchor and scroll.
 */
using UnityEngine;

[System.Serializable]
internal class MenuCameraData
{
    public bool IsValid;
    public float Pos;
    public Quaternion Rot;
    public Vector3 AnchorPos;
    public float Scroll;
}
