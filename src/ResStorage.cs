using UnityEngine;
using utils;

/// <summary>
/// Loads assets by Resources path; a missing asset gives null.
/// </summary>
internal static class ResStorage
{
    public static string GetText(string path)
    {
        var asset = Resources.Load<TextAsset>(path);
        return asset != null ? asset.text : null;
    }

    /// <summary>
    /// A missing or empty text gives a null node, not null.
    /// </summary>
    public static JSONNode GetJson(string path)
    {
        return JSON.Parse(GetText(path));
    }

    public static Sprite GetSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// The prefab's root ExtMonoBeh, so callers clone it with Clone&lt;T&gt;(parent).
    /// </summary>
    public static ExtMonoBeh GetPrefab(string path)
    {
        var go = Resources.Load<GameObject>(path);
        return go != null ? go.GetComponent<ExtMonoBeh>() : null;
    }
}
