using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static ScreenNavigationTests;

/// <summary>
/// The menu scene's shops over a new player that is put back afterwards: the parts shop, the
/// hearts window, and the market with its coin section beside the confirmation it opens, each with
/// the children its OnLoad and its items look up. The market hides the book's page once shown, so
/// the scene has a book with one page.
/// </summary>
public class ShopTests : IDisposable
{
    private readonly IDisposable _player;
    private readonly string _scene = SceneManager.GetActiveScene().name;
    private readonly string _requested = SceneManager.LastRequested;
    private readonly MenuContext _manager;
    private readonly DbResource _coins;

    public ShopTests()
    {
        LoadedGame.EnsureLoaded();
        Sandbox.Reset();
        _player = LoadedGame.NewPlayer();
        _coins = DataStorage.Resources[(int)ResId.Coin];
        // The market asks which scene it is in; whatever ran before, this is the menu's.
        SceneManager.LoadScene("menu");

        var root = new GameObject("menu");
        root.SetActive(false);
        Add<AudioSource>(root.transform, "music");
        _manager = root.AddComponent<MenuContext>();
        _manager.StartScreen = "map";
        Screen<GuiScreen>(_manager, "map", true);
        Screen<GuiScreen>(_manager, "bank");
        PartsShop();
        HeartsShop();
        Market();
        var book = Add<BookView>(root.transform, "book");
        book.gameObject.SetActive(false);
        var pages = book.gameObject.AddComponent<Book>();
        pages.bookPages = new[] { Add<Page>(book, "page") };
        Set(book, "_book", pages);
        Set(_manager, "_book", book);
        // The first menu of the run: the context does not open the book.
        MenuContext.IsFirst = true;
        root.SetActive(true);
        EngineLoop.Step();
    }

    public void Dispose()
    {
        MenuContext.IsFirst = true;
        _player.Dispose();
        SceneManager.LoadScene(_scene);
        SceneManager.LastRequested = _requested;
    }

    private static void Press(GuiScreen screen, string button)
    {
        screen.transform.Find(button).GetComponent<Button>().Press();
    }

