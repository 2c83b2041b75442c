/// <summary>
/// Lets an object react when a touch goes down on it.
/// </summary>
public interface ITouchObject_Down
{
    void OnTouch_Down(TouchObject obj);
}
