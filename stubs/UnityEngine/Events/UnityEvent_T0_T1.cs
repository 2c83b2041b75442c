// Stand-in for Unity's UnityEngine.Events.UnityEvent<T0, T1>: an event with two arguments.
namespace UnityEngine.Events
{
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public UnityEvent()
        {
        }

        public void AddListener(UnityAction<T0, T1> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var call in PrepareInvoke())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }
}
