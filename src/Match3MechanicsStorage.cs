/*
 * Serializable builder for pages of mechanic names grouped under a game. A page's Add keeps names
 * unique within that page. On any page with a positive id, it also skips names already on the
 * game's first page.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
class Match3MechanicsStorage_Game
{
    public List<Match3MechanicsStorage_Page> Pages = new List<Match3MechanicsStorage_Page>();

    public void Add(Match3MechanicsStorage_Page _page)
    {
        Pages.Add(_page);
    }
}

[Serializable]
class Match3MechanicsStorage_Page
{
    public int pageID;

    public List<string> Mechanics = new List<string>();

    public Match3MechanicsStorage_Page(int _pageID)
    {
        pageID = _pageID;
    }

    public void Add(string mname, Match3MechanicsStorage_Game games)
    {
        if (games != null)
        {
            // Only the first page in the game's list is checked, whatever its id.
            if (pageID > 0 && games.Pages.Count > 0 && games.Pages[0].Mechanics.Contains(mname))
                 return;
        }

        if (!Mechanics.Contains(mname))
        {
            Mechanics.Add(mname);
        }
    }
}
