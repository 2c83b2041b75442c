/*
 * Manages a toggle-grouped list of M3EditorChipItem entries that forms one palette of the level
 * editor: cells, chips, bonuses or hidden objects. Each Refresh method sizes the item pool from
 * _sample, calls the matching Setup on each entry, and then clears the selection. Selection
 * queries find the first visible, toggled-on item and read its values, so items hidden during
 * Setup are never picked.
 */
using System.Collections.Generic;
using UnityEngine.UI;

internal class M3EditorChipsPack : ExtMonoBeh {
    /// <summary>
    /// Enum values are reached by casting the loop index, so values 0 to count-1 are expected to
    /// exist for each enum.
    /// </summary>
    private const int CellTypeCount = 7;
    private const int ChipTypeCount = 31;
    private const int BonusTypeCount = 15;

    readonly List<M3EditorChipItem> _pool = new List<M3EditorChipItem>();
    private M3EditorChipItem _sample;
    private ToggleGroup _group;

    protected override void OnAwake() {
        base.OnAwake();
        _group = GetChild<ToggleGroup>("group");
        _sample = GetChild<M3EditorChipItem>("item");

        // Scene-placed items that already carry a view join the pool before any refresh.
        foreach (var chip in GetComponentsInChildren<M3EditorChipItem>()) {
            if (chip.HaveView) {
                _pool.Add(chip);
            }
        }
    }

    public void Refresh() {
        if (_sample != null) {
            // Requests a pool of zero items.
            Helper.ResizePool(_pool, _sample, 0);
        }
    }

    public void RefreshCells() {
        Helper.ResizePool(_pool, _sample, CellTypeCount);
        for (int i = 0; i < CellTypeCount; i++) {
            _pool[i].Setup((M3CellType) i);
        }
        _group.SetAllTogglesOff();
    }

    /// <summary>
    /// Works in two passes: the first totals the per-type variant counts to size the pool, and the
    /// second fills it in the same order, so idx never passes the total. For example, type counts
    /// 1, 3 and 2 give six items, and the second type fills indices 1 to 3 with variants 0, 1 and
    /// 2.
    /// </summary>
    public void RefreshChips() {
        int count = 0;
        for (int i = 0; i < ChipTypeCount; i++) {
            count += Match3Storage.Instance.GetChipCount((M3ChipType) i);
        }

        Helper.ResizePool(_pool, _sample, count);

        int idx = 0;
        for (int i = 0; i < ChipTypeCount; i++) {
            count = Match3Storage.Instance.GetChipCount((M3ChipType)i);
            for (int j = 0; j < count; j++) {
                _pool[idx].Setup((M3ChipType) i, j);
                idx++;
            }
        }

        _group.SetAllTogglesOff();
    }

    public void RefreshBonuses() {
        Helper.ResizePool(_pool, _sample, BonusTypeCount);
        for (int i = 0; i < BonusTypeCount; i++) {
            _pool[i].Setup((M3ChipBonus)i);
        }
        _group.SetAllTogglesOff();
    }

    /// <summary>
    /// The hidden palette is not generated from _sample. It uses the items already under this
    /// object and only initialises those without hidden data.
    /// </summary>
    public void RefreshHidden() {
        if (_pool.Count == 0) {
            var all = GetComponentsInChildren<M3EditorChipItem>();
            for (int i = 0; i < all.Length; i++) {
                _pool.Add(all[i]);
                _pool[i].Setup(0, 0);
            }
        } else {
            for (int i = 0; i < _pool.Count; i++) {
                if (_pool[i].Hidden == null) {
                    _pool[i].Setup(0, 0);
                }
            }
        }

        _group.SetAllTogglesOff();
    }

    /// <summary>
    /// Returns -1 when nothing is selected. The getters below then either return a default or read
    /// pool item 0.
    /// </summary>
    private int SelIdx() {
        for (int i = 0; i < _pool.Count; i++) {
            if (_pool[i].Visible && _pool[i].IsOn) {
                return i;
            }
        }
        return -1;
    }

    public bool IsSelect() {
        return SelIdx() >= 0;
    }

    /// <summary>
    /// Selects the first visible item of the given type; if none matches, all toggles stay off.
    /// </summary>
    public void SetSelect(M3ChipType chip) {
        _group.SetAllTogglesOff();
        for (int i = 0; i < _pool.Count; i++) {
            if (_pool[i].Visible && _pool[i].Chip == chip) {
                _pool[i].IsOn = true;
                break;
            }
        }
    }

    public void SetSelect(M3ChipBonus bonus) {
        _group.SetAllTogglesOff();
        for (int i = 0; i < _pool.Count; i++) {
            if (_pool[i].Visible && _pool[i].Bonus == bonus) {
                _pool[i].IsOn = true;
                break;
            }
        }
    }

    public M3ChipType GetChip() {
        var idx = SelIdx();
        return idx < 0 ? default(M3ChipType) : _pool[idx].Chip;
    }

    /// <summary>
    /// With no selection, this and the similar getters read the first pool item instead of
    /// returning a neutral value.
    /// </summary>
    public M3CellType GetCell() {
        var idx = SelIdx();
        return _pool[idx < 0 ? 0 : idx].Cell;
    }

    public M3ChipBonus GetBonus() {
        var idx = SelIdx();
        return _pool[idx < 0 ? 0 : idx].Bonus;
    }

    public M3Hidden GetHidden() {
        var idx = SelIdx();
        return idx < 0 ? null : _pool[idx].Hidden;
    }

    public int GetHealth() {
        var idx = SelIdx();
        return _pool[idx < 0 ? 0 : idx].Health;
    }

    public int GetParam1() {
        var idx = SelIdx();
        return _pool[idx < 0 ? 0 : idx].Param1;
    }

    public int GetCurParam1() {
        var idx = SelIdx();
        return idx < 0 ? 0 : _pool[idx].CurParam1;
    }

    public int GetMaxHealth() {
        var idx = SelIdx();
        return _pool[idx < 0 ? 0 : idx].MaxHealth;
    }
}
