/// <summary>
/// Callbacks that receive the TouchObject whose touch was released, in three variants.
/// </summary>
public interface ITouchObject_Up
{
    void OnTouch_Up(TouchObject obj);
    void OnTouch_UpOutside(TouchObject obj);
    void OnTouch_UpUniversal(TouchObject obj);
}
