using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the touch objects that chips register; each is initialised as it is added.
/// </summary>
class TouchController : MonoBehaviour
{
    public static TouchController instance;

    List<TouchObject>       list_Objects = new List<TouchObject>();

    // ============================================================================================================ FUNC
    public void AddObject(TouchObject obj)
    {
        obj.Init();

        if (!list_Objects.Contains(obj))
            list_Objects.Add(obj);
    }
    public void RemoveObject(TouchObject obj)
    {
        list_Objects.Remove(obj);
    }
    // ============================================================================================================ INIT
    void Awake()
    {
        instance = this;
    }
}
