/*
 * Keeps a queue of serialized analytic lines that survives restarts by mirroring it to a file, one
 * line per entry, and uploads entries one at a time. The instance is created lazily and filled
 * from the file on first access, and every Add or Remove that changes the queue rewrites the whole
 * file. Send posts the front entry through CmdAnalytics and blocks further sends until OnResult.
 * On success, that command removes the entry and calls Send again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

class AnalyticStorage
{
    #region public

    static AnalyticStorage Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new AnalyticStorage();
                _instance.Load();
            }
            return _instance;
        }
    }

    string GetFileName()
    {
        // The file sits in the persistent data folder and is named after the application
        // identifier.
        string name = "/" + Application.identifier + ".astorage";
        name = Application.persistentDataPath + name;
        return name;
    }

    void Load()
    {
        _pool.Clear();
        // Any failure, including a missing file on first run, leaves the queue empty.
        try
        {
            string name = GetFileName();
            Directory.CreateDirectory(new FileInfo(name).Directory.FullName);
            using (StreamReader sr = File.OpenText(name))
            {
                while (!sr.EndOfStream)
                {
                    string data = sr.ReadLine();
                    if (!string.IsNullOrEmpty(data))
                        _pool.Add(data);
                }
            }
        }
        catch (Exception)
        { }
    }

    void Save()
    {
        string name = GetFileName();
        Directory.CreateDirectory(new FileInfo(name).Directory.FullName);
        // FileMode.Create truncates an existing file, so what is written replaces the previous
        // contents.
        using (FileStream fs = File.Open(name, FileMode.Create))
        {
            foreach (var data in _pool)
            {
                var info = data + "\n";
                var infoBytes = Encoding.UTF8.GetBytes(info);
                fs.Write(infoBytes, 0, infoBytes.Length);
            }
        }
    }

    public static void Add(string data)
    {
        // Lines are queued only in publish builds, and an exact duplicate of a queued line is
        // ignored.
        if (LoaderContext.IsPublishBuild
            && !Instance._pool.Contains(data))
        {
            Instance._pool.Add(data);
            Instance.Save();
        }
    }

    public static void Remove(string data)
    {
        if (Instance._pool.Contains(data))
        {
            Instance._pool.Remove(data);
            Instance.Save();
        }
    }

    public static void Send()
    {
        // One line at a time: the next goes when the server has answered the last.
        if (!IsEmpty() && !_waitResult)
        {
            _waitResult = true;
            // IsEmpty has already gone through Instance, so _instance is set here. The front line
            // stays queued until the server confirms it.
            new CmdAnalytics(_instance._pool[0]).DoIt();
        }
    }

    public static void OnResult()
    {
        _waitResult = false;
    }

    public static bool IsEmpty()
    {
        return Instance._pool.Count == 0;
    }
    #endregion

    #region private
    private static AnalyticStorage _instance;
    private readonly List<string> _pool = new List<string>();
    private static bool _waitResult = false;
    #endregion
}
