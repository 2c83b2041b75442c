// Stand-in for the iTween plug-in: the EaseType names the game uses, Hash, and ValueTo/Stop as a
// value tween (Vector2 from/to, easetype, time, onupdate) stepped on the frame loop that calls its
// "onupdate" method on the target's scripts each frame.
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutQuad,
        easeInOutSine,
        linear,
    }

    private Hashtable _args;
    private float _elapsed;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2);
        for (var i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>
    /// Unlike iTween, which also tweens floats, vectors, colours and rects and honours keys such as
    /// delay, oncomplete and onupdatetarget, this stub tweens only Vector2 and reads only from, to,
    /// time, easetype and onupdate.
    /// </summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        target.AddComponent<iTween>()._args = args;
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }

    private static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeOutQuad:
                return -t * (t - 2f);
            case EaseType.easeInOutSine:
                return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            default:
                return t;
        }
    }

    private void Update()
    {
        _elapsed += Time.deltaTime;
        var time = System.Convert.ToSingle(_args["time"]);
        var t = time > 0f ? Mathf.Clamp01(_elapsed / time) : 1f;
        var from = (Vector2)_args["from"];
        var value = from + ((Vector2)_args["to"] - from) * Ease((EaseType)_args["easetype"], t);
        if (_args["onupdate"] is string method)
        {
            foreach (var mb in GetComponents<MonoBehaviour>())
            {
                var mi = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Vector2) }, null);
                mi?.Invoke(mb, new object[] { value });
            }
        }
        if (t >= 1f)
        {
            Destroy(this);
        }
    }
}
