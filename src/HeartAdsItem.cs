/*
 * Shows the full label at StartupHearts hearts or more, and the item itself only once
 * HeartAdsTimer has passed.
 */
using UnityEngine;
using UnityEngine.UI;

class HeartAdsItem : ExtMonoBeh
{
	GameObject _limit;
	Button _self;

	protected override void OnAwake()
	{
		base.OnAwake();
		_limit = GetChild<Text>("txt_full").gameObject;
		_self = GetComponent<Button>();
	}
	public void Setup()
	{
		_limit.SetActive(DataStorage.Player.Hearts >= DataStorage.Contants.StartupHearts);
		Visible = DataStorage.Player.HeartAdsTimer <= Helper.TimeStamp;
	}
}
