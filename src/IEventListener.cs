/// <summary>
/// Receives a typed event with string and int data from an ExtMonoBeh sender.
/// </summary>
internal interface IEventListener
{
    bool OnEvent(int type, string eventData, int eventParam, ExtMonoBeh sender);
}
