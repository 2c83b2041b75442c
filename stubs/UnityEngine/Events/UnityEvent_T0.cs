// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0>: an event with one argument.
namespace UnityEngine.Events
{
    /// <summary>
    /// Unlike Unity's UnityEvent&lt;T0&gt;, there is no RemoveListener or RemoveAllListeners, so an
    /// added listener stays.
    /// </summary>
    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in PrepareInvoke())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
