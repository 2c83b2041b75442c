/*
 * Chip view showing a counter label; when collected, it gives the field moves at its cell equal to
 * the current counter.
 */
using UnityEngine;
using UnityEngine.UI;

internal class M3SandClockView : M3SpecialSpawnChipView
{
    private Text _label;

    [Space(5)]
    [SerializeField]
    private int _param = 5;

    private int _curParam;

    protected override void OnAwake()
    {
        base.OnAwake();

        _curParam = _param;

        _label = this.GetChild<Text>("txt_val");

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

    private int MinRange
    {
        // With _param 5 and _curParam 9, integer division gives 5*4/4 = 5 and 5 + 5/4 = 6, so the
        // label reads "5 - 6".
        get { return _param * (_curParam - _param) / 4; }
    }

    private int MaxRange
    {
        get { return _param * (_curParam - _param) / 4 + _param / 4; }
    }

    private void UpdateLabel()
    {
        if (_curParam > _param)
        {
            _label.text = MinRange + " - " + MaxRange;
        }
        else
        {
            // At zero or below, the label is blank.
            _label.text = _curParam > 0 ? _curParam.ToString() : string.Empty;
        }
    }

    public override void Setup(M3PlaceView place, M3Chip chip)
    {
        base.Setup(place, chip);
        // The counter comes from the model chip and replaces the serialized starting value.
        _curParam = chip.CurParam1;
        UpdateLabel();
    }

    public override void OnCollectComplete(int cell)
    {
        base.OnCollectComplete(cell);
        GameWnd.Field.AddMoves(cell, _curParam);
    }
}
