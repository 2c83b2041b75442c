/*
 * Extension methods that attach a click listener which passes the clicked GameObject to a handler;
 * the GameObject overload adds a Button first if none exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class UIExtensions
{
    public static void SetOnClick(this Button go, Action<GameObject> handler)
    {
        go.onClick.AddListener(() => {
            // The null check runs at click time, so a null handler still adds a listener that does
            // nothing.
            if(handler != null) { handler(go.gameObject); }
        });
    }


    public static void SetOnClick(this GameObject go, Action<GameObject> handler)
    {
        Button b = go.GetComponent<Button>();
        if(b == null) { b = go.AddComponent<Button>(); }
        b.onClick.AddListener(() => {
            if (handler != null) { handler(go); }
        });
    }
}
