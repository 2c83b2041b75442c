using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

internal static class Helper
{
    private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);

    // State of the synced generator (splitmix64), kept apart from UnityEngine.Random.
    private static ulong _randState = (ulong)DateTime.UtcNow.Ticks;

    /// <summary>
    /// Seconds since 1970-01-01 UTC. uint, as callers store it in uint fields and cast it to long
    /// to compare with long timers.
    /// </summary>
    public static uint TimeStamp
    {
        get { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    /// <summary>
    /// Milliseconds since 1970-01-01 by the device's local clock.
    /// </summary>
    public static long LocalTimeStampMs
    {
        get { return (long)(DateTime.Now - Epoch).TotalMilliseconds; }
    }

    /// <summary>
    /// With no parent given, the copy goes beside its original (a prefab asset's stays at the root).
    /// </summary>
    public static GameObject Clone(GameObject go, Transform parent)
    {
        return UnityEngine.Object.Instantiate(go, parent != null ? parent : go.transform.parent);
    }

    /// <summary>
    /// Returns null without cloning when go is null or has no T.
    /// </summary>
    public static T Clone<T>(GameObject go, Transform parent) where T : Component
    {
        if (go == null || go.GetComponent<T>() == null)
        {
            return null;
        }
        return Clone(go, parent).GetComponent<T>();
    }

    /// <summary>
    /// The first active child component T named name, as ExtMonoBeh.GetChild.
    /// </summary>
    public static T GetChild<T>(GameObject go, string name) where T : Component
    {
        T[] cs = go.GetComponentsInChildren<T>();
        return cs.FirstOrDefault(item => item.name == name);
    }

    /// <summary>
    /// Shows the first count items of pool, cloning sample beside itself when there are too few
    /// (onCreate runs once for each new item). Extra items are hidden, not destroyed, so pool.Count
    /// can stay above count. The sample itself is a hidden template and never part of the pool.
    /// </summary>
    public static void ResizePool<T>(this List<T> pool, T sample, int count, Action<T> onCreate = null) where T : ExtMonoBeh
    {
        while (pool.Count < count)
        {
            var item = sample.Clone<T>(sample.transform.parent);
            pool.Add(item);
            if (onCreate != null)
            {
                onCreate(item);
            }
        }
        for (int i = 0; i < pool.Count; i++)
        {
            pool[i].Visible = i < count;
        }
        sample.Visible = false;
    }

    public static bool IsEqual(this float a, float b = 0f, float epsilon = 0.00001f)
    {
        return Mathf.Abs(a - b) < epsilon;
    }

    public static void SetRandomize(long seed)
    {
        _randState = (ulong)seed;
    }

    /// <summary>
    /// A number from the synced sequence, from the smaller bound (inclusive) to the larger one
    /// (exclusive), so SyncRand(0, list.Count) and SyncRand(list.Count, 0) both give an index.
    /// Equal bounds give that bound.
    /// </summary>
    public static int SyncRand(int min, int max)
    {
        long lo = Math.Min(min, max);
        long range = Math.Abs((long)max - min);
        if (range == 0)
        {
            return min;
        }
        return (int)(lo + (long)(NextRand() % (ulong)range));
    }

    private static ulong NextRand()
    {
        ulong z = _randState += 0x9E3779B97F4A7C15UL;
        z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
        z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
        return z ^ (z >> 31);
    }

    /// <summary>
    /// Lower-case hex MD5 of the UTF-8 bytes of s.
    /// </summary>
    public static string Md5Sum(string s)
    {
        using (var md5 = MD5.Create())
        {
            var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(s));
            var sb = new StringBuilder(hash.Length * 2);
            foreach (var b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Reads a hex colour: "rrggbb" or "rrggbbaa", with or without a leading '#'. Anything else
    /// gives white.
    /// </summary>
    public static Color ColorFromInt(string hex)
    {
        if (string.IsNullOrEmpty(hex))
        {
            return Color.white;
        }
        hex = hex.TrimStart('#');
        uint val;
        if ((hex.Length != 6 && hex.Length != 8) ||
            !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out val))
        {
            return Color.white;
        }
        if (hex.Length == 6)
        {
            val = (val << 8) | 0xff;
        }
        return new Color(((val >> 24) & 0xff) / 255f, ((val >> 16) & 0xff) / 255f,
            ((val >> 8) & 0xff) / 255f, (val & 0xff) / 255f);
    }

    /// <summary>
    /// "rrggbb" for a rich-text colour tag; alpha is left out.
    /// </summary>
    public static string ColorToHex(Color c)
    {
        return ToByte(c.r).ToString("x2") + ToByte(c.g).ToString("x2") + ToByte(c.b).ToString("x2");
    }

    private static int ToByte(float v)
    {
        return Mathf.RoundToInt(Mathf.Clamp01(v) * 255f);
    }

    /// <summary>
    /// The last run of digits in s (with a '-' right before it), e.g. "task_item2" gives 2, "-5"
    /// gives -5. No digits, or a number too large for an int, give 0.
    /// </summary>
    public static int Parse(string s)
    {
        if (string.IsNullOrEmpty(s))
        {
            return 0;
        }
        int end = s.Length - 1;
        while (end >= 0 && !char.IsDigit(s[end]))
        {
            end--;
        }
        if (end < 0)
        {
            return 0;
        }
        int start = end;
        while (start > 0 && char.IsDigit(s[start - 1]))
        {
            start--;
        }
        if (start > 0 && s[start - 1] == '-')
        {
            start--;
        }
        int res;
        return int.TryParse(s.Substring(start, end - start + 1), NumberStyles.AllowLeadingSign,
            CultureInfo.InvariantCulture, out res) ? res : 0;
    }

    /// <summary>
    /// The enum value named (or numbered) by s, or def when s does not parse.
    /// </summary>
    public static T Parse<T>(string s, T def) where T : struct, Enum
    {
        T res;
        return Enum.TryParse(s, out res) ? res : def;
    }

    public static string RemoveAll(string s, char c)
    {
        return s == null ? null : s.Replace(c.ToString(), string.Empty);
    }

    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Materials from asset bundles can arrive with shaders that don't render here; each one is
    /// swapped for the local shader of the same name.
    /// </summary>
    public static void HackBundleMaterials(this GameObject go)
    {
        foreach (var r in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (var m in r.sharedMaterials)
            {
                if (m == null || m.shader == null)
                {
                    continue;
                }
                var shader = Shader.Find(m.shader.name);
                if (shader != null)
                {
                    m.shader = shader;
                }
            }
        }
    }
}
