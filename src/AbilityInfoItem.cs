/*
 * Shows a character's first ability icon and, when a "progress" child exists, a frame sprite
 * looked up from the character's name.
 */
using UnityEngine;
using UnityEngine.UI;


class AbilityInfoItem : ExtMonoBeh
{
	Image _icon;
	Image _frame;
	

	protected override void OnAwake()
	{
		base.OnAwake();

		_icon = GetChild<Image>("icon");
		_frame = GetChild<Image>("progress");
	}

	public void Setup (DbPers pers)
	{
		_icon.sprite = ResStorage.GetSprite(pers.Ability[0].Icon);

		if (_frame != null)
		{
			_frame.sprite = ResStorage.GetSprite("Ability/" + pers.Name + "_frame");
		}
	}
}
