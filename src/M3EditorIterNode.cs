/*
 * Iterations editor page for the current level. It has a tab per iteration plus a "+" tab that
 * appends one, a duration field, six colour-chance rows and six special-chip rows, all bound to
 * the selected iteration. Special chips are edited with two clicks on a "color_random" button: the
 * first opens the item-properties palettes preloaded with that slot's chip, and the second on the
 * same button writes the selection into the slot and closes them. _curIter indexes
 * _level.Iterations and every redraw reads it, so it must stay in range after adds and deletes.
 */
using System.Collections.Generic;
using UnityEngine.UI;

internal class M3EditorIterNode : GuiScreen {
    private const int ColorCount = 6;

    private M3EditorIterTab _sample;
    private InputField _iterDurationTime;
    private M3EditorItemProps _props;
    private ExToggle _newVersion;

    private M3Level _level;
    private int _curIter;
    private int _curSpecial = -1;
    private readonly List<M3EditorIterTab> _pool = new List<M3EditorIterTab>();

    private readonly M3EditorIterColor[] _colors = new M3EditorIterColor[ColorCount];
    private readonly M3EditorIterColor[] _special = new M3EditorIterColor[ColorCount];

    protected override void OnLoad() {
        base.OnLoad();
        _sample = GetChild<M3EditorIterTab>("tab");
        ExToggleGroup tabs = GetChild<ExToggleGroup>("tabs");
        tabs.OnChange += OnChangeTab;
        _iterDurationTime = GetChild<InputField>("edit_iterations_duration");
        // Writes into the iteration selected at the time of the edit, not the one shown when the
        // listener was added.
        _iterDurationTime.onValueChanged.AddListener(val => {
            _level.Iterations[_curIter].Duration = Helper.Parse(val);
        });

        for (int i = 0; i < _colors.Length; i++) {
            _colors[i] = GetChild<M3EditorIterColor>("color" + i);
            _colors[i].OnChange += UpdateSliders;
        }
        _props = GetChild<M3EditorItemProps>("item_props");

        for (int i = 0; i < _special.Length; i++) {
            _special[i] = GetChild<M3EditorIterColor>("color_random" + i);
            _special[i].OnChange += UpdateSliders;
        }

        _newVersion = GetChild<ExToggle>("new_iterations");
        _newVersion.OnChange += x => {
                                    _level.NewItVer = x.IsOn;
                                };
    }

    protected override void OnShow() {
        base.OnShow();

        _level = ((M3EditorWnd) Parent).GetLevel();
        // Ensures at least one iteration, so index 0 is valid for the tabs and sliders.
        if (_level.Iterations.Count < 1) {
            _level.Iterations.Add(new M3Iteration());
        }
        _curIter = 0;
        UpdateTabs();
        UpdateSliders();
        _newVersion.IsOn = _level.NewItVer;
        _props.Refresh();
        _props.Visible = false;
        _curSpecial = -1;
    }

    private void UpdateTabs() {
        // There is one more tab than iterations, and the extra one is labelled "+". For example, 2
        // iterations give the tabs "0", "1" and "+".
        Helper.ResizePool(_pool, _sample, _level.Iterations.Count+1);
        for (int i = 0; i < _level.Iterations.Count+1; i++) {
            _pool[i].Setup(i < _level.Iterations.Count ? i.ToString() : "+");
            _pool[i].IsOn = (i == _curIter);
        }
        _iterDurationTime.text = _level.Iterations[_curIter].Duration.ToString();
    }

    /// <summary>
    /// Choosing the "+" tab appends an iteration and selects it, copying the boss prefab from
    /// iteration 0 when that iteration has a boss.
    /// </summary>
    private void OnChangeTab(ExtMonoBeh tab) {
        _curIter = _pool.IndexOf((M3EditorIterTab)tab);
        if (_curIter >= _level.Iterations.Count) {
            _level.Iterations.Add(new M3Iteration());
            if (_level.Iterations[0].Boss != null) {
                _level.Iterations[_curIter].Boss = new M3Boss();
                _level.Iterations[_curIter].Boss.Prefab = _level.Iterations[0].Boss.Prefab;
            }
        }
        UpdateTabs();
        UpdateSliders();
    }

    private void UpdateSliders() {
        for (int i = 0; i < _colors.Length; i++) {
            _colors[i].Setup(_level.Iterations[_curIter], i);
        }
        for (int i = 0; i < _special.Length; i++) {
            _special[i].SetupSpecial(_level.Iterations[_curIter], i);
        }
    }

    protected override void OnBtnClick(string btn, ClickAction action) {
        if (btn == "btn_delete") {
            // Deleting the last iteration leaves a fresh empty one, so index 0 stays valid.
            _level.Iterations.RemoveAt(_curIter);
            if (_level.Iterations.Count < 1) {
                _level.Iterations.Add(new M3Iteration());
            }
            // Steps back one so the index stays inside the shorter list; deleting index 0 keeps
            // index 0.
            if (_curIter > 0) {
                _curIter--;
            }
            UpdateTabs();
            UpdateSliders();
        } else if (btn == "btn_play_iteration") {
            DataStorage.Player.CurPersMana = 0;
            // Starts the game at the selected iteration after resetting the player's mana.
            GameData.SetupGame(_level, _curIter, ((M3EditorWnd)Parent).GetLevelId());
            ScreenManager.CurManager.SwitchScreen("game");
            Parent.Visible = false;
        } else if (btn.StartsWith("color_random")) {
            // The slot index is parsed from the button name, and pressing the same slot again
            // commits the palettes' choice.
            var key = Helper.Parse(btn);
            if (key == _curSpecial) {
                var chip = _level.Iterations[_curIter].SpecialChip[_curSpecial];
                if (chip == null) {
                    // A chip is created and stored only on commit; opening a slot alone uses a
                    // temporary chip.
                    chip = new M3Chip();
                    _level.Iterations[_curIter].SpecialChip[_curSpecial] = chip;
                }
                _props.SetupChip(chip);
                _props.Visible = false;
                _curSpecial = -1;
                UpdateSliders();
            } else {
                _curSpecial = key;
                var chip = _level.Iterations[_curIter].SpecialChip[_curSpecial];
                if (chip == null) {
                    chip = new M3Chip();
                }
                _props.Visible = true;
                _props.Setup(chip);
            }
        } else {
            base.OnBtnClick(btn, action);
        }
    }
}
