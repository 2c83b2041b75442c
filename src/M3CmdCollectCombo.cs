/*
 * Collects a combo of chips. Process collects every combo cell on the model field, then sends
 * collect events to each cell's neighbours. CanPop locks every combo item, and also the bomb when
 * one is set, and waits until none of them is busy. Apply adds mana and plays each collect. The
 * chips either vanish in place or fly into the bomb. Apply then releases the locks and returns the
 * time the queue should wait.
 */
using System.Collections.Generic;

internal class M3CmdCollectCombo : M3Cmd
{
    private List<M3CmdItem> _combo;
    private List<int> _mana;
    private M3CmdItem _bombCell;

    public void Setup(List<M3CmdItem> combo, List<int> mana, M3CmdItem bombCell)
    {
        _combo = combo;
        _mana = mana;
        _bombCell = bombCell;
    }

    public override void Process(M3Field field)
    {
        for (int i = 0; i < _combo.Count; i++)
        {
            field.DoCollect(_combo[i].Cell);
        }

        // This is a second pass, so neighbour events fire only after all combo cells have been
        // collected.
        for (int i = 0; i < _combo.Count; i++)
        {
            field.Place(_combo[i].Cell).SendNeighboursOnCollectEvent(field);
        }
    }

    public override bool CanPop(M3FieldView field, M3PlaceView[] places)
    {
        for (int i = 0; i < _combo.Count; i++) LockUidAndPath(_combo[i], this);
        // A bomb uid of zero or below means no bomb takes part, so it is locked and checked only
        // otherwise.
        if (_bombCell.Uid > 0)
        {
            LockUidAndPath(_bombCell, this);
            if (field.IsBusyAndUid(_bombCell, this)) return false;
        }

        for (int i = 0; i < _combo.Count; i++) if (field.IsBusyAndUid(_combo[i], this)) return false;

        return true;
    }

    public override float Apply(M3FieldView field, M3PlaceView[] places)
    {
        // Each _mana entry is a place index, and the amount grows by 0.2 per entry: three entries
        // give 0.8, 1.0 and 1.2.
        for (int i = 0; i < _mana.Count; i++) field.AddMana(places[_mana[i]], 0.8f + 0.2f * i);

        if (_bombCell.Uid > 0)
        {
            UnlockUid(_bombCell.Uid);
            var bombPlace = places[_bombCell.Cell];
            // Keeps the bomb chip busy for the fly time while the combo chips fly into it.
            bombPlace.Chip.ForceBusy(M3Const.FlyToBombTime);
        }
        
        for (int i = 0; i < _combo.Count; i++)
        {
            var place = places[_combo[i].Cell];
            if (_bombCell.Uid <= 0)
            {
                // Chip i starts CollectChipDelay * i after the first, so the chips collect one
                // after another.
                place.OnCollectCmd(field, M3Const.CollectChipDelay * i, 0f);
            }
            else
            {
                field.SpawnFx(M3FieldFx.ChipDestroy, _combo[i].Cell, -1f);
                place.OnCollectAndFlyCmd(field, M3Const.CollectChipDelay * i, 0f, places[_bombCell.Cell].Cell.Position);
            }

            UnlockUid(_combo[i].Uid);
        }

        // The wait is 80% of the full stagger, e.g. 5 chips give 4 × CollectChipDelay, so the
        // queue may resume before the last chip finishes.
        return 0.8f * M3Const.CollectChipDelay * _combo.Count;
    }
}
