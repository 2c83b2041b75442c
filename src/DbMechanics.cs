/*
 * Serializable pages of mechanic names keyed by page id; GetMechanicsPage returns the first
 * matching page's own list, or a new empty list when none matches.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class DbMechanicsPage
{
    public int pageID;
    public List<string> Mechanics;
}

[Serializable]
public class DbMechanics
{
    public List<DbMechanicsPage> Pages;

    public List<string> GetMechanicsPage(int pageID)
    {
        foreach (DbMechanicsPage page in Pages)
        {
            if (page.pageID == pageID)
                return page.Mechanics;
        }
        return new List<string>();
    }
}
