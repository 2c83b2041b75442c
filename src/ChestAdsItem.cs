/// <summary>
/// Setup shows this item only once ChestAdsTimer has passed and AdsManager.IsVadLoaded is true.
/// </summary>
class ChestAdsItem : ExtMonoBeh
{
	public void Setup()
	{
		Visible = DataStorage.Player.ChestAdsTimer <= Helper.TimeStamp && AdsManager.IsVadLoaded;
	}
}
