/// <summary>
/// Shown while HeartAdsTimer is still running, counting the time left down every frame;
/// HeartAdsItem shows once it expires.
/// </summary>
class HeartAdsWaitItem : ExtMonoBeh
{
	TimerText _timer;

	protected override void OnAwake()
	{
		base.OnAwake();
		_timer = GetChild<TimerText>("txt_timer");
	}
	public void Setup()
	{
		Visible = DataStorage.Player.HeartAdsTimer > Helper.TimeStamp;
		_timer.Setup(DataStorage.Player.HeartAdsTimer - Helper.TimeStamp);
	}
	void Update()
	{
		_timer.ValueLong = DataStorage.Player.HeartAdsTimer - Helper.TimeStamp;
	}
}
