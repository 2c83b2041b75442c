/*
 * Chip view with a countdown label that drops by one on each turn, plus serialized settings for
 * the chip type, bonus and count it spawns. The counter starts from the serialized value on awake
 * and is replaced by the model chip's CurParam1 on Setup.
 */
using UnityEngine;
using UnityEngine.UI;

internal class M3TimerBombView : M3SpecialSpawnChipView
{
    [Space(5)]
    [SerializeField]
    private int _param;
    private Text _label;
    private int _curParam;

    [Space(5)]
    [SerializeField]
    private M3ChipType _spawnChip;
    [SerializeField]
    private M3ChipBonus _spawnBonus;

    [SerializeField]
    private int _spawnCount = 3;

    protected override void OnAwake()
    {
        base.OnAwake();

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

    private int MinRange
    {
        // Shown while the counter exceeds _param: with _param 4 and _curParam 6, integer division
        // gives 4*2/4 = 2 and 2 + 4/4 = 3, so the label reads "2 - 3".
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
            _label.text = _curParam > 0 ? _curParam.ToString() : string.Empty;
        }
    }

    public override void Setup(M3PlaceView place, M3Chip chip)
    {
        base.Setup(place, chip);
        _curParam = chip.CurParam1;
        UpdateLabel();
    }

    public override void OnTurn()
    {
        base.OnTurn();
        // The label refreshes every turn and goes blank once the counter reaches zero.
        _curParam--;
        UpdateLabel();
    }

    public M3ChipType SpawnChip { get { return _spawnChip; } }

    public M3ChipBonus SpawnBonus { get { return _spawnBonus; } }

    public int SpawnCount { get { return _spawnCount; } }
}
