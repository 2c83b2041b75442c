using System;
using System.Collections.Generic;

/// <summary>
/// Event bus: listeners register for an int type and hear every event sent with that type.
/// </summary>
internal class EventsManager
{
    private static EventsManager _instance;

    private readonly Dictionary<int, List<IEventListener>> _listeners = new Dictionary<int, List<IEventListener>>();

    public static EventsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new EventsManager();
            }
            return _instance;
        }
    }

    public void AddListener(int type, IEventListener listener)
    {
        List<IEventListener> listeners;
        if (!_listeners.TryGetValue(type, out listeners))
        {
            listeners = new List<IEventListener>();
            _listeners.Add(type, listeners);
        }

        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void Invoke(Enum type, string data = null, int param = 0, ExtMonoBeh sender = null)
    {
        Invoke(Convert.ToInt32(type), data, param, sender);
    }

    /// <summary>
    /// Calls the listeners of the type in the order they were added, until one returns true.
    /// </summary>
    public void Invoke(int type, string data = null, int param = 0, ExtMonoBeh sender = null)
    {
        List<IEventListener> listeners;
        if (!_listeners.TryGetValue(type, out listeners))
        {
            return;
        }

        listeners.RemoveAll(IsDestroyed);

        // A copy is walked, since a listener may add listeners while it handles the event.
        foreach (IEventListener listener in listeners.ToArray())
        {
            if (!IsDestroyed(listener) && listener.OnEvent(type, data, param, sender))
            {
                break;
            }
        }
    }

    private static bool IsDestroyed(IEventListener listener)
    {
        // A destroyed Unity object compares equal to null through Unity's own ==.
        UnityEngine.Object obj = listener as UnityEngine.Object;
        return !ReferenceEquals(obj, null) && obj == null;
    }
}
