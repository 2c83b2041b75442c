/*
 * Game balance constants for hearts, crystals, ads, extra moves, shop and chests,
 * signature-checked through DbSignature; MaxMana reads the current helper's ability cost from
 * player data.
 */
using System;

// 定数ファイル

[Serializable]
internal class DbConstants : DbSignature
{
    public int StartupHearts;
    public int HeartRestoreTime;
    public int OneHeartPrice;
    public int AdsReward;
    public int InfHeartsPrice;
    public int StartupCrystals;
    public int MoreMovesPrice;
    public int MoreMovesCount;
    public int ManaStarfall;
    public int ShopResetPrice;
    public int ChestPrice;
    public int ChestAdsRestoreTime;
    public int HeartRestoreAdsTime;
    public int InfHeartsTime;
    /// <summary>
    /// Time stamp when the development page opens.
    /// </summary>
    public long DevPageTimer;
    public float MultDiamondComplete;
    public float MultDiamondDevPage;

    public override void OnBadSignature()
    {
        base.OnBadSignature();

        // 署名が不正な時は、公開ビルドなら定数を既定値で上書きする
        if (LoaderContext.IsPublishBuild)
        {
            StartupCrystals = 0;
            StartupHearts = 1;
            HeartRestoreTime = 1500;
            OneHeartPrice = 20;
            InfHeartsPrice = 200;            
            MoreMovesCount = 1;
            MoreMovesPrice = 100;
            AdsReward = 1;
            ShopResetPrice = 200;
            ManaStarfall = 6;
        }
    }

    public int MaxMana
    {
        get
        {
            // Levels are 1-based, so a helper at level 1 reads Ability[0].Cost and one at level 3
            // reads Ability[2].Cost.
            return DataStorage.Player.CurrentPersParams.Ability[DataStorage.Player.CurrentPersLevel - 1].Cost;
        }
    }
}
