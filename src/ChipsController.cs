using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The old engine's chips: one on each chip view of the field, found through the cells.
/// </summary>
class ChipsController : MonoBehaviour
{
    public static ChipsController instance;

    List<Chip>              list_Chips = new List<Chip>();

    // ============================================================================================================ FUNC
    /// <summary>
    /// The chip now in the cell dX, dY away from the chip's cell, or null.
    /// </summary>
    public Chip GetChip(Chip chip, int dX, int dY)
    {
        Cell cell = CellsController.instance.GetCell(chip.script_ChipHistory.GetCellCur(), dX, dY);
        if (cell == null)
            return null;

        return cell.script_CellHistory.GetChipCur();
    }
    /// <summary>
    /// Frees the chip's cells and hides it until the next Init takes it again.
    /// </summary>
    public void DestroyChip(Chip chip)
    {
        chip.Release();
        list_Chips.Remove(chip);
        chip.gameObject.SetActive(false);
    }
    // ============================================================================================================ INIT
    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Puts a chip on every chip view of the field in the cell of its place, reusing the chip a
    /// view already carries; the model chip keeps it as DdChip.
    /// </summary>
    public void Init()
    {
        foreach (Chip chip in list_Chips)
            chip.Release();
        list_Chips.Clear();

        for (int y = 0; y < M3Field.Height; y++)
        {
            for (int x = 0; x < M3Field.Width; x++)
            {
                Cell cell = CellsController.instance.GetCell(x, y);
                M3ChipView view = GameWnd.Field.Place(cell.Place.Idx).Chip;
                if (view == null)
                    continue;

                Chip chip = view.GetComponent<Chip>();
                if (chip == null)
                    chip = view.gameObject.AddComponent<Chip>();

                chip._transform = chip.transform;
                chip.Init(cell);
                view.ChipData.DdChip = chip;
                list_Chips.Add(chip);
            }
        }
    }
}
