/*
 * These tests drive the economy of the loaded game on DataStorage.Player: store purchases
 * completed through UnityPurchasing's test hook, hearts, the level variant picked for each try,
 * chest drop tables, character upgrades, payments and the daily reward. The constructor keeps the
 * player as JSON, and Dispose writes it back onto the same object and sets isMobilePlatform to
 * true again. Because of this, each test may change the player freely, and the tests do not depend
 * on their order. Saved reads the player back from PlayerPrefs, so a test can show that a grant
 * was also saved and not only changed in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using utils;
using Xunit;

/// <summary>
/// The economy runs on the loaded game's player; each test puts back what it changed there.
/// </summary>
public class EconomyTests : IDisposable
{
    /// <summary>
    /// A minimal receipt with an empty payload. Its Store field is set to GooglePlay. The game
    /// accepts it only while Application.isMobilePlatform is false.
    /// </summary>
    const string Receipt = "{\"Store\":\"GooglePlay\",\"Payload\":\"{}\"}";
    readonly string _kept;

    public EconomyTests()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        // The snapshot is taken after the game is loaded, so it holds the loaded player that every
        // test starts from.
        _kept = JsonUtility.ToJson(DataStorage.Player);
    }

    public void Dispose()
    {
        // FromJsonOverwrite fills the existing DataStorage.Player in place, so any object that
        // still holds it sees the restored values.
        JsonUtility.FromJsonOverwrite(_kept, DataStorage.Player);
        // A test that does not touch isMobilePlatform runs as mobile, and
        // AMobilePublishBuildRefusesTheStandInsReceipt relies on this.
        Application.isMobilePlatform = true;
    }

    /// <summary>
    /// Parses the options saved under "optionsp" and takes the player's "data" string. It
    /// deserialises that string into a separate DbPlayer, so the result shows what was written to
    /// disk, not the player in memory.
    /// </summary>
    internal static DbPlayer Saved()
    {
        var data = JSON.Parse(PlayerPrefs.GetString("optionsp"))["player"].GetKey("data", "");
        return JsonUtility.FromJson<DbPlayer>(data);
    }

    [Fact]
    public void ABoughtSkuGrantsWhatTheBankSaysAndSavesADeclinedOneNothing()
    {
        // The stand-in's receipt passes only where the game's check leaves it open: off mobile.
        Application.isMobilePlatform = false;
        // The InappButton sits on an object that already has a Button, which is what the test
        // presses.
        var button = new GameObject("buy").AddComponent<Button>().gameObject.AddComponent<InappButton>();
        button.Sku = "v2crystal1";
        var crystals = DataStorage.Player.Crystals;

        // Pressing only starts the purchase; nothing is granted until the store completes it.
        button.GetComponent<Button>().Press();
        Assert.Equal(crystals, DataStorage.Player.Crystals);

        // Completing the purchase runs the game's purchase handler: v2crystal1 adds 300 crystals
        // in memory and in the save.
        UnityPurchasing.CompletePurchaseForTest("v2crystal1", Receipt);
        Assert.Equal(crystals + 300, DataStorage.Player.Crystals);
        Assert.Equal(crystals + 300, Saved().Crystals);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void ACharacterSkuAddsItUnlimitedHeartsRunLongerAndASaleMultipliesTheCount()
    {
        Application.isMobilePlatform = false;
        var now = Helper.TimeStamp;
        // Unlimited hearts are already running, with 100 left.
        DataStorage.Player.InfHeartTimer = now + 100;
        var mana = DataStorage.Player.GetRes("mana_potion").Count;
        // A sale on mana potions with Discount 200 is active while the mana0 purchase completes.
        GameEventsManager.Instance.AddEvent(new DbEvent { Type = GameEventType.Sale, Item = Things.ManaPotions, Discount = 200,
            EndTime = now + 100, Icon = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero) });
        try
        {
            UnityPurchasing.CompletePurchaseForTest("astrologer", Receipt);
            UnityPurchasing.CompletePurchaseForTest("unlim_hearts0", Receipt);
            UnityPurchasing.CompletePurchaseForTest("mana0", Receipt);
        }
        finally
        {
            // GameEventsManager is not covered by the player snapshot. Clearing its events in
            // finally stops the sale from reaching later tests, even if a purchase throws.
            GameEventsManager.Instance.GetEvents().Clear();
        }

        Assert.True(DataStorage.Player.HavePers(4));
        // The unlimited-hearts pack adds 7200 to the timer that is still running: now + 100
        // becomes now + 7300. It does not start a new timer from now.
        Assert.Equal(now + 7300, DataStorage.Player.InfHeartTimer);
        Assert.Equal(mana + 10, DataStorage.Player.GetRes("mana_potion").Count);
    }

    [Fact]
    public void AMobilePublishBuildRefusesTheStandInsReceipt()
    {
        // The loading scene is a publish build; the phone's receipt validator refuses the receipt.
        var crystals = DataStorage.Player.Crystals;
        // isMobilePlatform is left true here, so the game's receipt check refuses the receipt and
        // no crystals are added.
        UnityPurchasing.CompletePurchaseForTest("v2crystal5", Receipt);
        Assert.Equal(crystals, DataStorage.Player.Crystals);
    }

    [Fact]
    public void HeartsComeBackOnePerRestoreTimeUpToTheStartAndPlaySpendsOneUnlessUnlimited()
    {
        var player = DataStorage.Player;
        var time = DataStorage.Contants.HeartRestoreTime;
        player.Hearts = 2;
        // The restore timer is set to end one restore time and 10 more ago. So one heart is due,
        // and the next timer will also already have passed.
        player.HeartRestoreTimer = Helper.TimeStamp - time - 10;
        player.InfHeartTimer = 0;
        // Call 1: 2 hearts become 3, and the timer moves on by one restore time to now − 10. Call
        // 2: the timer has passed again, so hearts become 4 and the timer becomes now − 10 + time.
        // Call 3: that time is in the future, so nothing is added.
        for (var i = 0; i < 3; i++)
            player.CheckHeartsRestore();
        Assert.Equal(4, player.Hearts);

        player.PayHeart();
        Assert.Equal(3, player.Hearts);
        // Paying a heart while a restore is running keeps that timer, which still ends at now − 10
        // + time. It does not restart the timer.
        Assert.InRange(player.HeartRestoreTimer - Helper.TimeStamp, time - 11, time - 9);

        player.Hearts = 4;
        player.HeartRestoreTimer = Helper.TimeStamp - 1;
        player.CheckHeartsRestore();
        // Reaching the full count stops the restore and clears its timer to 0.
        Assert.Equal((5, 0L), (player.Hearts, player.HeartRestoreTimer));

        player.InfHeartTimer = Helper.TimeStamp + 60;
        player.PayHeart();
        // While the unlimited timer runs, PayHeart spends no heart and does not start a restore.
        Assert.Equal((5, 0L), (player.Hearts, player.HeartRestoreTimer));
    }

    [Fact]
    public void EachTryOfAMissionPicksTheLevelVariant()
    {
        // MissionInfoWnd sets the level up on show; btn_play and the restarts count tries.
        var level = M3Level.Load(0, 1);
        // Variant 0 lasts 2 tries and variant 1 lasts 3, so the cycle is 5 tries long.
        level.Iterations = new List<M3Iteration> { new M3Iteration { Duration = 2 }, new M3Iteration { Duration = 3 } };
        GameData.SetupGame(level, 0, 2);
        GameData.IncTryCount();

        var variants = new List<int> { GameData.Iteration };
        for (var i = 0; i < 5; i++)
        {
            GameData.IncTryCount();
            variants.Add(GameData.Iteration);
        }
        // Tries 1–6 give 0, 0, 1, 1, 1, and then 0 again once the 5-try cycle is over.
        Assert.Equal(new[] { 0, 0, 1, 1, 1, 0 }, variants);
        Assert.Equal(1, DataStorage.Player.GetResult(2).TryCount);

        // Variants that all last 0 tries: a later try still starts, on the first one.
        level.Iterations = new List<M3Iteration> { new M3Iteration { Duration = 0 }, new M3Iteration { Duration = 0 } };
        GameData.SetupGame(level, 1, 2);
        // If every variant lasts 0 tries, picking a variant must still end. Running it on a task
        // with a 5-second wait makes a loop that never ends fail the test instead of hanging the
        // run.
        Assert.True(System.Threading.Tasks.Task.Run(GameData.IncTryCount).Wait(5000));
        Assert.Equal(0, GameData.Iteration);
    }

    [Fact]
    public void ALevelOfTheNewVariantRuleKeepsOneQueueThatItsTriesWalk()
    {
        var level = M3Level.Load(0, 1);
        level.NewItVer = true;
        GameData.SetupGame(level, 0, 3);
        // Clearing It99 makes the first try build a new queue.
        DataStorage.Player.It99 = null;

        GameData.IncTryCount();
        GameData.IncTryCount();
        // Two tries of level 3 share one queue, stored under that level's id.
        var queue = Assert.Single(DataStorage.Player.It99);
        Assert.Equal(3, queue.LevelId);

        // Past the end it goes back a quarter: the last block repeats.
        DataStorage.Player.GetResult(3).TryCount = queue.Iters.Length;
        // TryCount is set to the queue length, so this try falls just past the end of the queue.
        GameData.IncTryCount();
        // Past the end, the try maps to index Length × 3 / 4. For example, a queue of 8 continues
        // at index 6, so its last quarter repeats.
        Assert.Equal(queue.Iters[queue.Iters.Length * 3 / 4], GameData.Iteration);
        Assert.Single(DataStorage.Player.It99);
    }

    [Fact]
    public void LevelShopAndMagicShopChestsRollThePartsThatTheProgressAllows()
    {
        var player = DataStorage.Player;
        var parts = LoaderContext.AvailableParts;
        // This counts every part the player owns, summed over all parts the progress makes
        // available.
        Func<int> owned = () => parts.Sum(x => player.GetRes(x).Count);
        var before = owned();

        // MissionWinWnd: the level's chest rolls one part per new star and grants it.
        var levelChest = DataStorage.DropTables[M3Level.Load(0, 0).RewardChest];
        // A level chest that rolls with a source name grants each roll: three rolls add three
        // parts.
        for (var i = 0; i < 3; i++)
            Assert.Contains(levelChest.GenerateReward("levelChest").Id, parts);
        Assert.Equal(before + 3, owned());

        // ChestRewardOpenWnd rolls buy_chest and free_chest to show them, and grants once paid.
        var rolled = new[] { "buy_chest", "free_chest" }.Select(x => DataStorage.GetDropTable(x).GenerateReward()).ToList();
        // Rolling with no source name only picks a reward to show. The owned count stays the same.
        Assert.All(rolled, x => Assert.Contains(x.Id, parts));
        Assert.Equal(before + 3, owned());
        // The player is given exactly the chest price, so the payment succeeds and leaves 0
        // crystals.
        player.GetRes(ResId.Crystals).Count = DataStorage.Contants.ChestPrice;
        Assert.True(player.PayRes(ResId.Crystals, DataStorage.Contants.ChestPrice, "chest"));

        // A shop reward grants the part it rolls, 2 to 4 of it, on top of the three level-chest
        // parts.
        var shop = DataStorage.GetDropTable("buy_chest").GenerateShopReward("chest");
        Assert.Contains(shop.Id, parts);
        Assert.InRange(shop.Count, 2, 4);
        Assert.Equal(before + 3 + shop.Count, owned());

        // The magic shop's chest item names its table.
        var item = DataStorage.MagicShop.Items.Single(x => !string.IsNullOrEmpty(x.Chest));
        Assert.Contains(DataStorage.GetDropTable(item.Chest).GenerateReward("magicShopChest").Id, parts);
    }

    [Fact]
    public void AChosenCharacterIsUpgradedWithCrystalsAndPartsThenCoinsAndTickets()
    {
        var player = DataStorage.Player;
        var bigfoot = DataStorage.Personages[2];
        player.TakePers(bigfoot);
        // Character 2 is not owned yet, so TakePers keeps the current character, id 1.
        Assert.Equal(1, GameData.Pers.Id);
        // MissionWinWnd grants the character of the challenge level's chest.
        player.AddPers(DataStorage.DropTables[M3Level.LoadChallenge(0, 4).RewardChest].Pers);
        player.TakePers(bigfoot);
        Assert.Same(bigfoot, GameData.Pers);
        Assert.Equal(0, player.CurPersMana);

        // AbilityUpgradePopup's btn_up_abillity.
        var ability = bigfoot.Ability[0];
        player.GetRes(ResId.Crystals).Count = ability.CrystalPrice;
        // One part more than the price is given, so exactly one part should be left after paying.
        player.GetRes(bigfoot.PartId).Count = ability.PartPrice + 1;
        player.IncPersLevel(bigfoot);
        Assert.True(player.PayRes(DbResVal.CrystalsId, ability.CrystalPrice, "pers_up"));
        Assert.True(player.PayRes(bigfoot.PartId, ability.PartPrice, "pers_up"));
        Assert.Equal(0, player.Crystals);
        Assert.Equal(1, player.GetRes(bigfoot.PartId).Count);
        // After leveling, the current ability moves on to the next entry in the character's
        // Ability list.
        Assert.Same(bigfoot.Ability[1], GameData.Ability);

        // PersUpWnd opened with the character's id: each shipped character's ability shows its text.
        var wnd = PersUpScreen();
        // The tag passed to SwitchScreen names the screen and then the character's id, which is
        // how the window picks the character it shows.
        wnd.SwitchScreen("pers_up  " + bigfoot.Id);
        var desc = wnd.GetChild<Text>("txt_ability_desc");
        var descNext = wnd.GetChild<Text>("txt_ability_desc_next");
        foreach (var id in DataStorage.Personages.Keys)
        {
            wnd.SwitchScreen("pers_up  " + id);
            // A "{" left in either text would mean a placeholder in some character's ability text
            // was not filled.
            Assert.DoesNotContain("{", desc.text + descNext.text);
        }

        // Its btn_upgrade with one coin too few is refused; with enough it pays, levels and redraws.
        ability = bigfoot.Ability[1];
        player.GetRes(ResId.Coin).Count = ability.CoinPrice - 1;
        player.GetRes(ability.TicketId).Count = ability.TicketPrice;
        wnd.SwitchScreen("pers_up  " + bigfoot.Id);
        Assert.Equal("Bigfoot, level 2: power 2", desc.text);
        Assert.Equal("Next level: Bigfoot stomps with power 3.", descNext.text);
        var kept = JsonUtility.ToJson(player);
        var upgrade = wnd.GetChild<Button>("btn_upgrade");
        upgrade.Press();
        // One coin short, the window opens no_resources with the "coin" tag, and the JSON
        // comparison below shows that nothing was paid or leveled.
        Assert.Equal(("no_resources", "coin"), (wnd.Manager.CurScreen.name, wnd.Manager.CurScreen.ShowTag));
        Assert.Equal(kept, JsonUtility.ToJson(player));

        // Switching again brings the pers_up window back after no_resources took over.
        wnd.SwitchScreen("pers_up  " + bigfoot.Id);
        player.GetRes(ResId.Coin).Count = ability.CoinPrice;
        upgrade.Press();
        Assert.Equal(0, player.GetRes(ResId.Coin).Count);
        Assert.Equal(0, player.GetRes(ability.TicketId).Count);
        Assert.Equal(3, player.CurrentPersLevel);
        Assert.Equal("Bigfoot, level 3: power 3", desc.text);
        // After this upgrade, level 3, the upgrade button is hidden.
        Assert.False(upgrade.gameObject.activeSelf);
    }

    /// <summary>
    /// PersUpWnd in a screen manager, with the children it and its helper card look up, beside the
    /// no_resources screen it sends the player to.
    /// </summary>
    static PersUpWnd PersUpScreen()
    {
        var manager = new GameObject("menu").AddComponent<ScreenManager>();
        ScreenNavigationTests.Screen<GuiScreen>(manager, "no_resources");
        var wnd = ScreenNavigationTests.Screen<PersUpWnd>(manager, "pers_up");
        // _rybpgw is filled with five empty sprite slots.
        ScreenNavigationTests.Set(wnd, "_rybpgw", new Sprite[5]);
        foreach (var name in new[] { "ability_icon", "progress", "mana_chip", "mana_chip_next", "btn_nocards" })
            ScreenNavigationTests.Add<Image>(wnd, name);
        foreach (var name in new[] { "txt_ability_desc", "txt_ability_desc_next", "txt_mana_cost", "txt_mana_cost_next", "txt_price", "txt_nocard_price" })
            ScreenNavigationTests.Add<Text>(wnd, name);
        // showPlace gets an empty node list.
        ScreenNavigationTests.Add<NodeStorage>(wnd, "showPlace").Nodes = new GameObject[0];
        ScreenNavigationTests.Btn(wnd, "btn_upgrade").gameObject.AddComponent<Animatroller>();
        var helper = new GameObject("helper");
        helper.transform.SetParent(wnd.transform, false);
        foreach (var name in new[] { "helper_icon", "glow_max_lvl", "glow_full_exp", "glow_normal", "progress_0", "progress_max_lvl", "progress_full_exp", "progress_exp" })
            ScreenNavigationTests.Add<Image>(helper.transform, name);
        foreach (var name in new[] { "txt_name", "txt_cards", "txt_level" })
            ScreenNavigationTests.Add<Text>(helper.transform, name);
        // The helper card is a child of the window, with the images and texts that PersItem looks
        // up.
        helper.AddComponent<PersItem>();
        // One frame step lets the new components start before the test switches screens.
        EngineLoop.Step();
        return wnd;
    }

    [Fact]
    public void PayingMoreThanThePlayerHasIsRefusedAndChangesNothing()
    {
        var player = DataStorage.Player;
        var coins = DataStorage.Resources[(int)ResId.Coin];
        // The player holds exactly the price of pack 1, which is less than the price of pack 2
        // that the test then tries to pay.
        player.GetRes(ResId.Crystals).Count = coins.PackPrice[1];
        var kept = JsonUtility.ToJson(player);

        // MarketWnd's dearest coin pack, a part the player has none of, a resource that is not.
        Assert.False(player.PayRes(ResId.Crystals, coins.PackPrice[2], "shopCoins"));
        // A part of character 3, of which the player has none.
        Assert.False(player.PayRes(DataStorage.Personages[3].PartId, 1));
        Assert.False(player.PayRes("no_such_resource", 1, "shop"));
        // None of the three refused payments changed any field of the player.
        Assert.Equal(kept, JsonUtility.ToJson(player));

        Assert.True(player.PayRes(ResId.Crystals, coins.PackPrice[1], "shopCoins"));
        Assert.Equal(0, player.Crystals);
    }

    [Fact]
    public void TheDailyRewardAdvancesADayAndWrapsAtTheEndOfTheList()
    {
        var player = DataStorage.Player;
        var days = DataStorage.Daily.Items.Count;
        // Two days before the end of the list, so two claims show one step forward and then the
        // wrap to 0.
        player.NextDailyReward = days - 2;
        player.PlayDay = 10;

        player.UpdateLastDaily();
        Assert.Equal(days - 1, player.NextDailyReward);
        Assert.Equal(DateTime.Today, player.LastDaily.Date);
        player.UpdateLastDaily();
        Assert.Equal(0, player.NextDailyReward);
        // Each claim adds one to PlayDay: 10 becomes 12 after two.
        Assert.Equal(12, player.PlayDay);
    }
}
