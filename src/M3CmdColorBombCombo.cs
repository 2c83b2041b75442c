/*
 * Runs a colour-bomb combo over a source chip, a list of combo items and a list of flying items.
 * Process sends collect events to the neighbours of every combo and flying cell on the model
 * field. CanPop locks all items before checking whether any is busy, so every involved chip stays
 * reserved even while the pop waits. Apply releases those locks and hands the stored data to the
 * IM3CmdColorBombComboApplier given to Setup.
 */
using System.Collections.Generic;

class M3CmdColorBombCombo : M3Cmd
{
    private List<M3CmdItem> _flyCombo;
    private List<M3CmdItem> _combo;
    private List<int> _uids;
    private M3CmdItem _source;
    private M3ChipBonus _bonus;
    private int _bonusHealth;
    private int _param1;
    private IM3CmdColorBombComboApplier _onApply;

    public void Setup(List<M3CmdItem> flyCombo, List<M3CmdItem> combo, M3CmdItem source, List<int> uids, M3ChipBonus bonus, int bonusHealth, int param1, IM3CmdColorBombComboApplier onApply)
    {
        _flyCombo = flyCombo;
        _combo = combo;
        _source = source;
        _uids = uids;
        _bonus = bonus;
        _bonusHealth = bonusHealth;
        _param1 = param1;
        _onApply = onApply;
    }

    public override void Process(M3Field field)
    {
        for (int i = 0; i < _combo.Count; i++)
        {
            field.Place(_combo[i].Cell).SendNeighboursOnCollectEvent(field);
        }

        for (int i = 0; i < _flyCombo.Count; i++)
        {
            field.Place(_flyCombo[i].Cell).SendNeighboursOnCollectEvent(field);
        }
    }

    public override bool CanPop(M3FieldView field, M3PlaceView[] places)
    {
        LockUidAndPath(_source, this);
        for (int i = 0; i < _combo.Count; i++)
            LockUidAndPath(_combo[i], this);
        for (int i = 0; i < _flyCombo.Count; i++)
            LockUidAndPath(_flyCombo[i], this);

        if (field.IsBusyAndUid(_source, this)) return false;
        for (int i = 0; i < _combo.Count; i++)
            if (field.IsBusyAndUid(_combo[i], this)) return false;
        for (int i = 0; i < _flyCombo.Count; i++)
            if (field.IsBusyAndUid(_flyCombo[i], this)) return false;

        return true;
    }

    public override float Apply(M3FieldView field, M3PlaceView[] places)
    {
        UnlockUid(_source.Uid);
        for (int i = 0; i < _combo.Count; i++)
            UnlockUid(_combo[i].Uid);
        for (int i = 0; i < _flyCombo.Count; i++)
            UnlockUid(_flyCombo[i].Uid);

        // All visuals and timing come from the applier, whose returned time becomes the queue
        // wait.
        return _onApply.OnApply(field, _source, _flyCombo, _combo, _uids, _bonus, _bonusHealth, _param1);
    }
}
