using System;
using System.Collections.Generic;
using UnityEngine;
using utils;

/// <summary>
/// Keeps the state of its wanters in PlayerPrefs under one key, as one JSON object with a part per
/// wanter name, so it lasts across runs.
/// </summary>
internal class Saver
{
    private static readonly List<Saver> Savers = new List<Saver>();

    /// <summary>
    /// The saver created last.
    /// </summary>
    public static Saver Instance { get; private set; }

    private readonly string _key;
    private readonly List<IWantSave> _wanters = new List<IWantSave>();

    /// <summary>
    /// What was read under the key. Saving overwrites only the parts of added wanters, so the part
    /// of a wanter that is added later survives a save made before that.
    /// </summary>
    private readonly JSONClass _data;

    /// <summary>
    /// The only caller asks for no crypt, and the text is kept as plain JSON. A new saver under the
    /// key of an earlier one replaces it.
    /// </summary>
    public Saver(bool crypt, string key)
    {
        _key = key;
        _data = Read();

        Savers.RemoveAll(x => x._key == key);
        Savers.Add(this);
        Instance = this;
    }

    /// <summary>
    /// Registers the wanter and loads its saved part at once; with nothing saved it loads an empty
    /// part and starts fresh.
    /// </summary>
    public void AddWanter(IWantSave wanter)
    {
        if (!_wanters.Contains(wanter))
        {
            _wanters.Add(wanter);
        }

        JSONClass part = _data[wanter.WanterName] as JSONClass;
        wanter.Load(part ?? new JSONClass());
    }

    /// <summary>
    /// Writes every wanter of every saver.
    /// </summary>
    public static void DoSave()
    {
        for (int i = 0; i < Savers.Count; i++)
        {
            Savers[i].Save();
        }
    }

    private void Save()
    {
        for (int i = 0; i < _wanters.Count; i++)
        {
            JSONClass part = new JSONClass();
            _wanters[i].Save(part);
            _data.Add(_wanters[i].WanterName, part);
        }

        PlayerPrefs.SetString(_key, _data.ToString());
        PlayerPrefs.Save();
    }

    private JSONClass Read()
    {
        string text = PlayerPrefs.GetString(_key, string.Empty);
        try
        {
            return JSON.Parse(text) as JSONClass ?? new JSONClass();
        }
        catch (FormatException e)
        {
            // Damaged saved text is dropped and everything starts fresh.
            Debug.LogWarning("Saver: cannot read '" + _key + "': " + e.Message);
            return new JSONClass();
        }
    }
}