    [Fact]
    public void EachShopPaysItsCrystalsAndGivesWhatItSells()
    {
        var player = DataStorage.Player;
        player.GetRes(ResId.Crystals).Count = 1000;

        // The hearts window fills the missing hearts at the table's price and closes.
        player.Hearts = DataStorage.Contants.StartupHearts - 3;
        player.HeartRestoreTimer = Helper.TimeStamp + DataStorage.Contants.HeartRestoreTime;
        _manager.SwitchScreen("buy_heart");
        Press(_manager.CurScreen, "item_buy");
        Assert.Equal(1000 - 3 * DataStorage.Contants.OneHeartPrice, player.Crystals);
        Assert.Equal((DataStorage.Contants.StartupHearts, 0L), (player.Hearts, player.HeartRestoreTimer));
        Assert.Equal("map", _manager.CurScreen.name);

        // The parts shop opened for a character's part, as the helper screens open it; its middle
        // slot sells 20 parts for 70 crystals.
        var crystals = player.Crystals;
        var part = DataStorage.Personages[2].PartId;
        _manager.SwitchScreen("shop_part  " + part);
        Press(_manager.CurScreen, "item1");
        Assert.Equal(crystals - 70, player.Crystals);
        Assert.Equal((20, 20), (player.GetRes(part).Count, player.GetRes(part).Bought));

        // The market's second coin pack asks first; confirmed, it pays and the coins fly in to
        // those the player has.
        crystals = player.Crystals;
        var coins = player.GetRes(ResId.Coin).Count = _coins.PackSize[2];
        _manager.SwitchScreen("market coin");
        Press(_manager.CurScreen, "scroller/content/coin/item1");
        Assert.Equal(("market_confirm_purchase", 2), (_manager.CurScreen.name, _manager.CurScreen.ShowParam));
        Press(_manager.CurScreen, "coin/item1");
        Assert.Equal("market", _manager.CurScreen.name);
        Assert.Equal(crystals - _coins.PackPrice[1], player.Crystals);
        // The five coin icons land within two seconds.
        EngineLoop.Run(180);
        Assert.Equal(coins + _coins.PackSize[1], player.GetRes(ResId.Coin).Count);
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TooFewCrystalsChangeNothingAndOpenTheBankOrTheUnaffordableConfirmation()
    {
        var player = DataStorage.Player;
        player.Hearts = DataStorage.Contants.StartupHearts - 3;
        player.HeartRestoreTimer = Helper.TimeStamp + DataStorage.Contants.HeartRestoreTime;
        player.GetRes(ResId.Crystals).Count = 3 * DataStorage.Contants.OneHeartPrice - 1;
        var kept = JsonUtility.ToJson(player);

        // One crystal short of the three missing hearts; the parts shop refuses the same way.
        _manager.SwitchScreen("buy_heart");
        Press(_manager.CurScreen, "item_buy");
        Assert.Equal("bank", _manager.CurScreen.name);
        Assert.Equal(kept, JsonUtility.ToJson(player));

        // The dearest coin pack opens its confirmation as unaffordable; confirmed anyway, the
        // market shows no_resources.
        player.GetRes(ResId.Crystals).Count = _coins.PackPrice[2] - 1;
        kept = JsonUtility.ToJson(player);
        _manager.SwitchScreen("market coin");
        var market = _manager.CurScreen;
        Press(market, "scroller/content/coin/item2");
        Assert.Equal(("market_confirm_purchase", -3), (_manager.CurScreen.name, _manager.CurScreen.ShowParam));
        Press(_manager.CurScreen, "coin/item2");
        var noResources = market.GetScreenNode("no_resources");
        Assert.Equal((true, "crystal"), (noResources.Visible, noResources.ShowTag));
        Assert.Equal(kept, JsonUtility.ToJson(player));
        Assert.Empty(EngineLoop.Errors);
    }

    [Fact]
    public void TheMarketOpenedAtASectionInPortraitScrollsToThatSection()
    {
        // The heart section, third of four, has its centre 1875 down the 3000 high column; that
        // centre meets the bottom of the 1000 high view at (1875 - 1000) / 2000 from the top.
        _manager.SwitchScreen("market heart");
        EngineLoop.Run(120);
        var scroller = _manager.CurScreen.transform.Find("scroller").GetComponent<ScrollRect>();
        Assert.InRange(scroller.verticalNormalizedPosition, 0.555f, 0.57f);
        Assert.Empty(EngineLoop.Errors);
    }

    /// <summary>
    /// A shop item: a button with its title, glow, price and count.
    /// </summary>
    private static ShopItem Item(Component parent, string name)
    {
        var btn = Btn(parent, name);
        foreach (var text in new[] { "txt_title", "txt_price", "txt_count" })
            Add<Text>(btn, text);
        Add<Image>(btn, "fx");
        return btn.gameObject.AddComponent<ShopItem>();
    }

    /// <summary>
    /// A counter of the top bar: its number and the icon the rewards fly to.
    /// </summary>
    private static void Counter<T>(Component parent, string name) where T : Component
    {
        var counter = Add<T>(parent, name);
        Add<Text>(counter, "txt_count").gameObject.AddComponent<ScoresText>();
        Add<Image>(counter, "pic");
    }

    private static void Timer(Component parent, string name)
    {
        Add<Text>(parent, name).gameObject.AddComponent<TimerText>();
    }

    private static void Flies(Component section)
    {
        Add<Image>(section, "fly").gameObject.AddComponent<FlyBezierItem>();
        Add<Image>(section, "fly_game").gameObject.AddComponent<FlyBezierItem>();
    }

    private void PartsShop()
    {
        var wnd = Screen<ShopPartsWnd>(_manager, "shop_part");
        for (var i = 0; i < 3; i++)
            Item(wnd, "item" + i);
        Add<Image>(wnd, "fly").gameObject.AddComponent<FlyBezierItem>();
        Add<Image>(Add<HelperItem>(wnd, "btn_main_hero"), "helper_icon");
    }

    private void HeartsShop()
    {
        var wnd = Screen<BuyHeartsWnd>(_manager, "buy_heart");
        var buy = Btn(wnd, "item_buy");
        Set(wnd, "_buyHeartsItem", buy.gameObject);
        Timer(wnd, "txt_heart_time_limit0");
        Timer(wnd, "txt_heart_time_limit1");
        Add<Text>(wnd, "txt_heart_count");
        Add<Text>(wnd, "txt_buy_price");
        Counter<HeartResItem>(wnd, "btn_heart");
        Add<Image>(Add<FlyBezierItem>(wnd, "fly"), "icon_fly");
    }

    /// <summary>
    /// The market: the top bar, the scroller with the crystal, coin (an item per pack of the
    /// table), heart and cup sections, the elder with his clips, the character camera and the
    /// no_resources node; beside it the confirmation with a coin item per pack.
    /// </summary>
    private void Market()
    {
        var wnd = Screen<MarketWnd>(_manager, "market");
        Counter<CrystalResItem>(wnd, "btn_crystal");
        Counter<CoinResItem>(wnd, "btn_coin");
        Counter<HeartResItem>(wnd, "btn_heart");
        var scroller = Add<ScrollRect>(wnd, "scroller");
        scroller.content = Add<RectTransform>(scroller, "content");
        Set(wnd, "_portraitContent", scroller.content);

        var crystal = Add<ShopCrystalWnd>(scroller.content, "crystal");
        Flies(crystal);
        var coin = Add<ShopCoinWnd>(scroller.content, "coin");
        Flies(coin);
        for (var i = 0; i < _coins.PackSize.Length; i++)
            Item(coin, "item" + i);
        var heart = Add<ShopHeartsWnd>(scroller.content, "heart");
        Flies(heart);
        Add<Text>(Add<HeartAdsItem>(heart, "hearts_ads"), "txt_full");
        Timer(Add<HeartAdsWaitItem>(heart, "hearts_ads1"), "txt_timer");
        foreach (var name in new[] { "hearts_buy", "hearts_unlim" })
        {
            var item = Add<Transform>(heart, name);
            Add<Text>(item, "txt_full");
            Add<Text>(item, "txt_buy_price");
            Add<Image>(item, "heart");
            Timer(item, "txt_timer");
            Timer(item, "txt_heart_time_limit1");
        }
        heart.transform.Find("hearts_buy").gameObject.AddComponent<HeartBuyItem>();
        heart.transform.Find("hearts_unlim").gameObject.AddComponent<HeartInfItem>();
        var cup = Add<ShopCupWnd>(scroller.content, "cup");
        Add<Text>(cup, "txt_caption_cup");
        Timer(cup, "txt_timer");
        // In portrait the sections stand in a column, each 750 high, under a view 1000 high.
        ((RectTransform)scroller.transform).sizeDelta = new Vector2(1080f, 1000f);
        scroller.content.sizeDelta = new Vector2(1080f, 3000f);
        MarketScrollData[] shops = { crystal, coin, heart, cup };
        for (var i = 0; i < shops.Length; i++)
        {
            var rect = shops[i].gameObject.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(1080f, 750f);
            rect.anchoredPosition = new Vector2(0f, -750f * i);
        }
        Set(wnd, "_shops", shops);

        var elder = Add<Animation>(wnd, "elder");
        foreach (var clip in new[] { "swing", "hands", "showLeft", "showCrystal", "beard", "idle" })
            elder.AddClip(new AnimationClip(), clip);
        Add<Camera>(wnd, "persCamera");
        Screen<GuiScreen>(wnd, "no_resources");

        var confirm = Screen<MarketConfirmWnd>(_manager, "market_confirm_purchase");
        var shop = Add<NodeStorage>(confirm, "coin");
        shop.Nodes = new GameObject[_coins.PackSize.Length];
        for (var i = 0; i < shop.Nodes.Length; i++)
            shop.Nodes[i] = Item(shop, "item" + i).gameObject;
        Set(confirm, "_shops", new[] { shop });
    }
}
