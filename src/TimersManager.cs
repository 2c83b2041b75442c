using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives every live Tween from the frame loop until it is done. The host object is created on
/// first need and kept across scene loads.
/// </summary>
class TimersManager : MonoBehaviour
{
    private static TimersManager _host;
    private static readonly List<Tween> _tweens = new List<Tween>();


    public static void Add(Tween tween)
    {
        if (_host == null)
        {
            // A host destroyed with its world leaves tweens of that world that nothing will finish.
            if (!ReferenceEquals(_host, null))
            {
                _tweens.Clear();
            }
            var go = new GameObject("TimersManager");
            DontDestroyOnLoad(go);
            _host = go.AddComponent<TimersManager>();
        }
        if (!_tweens.Contains(tween))
        {
            _tweens.Add(tween);
        }
    }


    public static void Remove(Tween tween)
    {
        _tweens.Remove(tween);
    }


    public static void RemoveAll()
    {
        _tweens.Clear();
    }


    /// <summary>
    /// Works on a copy, so callbacks may add or remove tweens: added ones start next frame, removed
    /// ones are skipped. A tween that became done is dropped even if its callback throws.
    /// </summary>
    private void Update()
    {
        float dt = Time.deltaTime;
        foreach (var tween in _tweens.ToArray())
        {
            if (!_tweens.Contains(tween))
            {
                continue;
            }
            if (!tween.IsAlive)
            {
                tween.DoAlive();
            }
            try
            {
                tween.DoUpdate(dt);
            }
            finally
            {
                if (tween.IsDone)
                {
                    _tweens.Remove(tween);
                }
            }
        }
    }
}
