// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData: the data passed with a UI event.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
