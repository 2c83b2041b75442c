// Stand-in for Unity's UnityEngine.Events.UnityEvent: an event without arguments.
namespace UnityEngine.Events
{
    /// <summary>
    /// Unlike Unity's UnityEvent, there is no RemoveListener or RemoveAllListeners, so an added
    /// listener stays for good.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void Invoke()
        {
            foreach (var call in PrepareInvoke())
            {
                ((UnityAction)call)();
            }
        }
    }
}
