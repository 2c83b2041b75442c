/*
 * Serializable list of dev level categories; GetCategory falls back to the first category when no
 * id matches, so an empty list makes it throw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class DevLevels
{
    public List<DevLevelsCategory> Categories = new List<DevLevelsCategory>();

    public DevLevelsCategory GetCategory(int id)
    {
        for (int i = 0; i < Categories.Count; i++)
        {
            if (Categories[i].Id == id)
                return Categories[i];
        }
        return Categories[0];
    }
}
