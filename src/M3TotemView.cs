/*
 * Chip view holding serialized spawn settings (chip, bonus, direction), a cast effect read from an
 * optional M3ChipFxStorage, and a skip-turn marker shown while TotemFunc.SkipTurn holds and the
 * totem is alive.
 */
using UnityEngine;

internal class M3TotemView : M3ChipView
{
    [Space(5)]
    [SerializeField]
    private M3ChipType _spawnChip;
    [SerializeField]
    private M3ChipBonus _spawnBonus;
    [SerializeField]
    private M3Dir _spawnDir;

    [Space(5)]
    [SerializeField]
    private GameObject _skipTurnFx;

    private M3FieldFx _cast = M3FieldFx.None;

    protected override void OnAwake()
    {
        base.OnAwake();

        var storage = GetComponent<M3ChipFxStorage>();
        if (storage != null)
        {
            _cast = storage.GetFxType(0);
        }
    }

    public override int Param1
    {
        get
        {
            // Packs the chip type into bits 0 to 9, the bonus into bits 10 to 19 and the direction
            // from bit 20 up: chip 4, bonus 2 and dir 1 give 4 + 2048 + 1048576 = 1050628.
            return (int)_spawnChip + ((int)_spawnBonus << 10) + ((int)_spawnDir << 20);
        }
    }

    public M3ChipType SpawnChip { get { return _spawnChip; } }

    public M3ChipBonus SpawnBonus { get { return _spawnBonus; } }

    public M3Dir SpawnDir { get { return _spawnDir; } }

    public M3FieldFx CastFx
    {
        get { return _cast; }
    }

    public static bool IsWebParam(int chipParam)
    {
        // Unpacks the bonus field by removing the direction bits and shifting out the chip bits,
        // then compares it with one fixed bonus value.
        var bidx = chipParam >> 20;
        var bonus = ((chipParam - (bidx << 20)) >> 10);

        return bonus == 13;
    }

    public override void OnTurn()
    {
        base.OnTurn();
        if (_skipTurnFx != null)
        {
            _skipTurnFx.SetActive(TotemFunc.SkipTurn && Health > 0);
        }
    }

    public override void OnCollectComplete(int cell)
    {
        base.OnCollectComplete(cell);
        // Hides the marker once the totem is destroyed.
        if (Health <= 0 && _skipTurnFx != null)
        {
            _skipTurnFx.SetActive(false);
        }
    }
}
