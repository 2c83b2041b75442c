/*
 * Sets up the infinite-hearts offer with its InfHeartsPrice and InfHeartsTime duration; while
 * InfHeartTimer is still running it also shows the full label and counts the time left down each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;

class HeartInfItem : ExtMonoBeh
{
	GameObject _limit;
	TimerText _rewardTime;
	TimerText _timer;
	Text _price;
	Button _self;

	public Sprite FlySprite { get; private set; }

	protected override void OnAwake()
	{
		base.OnAwake();
		_rewardTime = GetChild<TimerText>("txt_heart_time_limit1");
		_price = GetChild<Text>("txt_buy_price");
		_limit = GetChild<Text>("txt_full").gameObject;
		_timer = GetChild<TimerText>("txt_timer");
		FlySprite = GetChild<Image>("heart").sprite;

		_self = GetComponent<Button>();
		_self = GetChild<Button>("buy");
	}
	public void Setup()
	{
		_limit.SetActive(DataStorage.Player.InfHeartTimer > Helper.TimeStamp);
		_price.text = DataStorage.Contants.InfHeartsPrice.ToString();
		// The countdown shows exactly when the full label does, both meaning InfHeartTimer lies in
		// the future; in that case the reward-duration label is hidden.
		_timer.Visible = _limit.activeSelf;
		_rewardTime.Setup(DataStorage.Contants.InfHeartsTime);
		if (_timer.Visible)
		{
			_timer.Setup(DataStorage.Player.InfHeartTimer - Helper.TimeStamp);
			_rewardTime.Visible = false;
		}
	}
	void Update()
	{
		if (_timer.Visible)
		{
			_timer.ValueLong = DataStorage.Player.InfHeartTimer - Helper.TimeStamp;
		}
	}
}
