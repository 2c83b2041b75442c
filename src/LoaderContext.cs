/*
 * Runs the loading screen between scenes. OnStart copies inspector flags into statics and starts
 * Load, which on the first pass loads stored data and starts platform services, and on later
 * passes frees match state, audio and memory instead. Either way it then preloads art for
 * LoadScene, rebuilds PlayerProgress and AvailableParts, and loads that scene. OnPurchase grants
 * store purchases and reports them to analytics.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using utils;

//ここでゲーム開始時のロードをやっている
// やってることは
// - データロード
// - 課金システム
// - アナリティクス

internal class LoaderContext : ScreenManager
{
    [SerializeField] bool _isPublishBuild;
    [SerializeField] bool _useBundles;

    /// <summary>
    /// Chapters stay cached in this static list across loads, so UpdatePlayerProgress calls
    /// M3Chapter.Load for each chapter only once per run.
    /// </summary>
    static readonly List<M3Chapter> _chapters = new List<M3Chapter>();

    public static bool IsPublishBuild { get; private set; }
    public static bool UseBundles { get; private set; }
    /// <summary>
    /// Scene to open after loading; SwitchScene sets it, and Load falls back to menu when it is
    /// empty.
    /// </summary>
    public static string LoadScene;
    public static int PlayerProgress;

    /// <summary>
    /// Part ids that drop tables may grant, rebuilt by UpdatePlayerProgress before each scene load.
    /// </summary>
    public static List<int> AvailableParts = new List<int>();

    protected override void OnStart()
    {
        base.OnStart();

        // -1 leaves the frame rate to the platform default; publish builds are held at 25.
        Application.targetFrameRate = _isPublishBuild ? 25 : -1;
        IsPublishBuild = _isPublishBuild;
        // Bundles are used everywhere except in the editor, where either flag turns them on.
        UseBundles = (!Application.isEditor || IsPublishBuild || _useBundles);

        TimersManager.RemoveAll();

        StartCoroutine(Load());
    }

    private IEnumerator Load()
    {
        if (!DataStorage.IsLoaded)
        {
            yield return new WaitForSeconds(0.3f);

            // データロード
            yield return DataStorage.Load();

            // Tizen and WebGL skip Facebook, purchases, Firebase, events and GameAnalytics.
            if (Application.platform != RuntimePlatform.TizenPlayer && Application.platform != RuntimePlatform.WebGLPlayer)
            {
                // Facebook サポート
                FacebookData.Startup();

                yield return new WaitForSeconds(0.1f);

                // 課金周り
                try
                {
                    // A failing purchase setup is logged, and loading goes on without it.
                    InitInaps();
                }
                catch (Exception)
                {
                    Helper.LogError("not init inaps");
                }

                yield return new WaitForSeconds(0.1f);

                DataLoader.Instance.InitFirebase();

                yield return new WaitForSeconds(0.1f);

                // ゲームイベント周り
                GameEventsManager.Instance.Load();
                new GetAppDataCmd().DoIt();

                yield return new WaitForSeconds(0.1f);

                // アナリティクス周り 
                GameAnalytics.Initialize();
            }

            if (YManager.Create())
            {
                YFirebase.Init();
            }
        }
        else
        {
            // Later passes through the loader free the previous scene's match state, timers and
            // audio, force a full collection and unload assets nothing references.
            Match3Storage.Clear();
            TimersManager.RemoveAll();
            AudioManager.Instance.Clear();

            yield return new WaitForSeconds(0.1f);
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);

            yield return new WaitForSeconds(0.1f);
            yield return Resources.UnloadUnusedAssets();
        }

        // アナリティクス周り
        AnalyticStorage.Send();

        // Reminders, scheduled again on each pass through the loader (its start clears the timers)
        LocalNotifHelper.Send();

        if (string.IsNullOrEmpty(LoadScene)) LoadScene = "menu";

        // 背景画像のロード
        if (LoadScene == "menu")
        {
            QualitySettings.SetQualityLevel(2);
            // The menu preloads the book page it will show: the next page when
            // MenuContext.OpenNextPage is set, otherwise the last one.
            if (MenuContext.OpenNextPage)
            {
                yield return DataLoader.Instance.GetPage(DataStorage.Player.LastBookPage + 1, x => { }, true);
            }
            else
            {
                yield return DataLoader.Instance.GetPage(DataStorage.Player.LastBookPage, x => { }, true);
            }
        }
        else
        {
            QualitySettings.SetQualityLevel(3);
            // Any other scene is treated as gameplay and preloads the current helper's background
            // and personage art; the empty callbacks ignore the results.
            yield return DataLoader.Instance.GetBack(DataStorage.Player.CurrentPersParams.Name, x => { }, true);
            yield return DataLoader.Instance.GetPers(DataStorage.Player.CurrentPersParams.Name, x => { }, true);
        }

        // ゲームプレイ状況のアップデート
        yield return UpdatePlayerProgress();

        yield return SceneManager.LoadSceneAsync(LoadScene);
    }

    public static IEnumerator UpdatePlayerProgress()
    {
        AvailableParts.Clear();

        // Results というのは、ステージごとのスコア
        PlayerProgress = 1;
        // どのステージまでやったのかを更新
        for (int i = DataStorage.Player.Results.Count - 1; i >= 0; i--)
        {
            // Scans from the end for the last stage with a positive best score: scores 10, 0, 5, 0
            // give i = 2 and PlayerProgress 3.
            if (DataStorage.Player.Results[i].BestScores > 0)
            {
                PlayerProgress = i + 1;
                break;
            }
        }

        for (int i = 0; i < DataStorage.Player.Personages.Count; i++)
        {
            // PersId は、そのキャラの種類のこと
            var pers = DataStorage.Personages[DataStorage.Player.Personages[i].PersId];
            AvailableParts.Add(pers.PartId);
        }

        // ステージが 30 ステージ続いた塊ごとにチャプターがある
        var chapters = PlayerProgress / 30 + 1;
        // Each chapter holds thirty stages, and the count stays below the page count:
        // PlayerProgress 65 gives 65/30+1 = 3 chapters, cut to 2 when PagesCount is 3.
        if (chapters >= DataLoader.Instance.PagesCount) chapters = DataLoader.Instance.PagesCount - 1;
        for (int i = 0; i < chapters; i++)
        {
            var chapter = i < _chapters.Count ? _chapters[i] : M3Chapter.Load(i);
            for (int j = 0; j < chapter.Challenges.Count; j++)
            {
                // Negative ids are skipped; challenge j of chapter i counts once the player
                // reaches stage i*30+j+1, so chapter 2 with j 4 needs PlayerProgress 65.
                if (chapter.Challenges[j] >= 0 && i * 30 + j + 1 <= PlayerProgress)
                {
                    var level = M3Level.LoadChallenge(chapter.Challenges[j], 4);
                    var table = DataStorage.DropTables[level.RewardChest];
                    // A chest whose table offers a helper the player lacks adds that helper's
                    // part, once.
                    if (table.Pers > 0 && !DataStorage.Player.HavePers(table.Pers))
                    {
                        var pers = DataStorage.Personages[table.Pers];
                        if (!AvailableParts.Contains(pers.PartId))
                            AvailableParts.Add(pers.PartId);
                    }
                }
            }
            if (i >= _chapters.Count)
            {
                yield return new WaitForSeconds(0.1f);
                _chapters.Add(chapter);
            }
        }

        // Finds the highest Order among helpers whose part is already available, never below 1:
        // orders 1 and 3 give 3.
        var order = 1;
        for (int i = 0; i < AvailableParts.Count; i++)
        {
            var pers = DataStorage.Personages.Values.FirstOrDefault(x => x.PartId == AvailableParts[i]);
            if (pers != null && pers.Order > order)
            {
                order = pers.Order;
            }
        }

        // Then the helper next in order (Order 4 in that case) joins if the player doesn't own it
        // and its part isn't listed yet.
        var nextPers = DataStorage.Personages.Values.FirstOrDefault(x => x.Order == order + 1);
        if (nextPers != null && !DataStorage.Player.HavePers(nextPers.Id) && !AvailableParts.Contains(nextPers.PartId))
        {
            AvailableParts.Add(nextPers.PartId);
        }

        if (!IsPublishBuild)
        {
            for (int i = 0; i < AvailableParts.Count; i++)
            {
                Helper.Log("availablePart:" + AvailableParts[i]);
            }
        }
    } 

    public static void SwitchScene(string sceneName)
    {
        LoadScene = sceneName;
        SceneManager.LoadScene("loading");
    }

    // ゲーム内課金
    private void InitInaps()
    {
        InappManager.Instance.OnPurchase += OnPurchase;
        InappManager.Instance.IsPublish = _isPublishBuild;
    }

    // ゲーム内課金 完了後の処理
    public void OnPurchase(Product p, string sku)
    {
        if (_isPublishBuild)
        {
            // Publish builds drop purchases that lack a product, metadata or receipt; in other
            // builds they go on, and SendPurchaseAnalytic then skips reporting them.
            if (p == null || p.metadata == null || p.receipt == null) return;
        }

        // 一応、支払いのバリデーションをしている
        var badReceipt = true;
        // Receipts are validated only on mobile publish builds whose BillingMode resource names
        // GooglePlay as androidStore; elsewhere the purchase is granted without validation.
        if (Application.isMobilePlatform && _isPublishBuild)
        {
            var bucketMode = ResStorage.GetJson("BillingMode");
            if (bucketMode.GetKey("androidStore", string.Empty) == "GooglePlay")
            {
                try
                {
                    var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
                    validator.Validate(p.receipt);
                }
                catch (Exception e)
                {
                    // badReceipt stays true unless Validate throws; false ends the purchase below
                    // with nothing granted.
                    badReceipt = false;
                    Debug.LogError(e.Message);
                }
            }
        }

        if (!badReceipt) return;

        var item = DataStorage.Bank.GetSkuItem(sku);

        // Read now so the current screen, if it handles purchases, can be told once the grant is
        // saved.
        var purchaseScreen = ScreenManager.CurManager.CurScreen as IPurchaseScreen;

        // Skuに紐づくアイテムが、pers の場合
        if (item.Personage > 0)
        {
            // pers を購入
            DataStorage.Player.AddPers(item.Personage);

            // セーブ
            Saver.DoSave();
            ScreenManager.CurManager.SwitchScreen("pers  " + item.Personage);
            SendPurchaseAnalytic(p, sku);
            return;
        }

        if (item.Resource == "unlim_hearts")
        {
            // An expired timer restarts from now and an active one is extended: with TimeStamp
            // 1000 and Count 3600, an expired timer becomes 4600 and one at 2000 becomes 5600.
            if (DataStorage.Player.InfHeartTimer <= Helper.TimeStamp)
            {
                DataStorage.Player.InfHeartTimer = Helper.TimeStamp + item.Count;
            }
            else
            {
                DataStorage.Player.InfHeartTimer += item.Count;
            }

            // セーブ
            Saver.DoSave();

            // 計測
            new AE_BuyHearts(item).Send();

            if (purchaseScreen != null)
                DataLoader.Instance.StartCoroutine(
                    purchaseScreen.OnPurchase(sku));
            SendPurchaseAnalytic(p, sku);
            return;
        }
        

        var resource = DataStorage.GetResource(item.Resource);
        var evnt = GameEventsManager.Instance.GetEvent(GameEventType.Sale, item);
        var count = item.Count;
        if (evnt != null)
        {
            // A running sale scales the amount by Discount percent in integer math: Count 100 at
            // 150 gives 150, and Count 7 at 50 gives 3.
            count = count * evnt.Discount / 100;
        }

        DataStorage.Player.GainReward(new DbResVal(resource.Id, count), "bank");
        AudioManager.Instance.PlaySound("crystall", false, 0f);

        // セーブ
        Saver.DoSave();

        if (item.Resource == "mana_potion")
        {
            new AE_BuyManaPotions(item).Send();
        }
        else
        {
            new AE_BuyCrystalls(item).Send();
        }

        if (purchaseScreen != null)
            DataLoader.Instance.StartCoroutine(
                purchaseScreen.OnPurchase(sku));
        SendPurchaseAnalytic(p, sku);
    }

    // ゲーム内課金を Analytics に送信
    private void SendPurchaseAnalytic(Product p, string sku)
    {
        // Only products with metadata and a receipt are reported.
        if (p != null && p.metadata != null && p.receipt != null)
        {
            //google
            var receipt = JSON.Parse(p.receipt);
            // The receipt's Payload field is itself a JSON string, parsed again to get the Google
            // Play json and signature; each read falls back to an empty string when its key is
            // missing.
            var gpPayload = JSON.Parse(receipt.GetKey("Payload", string.Empty));
            var gpJson = gpPayload.GetKey("json", string.Empty);
            var gpSignature = gpPayload.GetKey("signature", string.Empty);

            //unity
            Analytics.Transaction(p.definition.id, p.metadata.localizedPrice, p.metadata.isoCurrencyCode,
                gpJson, gpSignature);
            //GameAnalytics
            GameAnalytics.NewBusinessEventGooglePlay(p.metadata.isoCurrencyCode, (int) (100m * p.metadata.localizedPrice),
                "inapp", p.definition.id, "store", gpJson, gpSignature);

            //facebook
            if (!Application.isEditor && FB.IsInitialized)
            {
                // Facebook gets the price as a float, while GameAnalytics above takes whole cents
                // (1.99 becomes 199, with fractions of a cent cut off); Facebook is sent the
                // purchase only outside the editor and once FB is initialized.
                var price = (float) p.metadata.localizedPrice;
                var currency = p.metadata.isoCurrencyCode;
                var parameters = new Dictionary<string, object>();
                parameters.Add("Sku", sku);
                parameters.Add("Time", Helper.TimeStamp - DataStorage.Player.CreateTime);
                parameters.Add("PlayTime", DataStorage.Player.PlayTime);
                parameters.Add("Ver", 1);
                FB.LogPurchase(price, currency, parameters);
            }
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        FacebookData.OnPause(pauseStatus);
    }
}
