/*
 * One ability row of the boss editor. Its slider and number show the Count of one ability of an
 * iteration's boss and write changes back into that boss, while its toggle forwards switches to
 * OnChange for the parent panel. Setup binds the row and has to run before the slider moves,
 * because the value handler reads _iter.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


class M3EditorBossAbilityItem : ExtMonoBeh
{
	public UnityAction OnChange = ()=>{};

	ExToggle _toogle;
	Slider _value;
	Text _val;
	Image _icon;
	M3Iteration _iter;
	M3ChipView _view;
	int _ability = 0;


	protected override void OnAwake ()
	{
		base.OnAwake ();
		_toogle = GetComponent<ExToggle> ();
		_value = GetChild<Slider> ("slider");
		_val = GetChild<Text> ("Text");
		_value.onValueChanged.AddListener (OnSliderValChanged);
		if (_toogle != null)
			_toogle.OnChange += OnSwitch;

		_icon = GetChild<Image> ("icon");
	}

	void OnSwitch (ExToggle item)
	{
		OnChange ();
	}
	
	/// <summary>
	/// The stored count is parsed back from the rounded text, so it is always a whole number.
	/// </summary>
	void OnSliderValChanged (float val)
	{
		_val.text = Mathf.RoundToInt (val).ToString ();
		var boss = _iter.Boss;
		if (boss != null)
			boss.Abilities[_ability].Count = Helper.Parse (_val.text);
	}

	bool _waitResize = false;
	public void Setup (M3Iteration iter, int abil)
	{
		_iter = iter;
		_ability = abil;

		var boss = _iter.Boss;

		// An iteration without a boss shows 0 and gets no chip.
		_val.text = boss != null ? boss.Abilities[_ability].Count.ToString() : "0";
		M3Chip chip = boss != null ? boss.Abilities[_ability].Chip : null;
		if (_view != null)
		{
			_view.Visible = false;
			_view = null;
		}
		// A missing chip is created and stored so the icon has something to draw.
		if (chip == null && boss != null)
		{
			chip = new M3Chip();
			boss.Abilities[_ability].Chip = chip;
		}
		if (chip != null)
		{
			_view = Match3Storage.Instance.GetChip (_icon.transform, chip);
			_view.Size = SelfRect.sizeDelta;
			_view.Pos = Vector2.zero;
			_view.Setup (null, chip);

			// Layout may not have sized the view yet; Update keeps copying the row size until the
			// width reaches 1.
			_waitResize = _view.Size.x < 1;
		}
		_value.value = boss != null ? boss.Abilities[_ability].Count : 0;
	}

	public bool IsSelect
	{
		set{ _toogle.IsOn = value; }
		get { return _toogle.IsOn; }
	}

	void Update ()
	{
		if (_waitResize)
		{	
			_view.Size = SelfRect.sizeDelta;
			_waitResize = _view.Size.x < 1;
		}
	}
}
