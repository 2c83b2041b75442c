/// <summary>
/// Lets an object react to a swipe with its direction.
/// </summary>
public interface ITouchObject_Swipe
{
    void OnTouch_Swipe(TouchObject obj, TouchObject_Swipe.SWIPE_DIRECTION swipeDirection);
}
