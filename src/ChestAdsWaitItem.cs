/// <summary>
/// Shown exactly when ChestAdsItem is hidden (timer still running or IsVadLoaded false), it counts
/// the timer down each frame and calls MagicShopWnd.Refresh once the timer expires or, with no
/// timer shown, as soon as an ad is loaded.
/// </summary>
class ChestAdsWaitItem : ExtMonoBeh
{
	TimerText _timer;

	protected override void OnAwake()
	{
		base.OnAwake();
		_timer = GetChild<TimerText>("txt_timer");
	}
	public void Setup()
	{
		Visible = DataStorage.Player.ChestAdsTimer > Helper.TimeStamp || !AdsManager.IsVadLoaded;
		_timer.Visible = DataStorage.Player.ChestAdsTimer > Helper.TimeStamp;
		_timer.Setup(DataStorage.Player.ChestAdsTimer - Helper.TimeStamp);
	}
	void Update()
	{
		if (_timer.Visible)
		{
			_timer.ValueLong = DataStorage.Player.ChestAdsTimer - Helper.TimeStamp;
			if (DataStorage.Player.ChestAdsTimer <= Helper.TimeStamp)
			{
				var magicShop = ScreenManager.CurManager.GetScreen<MagicShopWnd>();
				magicShop.Refresh();
			}
		}
		else if (AdsManager.IsVadLoaded)
		{
			var magicShop = ScreenManager.CurManager.GetScreen<MagicShopWnd>();
			magicShop.Refresh();
		}
	}
}
