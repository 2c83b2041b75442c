/*
 * Bonus view whose icon is picked from the inspector sprite array by the colour of the chip passed
 * to Setup.
 */
using UnityEngine;
using UnityEngine.UI;

class M3CursedView : M3BonusView
{
	Image _icon;
	[SerializeField] Sprite[] _rybpgw = new Sprite[6];

	public M3CursedView()
	{

	}

	protected override void OnAwake()
	{
		base.OnAwake();

		_icon = this.GetChild<Image>("icon");
	}

	public override void Setup(M3ChipView chip)
	{
		base.Setup(chip);

		if(chip == null || chip.Type == M3ChipType.Random)
		{
			_icon.sprite = _rybpgw[0];
		}
		else if(chip.Color > 0)
		{
			_icon.sprite = _rybpgw[chip.Color - 2];
		}
		else
		{
			_icon.sprite = _rybpgw[0];
		}

		Pos = Vector2.zero;
	}

	public override void OnCollectComplete(int cell)
	{
		// Only hides the view; unlike the base version, it does not report to the field.
		Visible = false;
	}
}
