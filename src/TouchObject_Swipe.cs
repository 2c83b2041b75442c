/*
 * Detects a swipe for TouchObject: the pointer has to move at least swipeMinMagnitude world units
 * away from its touch-down point within swipeMaxTime seconds of going down. The check runs either
 * on every held update or only on release, depending on detectType. The stronger axis of the
 * movement decides which direction is reported through OnSwipe_Swipe.
 */
using UnityEngine;

public class TouchObject_Swipe : MonoBehaviour
{
    public enum SWIPE_DIRECTION
    {
        None,
        Up,
        Down,
        Left,
        Right,
    }

    public enum DETECT_TYPE
    {
        touch_up,
        touch_update,
    }

    public delegate void actionSwipe(SWIPE_DIRECTION deirection);
    public actionSwipe OnSwipe_Swipe = null;

    public DETECT_TYPE detectType = DETECT_TYPE.touch_update;

    /// <summary>
    /// World units and seconds of Time.timeSinceLevelLoad respectively.
    /// </summary>
    protected const float swipeMinMagnitude = 0.125f;
    protected const float swipeMaxTime = 0.35f;

    private bool isTouchDown = false;
    private PositionStruct startPs;
    private float touchDownTime;

    private Vector2 GetSwipeDirection(PositionStruct curPs)
    {
        var shift = (Vector2)(curPs.WorldPos - startPs.WorldPos);
        var magnitude = (float)(shift.magnitude);

        if (magnitude < swipeMinMagnitude)
        {
            return Vector2.zero;
        }
        else
        {
            return shift;
        }
    }

    /// <summary>
    /// Too late or too short returns without a result. Otherwise isTouchDown is cleared before the
    /// listener check, so a touch yields at most one swipe in update mode even with no listener.
    /// Example: shift (0.3,-0.1) has |x| &gt; |y| and x &gt; 0, so Right; with equal axes, as in
    /// (0.2,0.2), the vertical branch wins and Up is reported.
    /// </summary>
    private void CheckSwipe(PositionStruct ps)
    {
        if (Time.timeSinceLevelLoad - touchDownTime > swipeMaxTime)
        {
            return;
        }

        var sdShift = GetSwipeDirection(ps);

        if (sdShift == Vector2.zero)
        {
            return;
        }

        isTouchDown = false;

        if (OnSwipe_Swipe == null)
        {
            return;
        }

        if (Mathf.Abs(sdShift.x) > Mathf.Abs(sdShift.y))
        {
            if (sdShift.x > 0)
            {
                OnSwipe_Swipe(SWIPE_DIRECTION.Right);
            }
            else if (sdShift.x < 0)
            {
                OnSwipe_Swipe(SWIPE_DIRECTION.Left);
            }
        }
        else
        {
            if (sdShift.y > 0)
            {
                OnSwipe_Swipe(SWIPE_DIRECTION.Up);
            }
            else if (sdShift.y < 0)
            {
                OnSwipe_Swipe(SWIPE_DIRECTION.Down);
            }
        }
    }

    public void OnTouch_Down(PositionStruct ps)
    {
        startPs = new PositionStruct(ps);
        touchDownTime = Time.timeSinceLevelLoad;
        isTouchDown = true;
    }

    public void OnTouch_Up(PositionStruct ps)
    {
        if (detectType == DETECT_TYPE.touch_up)
        {
            CheckSwipe(ps);
        }

        isTouchDown = false;
    }

    /// <summary>
    /// Does nothing before a touch down or after a swipe has already fired during this touch.
    /// </summary>
    public void OnTouch_Update(PositionStruct ps)
    {
        if (isTouchDown == false)
        {
            return;
        }

        if (detectType == DETECT_TYPE.touch_update)
        {
            CheckSwipe(ps);
        }
    }
}
