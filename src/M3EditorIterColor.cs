/*
 * Editor row bound to one entry of an M3Iteration, in one of two modes. In colour mode it edits a
 * colour's chance with an on/off toggle; in special mode it edits a special chip slot's chance and
 * limit and shows a chip preview. Setup or SetupSpecial picks the mode by setting _color or
 * _special, and the handlers write into the iteration and raise OnChange so the owner can redraw.
 * Chances are stored as the slider's 0 to 1 value times 10000.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class M3EditorIterColor : ExtMonoBeh {
    private ExToggle _toogle;
    private Slider _value;
    private Text _val;
    private Image _icon;
    private InputField _limit;
    private M3Iteration _iter;
    /// <summary>
    /// -1 marks a mode that is not in use, and the slider handler checks _color first.
    /// </summary>
    private int _color = -1;
    private int _special = -1;
    private M3ChipView _view;

    public UnityAction OnChange = delegate { };

    protected override void OnAwake() {
        base.OnAwake();
        _toogle = GetComponent<ExToggle>();
        _value = GetChild<Slider>("slider");
        _val = GetChild<Text>("Text");
        _value.onValueChanged.AddListener(OnSliderValChanged);

        if (_toogle != null) {
            _toogle.OnChange += OnSwitch;
        }

        _icon = GetChild<Image>("icon");
        _limit = GetChild<InputField>("limit_val");
        if (_limit != null) {
            _limit.onValueChanged.AddListener((x) => {
                                                  // Writes into the special slot set up last, so it
                                                  // needs SetupSpecial to have run.
                                                  _iter.SpecialLimit[_special] = Helper.Parse(x);
                                              });
        }
    }

    /// <summary>
    /// Turning the toggle off stores -1 as the disabled marker. Turning it on resets only a
    /// disabled colour to 0 and keeps any existing chance. RecalcChances is then given the changed
    /// colour.
    /// </summary>
    private void OnSwitch(ExToggle item) {
        if (!item.IsOn) {
            _iter.Chance[_color] = -1;
            _iter.RecalcChances(_color);
            OnChange();
        } else if(_iter.Chance[_color] < 0){
            _iter.Chance[_color] = 0;
            _iter.RecalcChances(_color);
            OnChange();
        }        
    }

    private void OnSliderValChanged(float val) {
        // For example, a slider value of 0.1234 gives 1234.
        var res = Mathf.RoundToInt(val*10000);
        if (_color >= 0) {
            _iter.Chance[_color] = res;
            _iter.RecalcChances(_color);
        } else if (_special >= 0) {
            _iter.SpecialChance[_special] = res;
        }
        OnChange();
    }

    public void Setup(M3Iteration iter, int color) {
        _iter = iter;
        _color = color;
        _toogle.IsOn = _iter.Chance[_color] >= 0;
        if (_toogle.IsOn) {
            _value.value = _iter.Chance[_color]/10000.0f;

            // Shows chance/100 as the whole part and the remainder after the dot, so 1234 shows as
            // "12.34".
            _val.text = (_iter.Chance[_color]/100) + "." + (_iter.Chance[_color]%100);
        }
    }

    public void SetupSpecial(M3Iteration iter, int special) {
        _iter = iter;
        _special = special;
        //Setup new chip
        var chip = _iter.SpecialChip[_special];
        if (chip == null) {
            // An empty slot gets a fresh chip for the preview only; it is not stored in the
            // iteration.
            chip = new M3Chip();
        }

        // The previous preview is hidden and replaced on every call.
        if (_view != null) {
            _view.Visible = false;
            _view = null;
        }

        _view = Match3Storage.Instance.GetChip(_icon.transform, chip);
        if (_view != null) {
            _view.Size = SelfRect.sizeDelta;
            _view.Pos = Vector2.zero;
            _view.Setup(null, chip);
        }

        _value.value = _iter.SpecialChance[_special] / 10000.0f;

        _val.text = (_iter.SpecialChance[_special] / 100) + "." + (_iter.SpecialChance[_special] % 100);

        _limit.text = _iter.SpecialLimit[_special].ToString();
    }
}
