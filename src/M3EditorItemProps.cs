/// <summary>
/// Groups the cell, chip, bonus and hidden-object palettes and copies their current selections into
/// level data or into a chip. The cell and hidden palettes are optional children and are
/// null-checked where SetupCell and the refresh paths use them, while chips and bonuses are
/// expected to exist. SetupCell writes into a level slot, SetupChip overwrites a standalone chip,
/// and Setup works the other way, selecting a chip's type and bonus in the palettes. In both write
/// paths a bonus supplies CurParam1, and then Param1, only when the chip selection left CurParam1
/// at zero.
/// </summary>
internal class M3EditorItemProps : ExtMonoBeh {
    private M3EditorChipsPack _cells;
    private M3EditorChipsPack _chips;
    private M3EditorChipsPack _bonuses;
    private M3EditorChipsPack _hidden;

    protected override void OnAwake() {
        base.OnAwake();
        _cells = GetChild<M3EditorChipsPack>("cells");
        _chips = GetChild<M3EditorChipsPack>("chips");
        _bonuses = GetChild<M3EditorChipsPack>("bonuses");
        _hidden = GetChild<M3EditorChipsPack>("hiden");

        if (_cells != null) {
            _cells.Refresh();
        }
        _chips.Refresh();
        _bonuses.Refresh();
        if (_hidden != null) {
            _hidden.Refresh();
        }
    }

    public void Refresh() {
        if (_cells != null) {
            _cells.RefreshCells();
        }
        _chips.RefreshChips();
        _bonuses.RefreshBonuses();
        if (_hidden != null) {
            _hidden.RefreshHidden();
        }
    }

    public bool IsShelfSelect() {
        if (_cells.IsSelect()) {
            var cell = _cells.GetCell();
            return cell == M3CellType.ShelfHor || cell == M3CellType.ShelfVert;
        }
        return false;
    }

    public bool IsShelfVert() {
        if (_cells.IsSelect()) {
            var cell = _cells.GetCell();
            return cell == M3CellType.ShelfVert;
        }
        return false;
    }

    public void SetupCell(M3Level level, int cell) {
        if(_cells != null && _cells.IsSelect()) {
            level.Cells[cell].Type = _cells.GetCell();
            level.Cells[cell].Health = _cells.GetHealth();
        }

        // Only fields of palettes with a selection are written; the rest of the slot keeps its
        // existing values.
        if (_chips.IsSelect()) {
            level.Chips[cell].Type = _chips.GetChip();
            level.Chips[cell].Health = _chips.GetHealth();
            level.Chips[cell].Param1 = _chips.GetParam1();
            level.Chips[cell].CurParam1 = _chips.GetCurParam1();
        }

        if (_bonuses.IsSelect()) {
            level.Chips[cell].Bonus = _bonuses.GetBonus();
            level.Chips[cell].BonusHealth = _bonuses.GetHealth();
            // A counter from the chip wins. If the chip gave CurParam1 3, the bonus changes
            // neither value; if it gave 0 and the bonus has a counter of 5, both CurParam1 and
            // Param1 come from the bonus.
            if (level.Chips[cell].CurParam1 == 0) {
                level.Chips[cell].CurParam1 = _bonuses.GetCurParam1();
                if (level.Chips[cell].CurParam1 != 0) {
                    level.Chips[cell].Param1 = _bonuses.GetParam1();
                }
            }
        }

        if (_hidden != null && _hidden.IsSelect()) {
            level.PushHidden(_hidden.GetHidden(), cell);
        }
    }

    public void SetupChip(M3Chip chip) {
        // Unlike SetupCell, every field is reset when its palette has no selection.
        chip.Type = _chips.IsSelect() ? _chips.GetChip() : M3ChipType.None;
        chip.Health = _chips.IsSelect() ? _chips.GetHealth() : 0;
        chip.Param1 = _chips.IsSelect() ? _chips.GetParam1() : 0;
        chip.CurParam1 = _chips.IsSelect() ? _chips.GetCurParam1() : 0;
        chip.Bonus = _bonuses.IsSelect() ? _bonuses.GetBonus() : M3ChipBonus.None;
        // A Cursed bonus is dropped unless the chip is a colour chip or a Random chip.
        if (chip.Bonus == M3ChipBonus.Cursed &&
            !chip.IsColor && chip.Type != M3ChipType.Random) {
            chip.Bonus = M3ChipBonus.None;
        }
        chip.BonusHealth = _bonuses.IsSelect() ? _bonuses.GetHealth() : 0;

        if (_bonuses.IsSelect() && chip.CurParam1 == 0) {
            chip.CurParam1 = _bonuses.GetCurParam1();
            if(chip.CurParam1 != 0) {
                chip.Param1 = _bonuses.GetParam1();
            }
        }
    }

    public void Setup(M3Chip chip) {
        // A null chip selects None in both palettes; if no visible item has that value, nothing
        // stays selected.
        _chips.SetSelect(chip != null ? chip.Type : M3ChipType.None);
        _bonuses.SetSelect(chip != null ? chip.Bonus : M3ChipBonus.None);
    }
}
