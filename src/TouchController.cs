using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the pointer to the nearest touch object under it: down, stay updates while held, then up.
/// </summary>
class TouchController : MonoBehaviour
{
    public static TouchController instance;

    List<TouchObject>       list_Objects = new List<TouchObject>();
    TouchObject             touchObject;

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

        if (touchObject == obj)
            touchObject = null;
    }
    // ============================================================================================================ FUNC STEEP
    void Update()
    {
        Vector3 pos             = Input.mousePosition;

        if (Input.GetMouseButtonDown(0))
        {
            touchObject         = null;
            float distance      = float.MaxValue;
            foreach (TouchObject obj in list_Objects)
            {
                if (obj.IsLockToCheck || !obj.CheckContainsPos(pos))
                    continue;

                obj.SetCurrentPositionStruct(pos, true);
                if (obj.GetStartTouchDistance() < distance)
                {
                    distance    = obj.GetStartTouchDistance();
                    touchObject = obj;
                }
            }

            if (touchObject != null)
                touchObject.OnTouch_EventDown();
        }
        else if (touchObject != null && Input.GetMouseButton(0))
        {
            touchObject.SetCurrentPositionStruct(pos, false);
            touchObject.OnTouch_EventDown_StayUpdate();
        }
        else if (touchObject != null)
        {
            TouchObject obj     = touchObject;
            touchObject         = null;

            obj.SetCurrentPositionStruct(pos, false);
            if (obj.CheckContainsPos(pos))
                obj.OnTouch_EventUp();
            else
                obj.OnTouch_EventUpOutside();
            obj.OnTouch_EventUpUniversal();
        }
    }
    // ============================================================================================================ INIT
    void Awake()
    {
        instance = this;
    }
}
