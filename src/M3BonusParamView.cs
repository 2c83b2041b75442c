/*
 * Bonus view that shows a number in its "txt_param" label: the configured value, or a computed
 * range once the current value is above it.
 */
using UnityEngine;
using UnityEngine.UI;

class M3BonusParamView : M3BonusView
{
	[Space(5f)]
	[SerializeField] int _param;

	Text _label;
	int _curParam;

	public M3BonusParamView()
	{
	}

	protected override void OnAwake()
	{
		base.OnAwake();

	    // The current value starts equal to _param, so the first label shows the plain number.
	    _curParam = _param;
		_label = this.GetChild<Text>("txt_param");

		UpdateLabel();
	}

	public override int Param1
	{
		get
		{
		    return _param;
		}
	}

	public override int CurParam1
	{
		get
		{
			return _curParam;
		}
	}

	int MinRange
	{
		get
		{
			return _param * (_curParam - _param) / 4;
		}
	}

	int MaxRange
	{
		get
		{
			return _param * (_curParam - _param) / 4 + _param / 4;
		}
	}

	void UpdateLabel()
	{
		// Above _param the label shows MinRange to MaxRange using integer division, e.g. _param 4
		// and _curParam 6 give 4*2/4 = 2 and 2 + 4/4 = 3, so "2 - 3".
		if(_curParam > _param)
		{
			_label.text = MinRange + " - " + MaxRange;
		}
		else
		{
			_label.text = _curParam.ToString();
		}
	}
}
