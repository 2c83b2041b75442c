/*
 * View of one board position that holds the chip, cell and cover views. Swap exchanges only the
 * chip views. The collect commands play the crystal sound for a plain colored chip without a
 * bonus, then forward to the chip view.
 */
using UnityEngine;

class M3PlaceView
{
    public string Name;
    public M3ChipView Chip;
    public M3CellView Cell;
    public M3HiddenView Hidden;

    public int Idx;

    public M3PlaceView[] Neighbours = new M3PlaceView[8];

    public void Swap(M3PlaceView to)
    {
        M3ChipView tmp = Chip;
        Chip = to.Chip;
        to.Chip = tmp;
    }

    public bool IsSideNeighbour(M3PlaceView place)
    {
        // As in the model, a place not found gives -1, which is odd, so the result is false.
        int idx = System.Array.IndexOf(Neighbours, place);
        return idx % 2 == 0;
    }

    public void OnCollectCmd(M3FieldView field, float delay, float waiting = 0f)
    {
        if(Chip != null)
        {
            if (Match3Helper.IsValidColorType(Chip.Type)
                && Chip.Bonus == M3ChipBonus.None)
            {
                field.PlaySound(M3SndEvent.CollectCrystal, 2, delay);
            }
            Chip.OnCollectCmd(delay, waiting, Idx);
        }
    }

    public void OnCollectAndFlyCmd(M3FieldView field, float delay, float waiting, Vector3 flyTo)
    {
        if(Chip != null)
        {
            if (Match3Helper.IsValidColorType(Chip.Type)
                && Chip.Bonus == M3ChipBonus.None)
            {
                // The sound is timed by FlyToBombTime, not by delay.
                field.PlaySound(M3SndEvent.CollectCrystal, 2, M3Const.FlyToBombTime);
            }
            Chip.OnCollectAndFlyCmd(delay, waiting, Idx, flyTo);
        }
    }
};
