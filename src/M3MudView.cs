/*
 * Shows a mud chip as empty or full, where full means the chip's CurParam1 is 1. It switches
 * paired _empty and _fulls objects on awake, on setup and whenever the parameter is set. Its
 * reported CurParam1 is 1 when full and the base value otherwise, and damage plays a crystal,
 * damage or destroy sound depending on state.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

internal class M3MudView : M3SpecialSpawnChipView
{
    [Space(10)]
    [SerializeField]
    private GameObject[] _empty;
    [Space(10)]
    [SerializeField]
    private GameObject[] _fulls;

    private int _curParam1 = 0;
    
    protected override void OnAwake()
    {
        base.OnAwake();

        // _empty is indexed by _fulls.Length, so it needs at least as many entries.
        for (var i = 0; i < _fulls.Length; i++)
        {
            _empty[i].SetActive(true);
            _fulls[i].SetActive(false);
        }
    }

    public override void Setup(M3PlaceView place, M3Chip chip)
    {
        base.Setup(place, chip);

        for (var i = 0; i < _fulls.Length; i++)
        {
            _empty[i].SetActive(!(chip.CurParam1 == 1));
            _fulls[i].SetActive(chip.CurParam1 == 1);
        }
        _curParam1 = chip.CurParam1 == 1 ? 1 : base.CurParam1;
    }

    public override int CurParam1 => _curParam1;

    public override void SetCurParam(M3Place place, int val)
    {
        base.SetCurParam(place, val);
        // Writes the value into the chip data, so the switches below and later DoDamage calls see
        // it.
        ChipData.CurParam1 = val;

        for (var i = 0; i < _fulls.Length; i++)
        {
            _empty[i].SetActive(!(ChipData.CurParam1 == 1));
            _fulls[i].SetActive(ChipData.CurParam1 == 1);
        }

        _curParam1 = ChipData.CurParam1 == 1 ? 1 : base.CurParam1;
    }

    public override void DoDamage(M3Place place, float delay, float waitingForComplete = 0)
    {
        // Dead or immortal chips return before the base damage, so no sound plays.
        if (ChipData.Health <= 0 || IsImmortal)
            return;

        // Read before base.DoDamage, which may change Health; true when this hit lands on the last
        // health point of a full chip.
        bool hadCrystal = (ChipData.Health == 1 && ChipData.CurParam1 == 1);
        base.DoDamage(place, delay, waitingForComplete);


        if (hadCrystal)
        {
            AudioManager.Instance.PlayExternalSound("m3_mud_crystal", false, delay, 3);
        }
        else if (ChipData.Health > 0)
        {
            AudioManager.Instance.PlayExternalSound("m3_mud_damage", false, delay, 3);
        }
        else
        {
            AudioManager.Instance.PlayExternalSound("m3_mud_destroy", false, delay, 3);
        }
    }

}
