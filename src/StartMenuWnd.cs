/*
 * Runs the start menu: btn_play opens the book at the player's last page, and every other button
 * is a development shortcut. These debug buttons and labels appear only in non-publish builds.
 * They can reset progress, complete a chapter or challenge, clear the asset cache, grant 500 of
 * each resource, or give the next unowned character. OnShow recomputes the debug labels from saved
 * progress, and the button handlers call it again after changing progress. The chapter count it
 * stores in _complete is also where the complete shortcut resumes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

internal class StartMenuWnd : GuiScreen
{
    private Button _debugReset;
    private Button _debugComplete;
    private Button _debugCache;
    private Button _debugChallenge;
    private Button _debugParts;
    private Button _debugPers;
    private Text _txtComplete;
    private Text _txtVersion;
    private Text _txtChallenge;
    private Text _txtPers;
    /// <summary>
    /// Number of levels completed in an unbroken run from level 1; set by OnShow and advanced by
    /// the debug-complete handler.
    /// </summary>
    private int _complete;

    protected override void OnLoad()
    {
        base.OnLoad();
        _debugReset = GetChild<Button>("btn_debug_reset");
        _debugComplete = GetChild<Button>("btn_debug_complete");
        _txtComplete = GetChild<Text>("txt_debug_complete");
        _txtVersion = GetChild<Text>("txt_debug_version");
        _debugCache = GetChild<Button>("btn_debug_cache");
        _debugChallenge = GetChild<Button>("btn_debug_challenge");
        _txtChallenge = GetChild<Text>("txt_debug_challenge");
        _debugParts = GetChild<Button>("btn_debug_parts");
        _debugPers = GetChild<Button>("btn_debug_pers");
        _txtPers = GetChild<Text>("txt_debug_pers");

        _debugReset.gameObject.SetActive(!LoaderContext.IsPublishBuild);
        _debugComplete.gameObject.SetActive(!LoaderContext.IsPublishBuild);
        _debugCache.gameObject.SetActive(!LoaderContext.IsPublishBuild);
        _debugChallenge.gameObject.SetActive(!LoaderContext.IsPublishBuild);
        _debugParts.gameObject.SetActive(!LoaderContext.IsPublishBuild);
        _debugPers.gameObject.SetActive(!LoaderContext.IsPublishBuild);
    }

    protected override void OnShow()
    {
        base.OnShow();

        if (!LoaderContext.IsPublishBuild && DataStorage.IsLoaded)
        {
            _complete = 0;
            // Assumes 30 levels per page and stops at the first level with no best score, so with
            // 3 pages and levels 1 to 42 scored the result is 42 out of 90.
            for (int i = 0; i < DataLoader.Instance.PagesCount * 30; i++)
            {
                if (DataStorage.Player.GetResult(i + 1).BestScores == 0)
                    break;

                _complete++;
            }

            List<int> challenges = new List<int>();
            // Collects distinct non-negative challenge ids in the order the chapters list them;
            // negative entries are skipped.
            for (int i = 0; i < DataLoader.Instance.PagesCount; i++)
            {
                M3Chapter data = M3Chapter.Load(i);
                for (int j = 0; j < data.Challenges.Count; j++)
                    if (data.Challenges[j] >= 0 && !challenges.Contains(data.Challenges[j]))
                        challenges.Add(data.Challenges[j]);
            }

            int comleteChalllenges = 0;
            for (int i = 0; i < challenges.Count; i++)
            {
                var row = DataStorage.Player.GetChallegeResult(challenges[i]).Results;
                // A challenge counts as complete when its result row has a sixth entry with a
                // score, and counting stops at the first incomplete one, so only a leading run is
                // counted.
                if (row.Count >= 6 && row[5].BestScores > 0)
                    comleteChalllenges++;
                else
                    break;
            }

            _txtComplete.text = _complete + " (" + DataLoader.Instance.PagesCount * 30 + ")";
            _txtVersion.text = "v: " + CurrentBundleVersion.Version;
            _txtChallenge.text = comleteChalllenges + " (" + challenges.Count + ")";
            _txtPers.text = string.Empty;
            // Shows the first personage, in dictionary order, that the player doesn't own, or
            // nothing if all are owned.
            foreach (var i in DataStorage.Personages)
            {
                if (!DataStorage.Player.HavePers(i.Key))
                {
                    _txtPers.text = "get " + i.Value.Name;
                    break;
                }
            }
        }
    }

    protected override void OnBtnClick(string btn, ClickAction action)
    {
        if (btn == "btn_play")
        {
            // Returns right after sending the event, so btn_play skips the trailing branches.
            MenuContext.Book.Open(DataStorage.Player.LastBookPage, false);
            base.OnBtnClick(btn, action);
            new AE_OpenBook().Send();
            return;
        }
        else if (btn == "btn_debug_reset")
        {
            DataStorage.Player.NewPlayer();
            Saver.DoSave();
            MenuContext.Book.UpdatePlayerProgress();
            OnShow();
        }
        else if (btn == "btn_debug_complete")
        {
            if (_complete >= DataLoader.Instance.PagesCount * 30)
                return;

            // Completes every level up to the end of the current page; step == 0 forces at least
            // one pass, so with _complete at 42 this fills levels 43 to 60, and at 30 it fills 31
            // to 60.
            for (int step = 0; _complete % 30 != 0 || step == 0; step++)
            {
                // Page is _complete / 30 and position _complete % 30; the third argument is the
                // one-based level number.
                GameData.SetupGame(M3Level.Load(_complete / 30, _complete % 30), 0, _complete + 1);
                _complete++;
                DbDropTable dropDb = DataStorage.DropTables[GameData.Level.RewardChest];
                // Pads the results list so the indexing by GameData.LevelId below cannot fall
                // outside it.
                while (DataStorage.Player.Results.Count <= GameData.LevelId)
                    DataStorage.Player.Results.Add(new MissionResult());
                var userInfo = FacebookData.GetUserInfo(DataStorage.Player.Vid);
                if (userInfo != null)
                {
                    userInfo.Progress = DataStorage.Player.Results.Count;
                    new SetUserCmd().DoIt();
                }
                MissionResult result = DataStorage.Player.Results[GameData.LevelId];
                result.BestScores = GameData.Level.Star3;
                result.Stars = 3;
                for (int i = 0; i < 3; i++)
                    dropDb.GenerateReward("debug");

                // Grants the drop table's crystal amount once per level, and adds the table's
                // personage only when one is set and not yet owned.
                DataStorage.Player.GainReward(new DbResVal(DbResVal.CrystalsId, dropDb.Crystals), "debug");
                if (dropDb.Pers > 0 && !DataStorage.Player.HavePers(dropDb.Pers))
                    DataStorage.Player.AddPers(dropDb.Pers);
            }

            Saver.DoSave();
            MenuContext.Book.UpdatePlayerProgress();
            Manager.StartCoroutine(LoaderContext.UpdatePlayerProgress());
            OnShow();
        }
        else if (btn == "btn_debug_challenge")
        {
            List<int> challenges = new List<int>();
            for (int i = 0; i < DataLoader.Instance.PagesCount; i++)
            {
                M3Chapter data = M3Chapter.Load(i);
                for (int j = 0; j < data.Challenges.Count; j++)
                    if (data.Challenges[j] >= 0 && !challenges.Contains(data.Challenges[j]))
                        challenges.Add(data.Challenges[j]);
            }

            // Repeats the OnShow scan to find the first incomplete challenge, then returns early
            // if every challenge is already complete.
            int comleteChalllenges = 0;
            for (int i = 0; i < challenges.Count; i++)
            {
                var row = DataStorage.Player.GetChallegeResult(challenges[i]).Results;
                if (row.Count >= 6 && row[5].BestScores > 0)
                    comleteChalllenges++;
                else
                    break;
            }

            if (comleteChalllenges >= challenges.Count)
                return;

            for (int i = 0; i < 5; i++)
            {
                GameData.SetupGame(M3Level.LoadChallenge(comleteChalllenges, i), 0, i + 1);
                DbDropTable dropDb = DataStorage.DropTables[GameData.Level.RewardChest];

                var row = DataStorage.Player.GetChallegeResult(comleteChalllenges).Results;
                // Pads the row to six entries, so the index below and the row[5] completion check
                // both have an entry to read.
                while (row.Count <= 5)
                    row.Add(new MissionResult());

                MissionResult result = row[GameData.LevelId];
                result.BestScores = 1;
                result.Stars = 3;
            }

            Saver.DoSave();
            Manager.StartCoroutine(LoaderContext.UpdatePlayerProgress());
            OnShow();
        }
        else if (btn == "btn_debug_cache")
        {
            // Clears Unity's asset cache and resets the saved book page to 0, so the next play
            // opens the book at its first page.
            Caching.ClearCache();
            DataStorage.Player.LastBookPage = 0;
            Saver.DoSave();
        }
        else if (btn == "btn_debug_parts")
        {
            // Grants 500 of every resource without saving, so the grant persists only if a later
            // save runs.
            foreach (var i in DataStorage.Resources)
            {
                DbResVal p = new DbResVal(i.Key, 500);
                DataStorage.Player.GainReward(p, "debug");
            }
        }
        else if (btn == "btn_debug_pers")
        {
            foreach (var i in DataStorage.Personages)
            {
                if (!DataStorage.Player.HavePers(i.Key))
                {
                    DataStorage.Player.AddPers(i.Key);
                    break;
                }
            }
            OnShow();
        }
        else
            base.OnBtnClick(btn, action);
    }
}
