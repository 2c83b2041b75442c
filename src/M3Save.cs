/*
 * Serializable snapshot of a game: level, iteration, level id, move strings and a random value.
 * Load reads a file named m3load two directories above Application.dataPath and returns null when
 * that file is missing.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[System.Serializable]
class M3Save
{
    public List<string> Moves = new List<string>(100);
    public long Random;

    public M3Level Level;
    public int Iteration;
    public int LevelId;

    public M3Save()
    {
    }

    public void Save()
    {
    }

    public void Save(string to)
    {
    }

    static public M3Save Load()
    {
        // GetParent of the data folder, then its Parent again, which is two levels up.
        DirectoryInfo dir = Directory.GetParent(Application.dataPath).Parent;

        if (dir != null)
        {
            string path = dir.FullName;

            if (File.Exists(path + "/m3load"))
            {
                StreamReader sr = File.OpenText(path + "/m3load");
                string s = sr.ReadToEnd();
                sr.Close();

                return JsonUtility.FromJson<M3Save>(s);
            }
        }
        return null;
    }
};
