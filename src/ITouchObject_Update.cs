/*
 * Callbacks for a held-down TouchObject; OnTouch_DownPosition also returns a Vector3 for
 * newWorldPos.
 */
using UnityEngine;

public interface ITouchObject_Update
{
    void OnTouch_DownMove_Update(TouchObject obj);
    void OnTouch_DownStay_Update(TouchObject obj);
    Vector3 OnTouch_DownPosition(TouchObject obj, Vector3 newWorldPos);
}
