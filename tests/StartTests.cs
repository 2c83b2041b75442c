/*
 * Checks how the game starts against its loaded tables: the loading scene's request for the menu,
 * the signature check on edited params tables, a save read back by a second Saver, the loader's
 * progress count, and a full pass from the loader to the game against a local server process.
 * Every test first calls LoadedGame.EnsureLoaded. Where a test changes the shared player's lists
 * or current character, it copies them first and puts them back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests
{
    [Fact]
    public void LoadingSceneAsksForTheMenuWithTheShippedTablesLoaded()
    {
        LoadedGame.EnsureLoaded();

        Assert.Equal("menu", LoadedGame.RequestedScene);
        Assert.Equal("", LoadedGame.ErrorLog);
        Assert.True(DataStorage.IsLoaded);
    }

    [Fact]
    public void ParamsTableWhoseSignatureDoesNotMatchTakesItsBadSignaturePath()
    {
        LoadedGame.EnsureLoaded();
        var resources = ResStorage.GetText("Params/resources");
        var constants = ResStorage.GetText("Params/constants");

        var shipped = JsonUtility.FromJson<DbResources>(resources);
        // The shipped text passes its check, so no resource ends with the CrystalPrice of 1000
        // that a failed check leaves on every resource below.
        shipped.CheckSignature();
        Assert.DoesNotContain(shipped.Resources, x => x.CrystalPrice == 1000);

        // Editing one value of the text without signing it again makes the check fail, and every
        // resource then gets a CrystalPrice of 1000.
        var changed = JsonUtility.FromJson<DbResources>(resources.Replace("\"Value\": 5", "\"Value\": 50"));
        changed.CheckSignature();
        Assert.All(changed.Resources, x => Assert.Equal(1000, x.CrystalPrice));

        // The start's publish build falls back to its own constants.
        var changedConstants = JsonUtility.FromJson<DbConstants>(constants.Replace("\"StartupCrystals\": 100", "\"StartupCrystals\": 900"));
        changedConstants.CheckSignature();
        Assert.Equal(0, changedConstants.StartupCrystals);
        Assert.Equal(1, changedConstants.StartupHearts);
    }

    [Fact]
    public void SavedPlayerAndOptionsLoadBackInANewSaver()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        // The second Saver uses the same name, "start_test", so it reads what DoSave wrote for the
        // first one.
        var saver = new Saver(false, "start_test");
        var options = new Options();
        var first = new Player();
        saver.AddWanter(options);
        saver.AddWanter(first);
        options.Sound = false;
        options.CurLang = SystemLanguage.French;
        first.Data.Results.Add(new MissionResult { BestScores = 700, Stars = 2 });
        first.Data.Progress.LevelId = 2;
        Saver.DoSave();

        var again = new Player();
        var optionsAgain = new Options();
        saver = new Saver(false, "start_test");
        // Adding the wanters to the new saver is what fills optionsAgain and again with the stored
        // data; no separate load call follows.
        saver.AddWanter(optionsAgain);
        saver.AddWanter(again);
        again.Data.JobAfterLoad();
        // Sets the language back to English, whatever the loaded options chose, so later tests
        // read English texts.
        Lang.Instance.SetLang(SystemLanguage.English);

        Assert.False(optionsAgain.Sound);
        // Music was not changed before saving, so the value written for it comes back as true.
        Assert.True(optionsAgain.Music);
        Assert.Equal(SystemLanguage.French, optionsAgain.CurLang);
        Assert.Equal(first.Data.CreateTime, again.Data.CreateTime);
        // The added result reads back at index 1, behind the entry the list already held.
        Assert.Equal(700, again.Data.Results[1].BestScores);
        Assert.Equal(2, again.Data.Progress.LevelId);
    }

    [Fact]
    public void UpdatePlayerProgressCountsTheLastScoredResultAndTheChallengeItReaches()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        var results = DataStorage.Player.Results;
        var kept = new List<MissionResult>(results);
        try
        {
            // Ten results scored 500 and then two scored 0: PlayerProgress comes out as 10, the
            // count up to the last scored result, not the 12 entries.
            results.Clear();
            for (int i = 0; i < 12; i++)
                results.Add(new MissionResult { BestScores = i < 10 ? 500 : 0 });

            // UpdatePlayerProgress is a coroutine, so it runs on the loader's MonoBehaviour and
            // needs frames stepped before it finishes.
            DataLoader.Instance.StartCoroutine(LoaderContext.UpdatePlayerProgress());
            EngineLoop.Run(30);

            Assert.Equal(10, LoaderContext.PlayerProgress);
            // Fireball's parts (14) as owned; level 10's challenge chest frees Bigfoot (15), and the
            // next by order, Troll (16), follows.
            Assert.Equal(new[] { 14, 15, 16 }, LoaderContext.AvailableParts);
        }
        finally
        {
            results.Clear();
            results.AddRange(kept);
        }
    }

    [Fact]
    public void PassThroughTheLoaderToTheGameLoadsTheFirstAndTheSecondCharacterWithTheirBacks()
    {
        LoadedGame.EnsureLoaded();
        var player = DataStorage.Player;
        var kept = new List<PersLevel>(player.Personages);
        var keptCur = player.CurPers;
        try
        {
            if (!player.HavePers(2))
                player.AddPers(2);
            foreach (var persId in new[] { 1, 2 })
            {
                // CurPers holds an index into Personages, not a character id, so the index is
                // looked up.
                player.CurPers = player.Personages.FindIndex(x => x.PersId == persId);
                Sandbox.Reset();
                // The loader's errors go to a StringWriter in place of Console.Error; the finally
                // puts the old writer back even if the pass throws.
                var stderr = Console.Error;
                var log = new StringWriter();
                Console.SetError(log);
                try
                {
                    // The server process lives only for this pass; disposing it kills the process
                    // and restores GAME_SERVER_URL.
                    using (new TestServer())
                    {
                        // MissionInfoWnd's play button; Unity then loads the loading scene again.
                        LoaderContext.SwitchScene("game");
                        LoadingScene.Create();
                        // Steps at most 600 frames while waiting for the game scene to be
                        // requested; if that runs out, the assertion below reports it.
                        EngineLoop.RunUntil(() => SceneManager.LastRequested == "game", 600);
                    }
                }
                finally
                {
                    Console.SetError(stderr);
                }
                Assert.Equal("game", SceneManager.LastRequested);
                Assert.Equal("", log.ToString());
            }
        }
        finally
        {
            // Restores the character list and the current index, and sets the loader's target
            // scene back to the menu.
            player.Personages.Clear();
            player.Personages.AddRange(kept);
            player.CurPers = keptCur;
            LoaderContext.LoadScene = "menu";
        }
    }
}
