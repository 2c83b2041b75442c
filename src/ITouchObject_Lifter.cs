/*
 * Lets an object follow a drag, given a shift on each update.
 */
using UnityEngine;

public interface ITouchObject_Lifter
{
    void OnTouch_LifterUpdate(TouchObject obj, Vector2 shift);
}
