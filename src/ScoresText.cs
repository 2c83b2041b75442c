using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A number on the Text beside it. Setup shows a value at once; Value counts the shown number up
/// or down to the new value over _time seconds.
/// </summary>
class ScoresText : ExtMonoBeh
{
    [SerializeField]
    private float _time = 0.5f;

    private Text _text;
    private int _value;
    private float _shown;
    private float _from;
    private float _timer;

    /// <summary>
    /// Found on first use, as a parent's OnEnable may set the value before this Awake has run.
    /// </summary>
    private Text Label
    {
        get
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }
            return _text;
        }
    }

    public void Setup(int val)
    {
        _value = val;
        _shown = val;
        _timer = 0f;
        Label.text = val.ToString();
    }

    public int Value
    {
        get { return _value; }
        set
        {
            if (value == _value)
            {
                return;
            }
            if (_time <= 0f)
            {
                Setup(value);
                return;
            }
            _value = value;
            // A change during a count starts a new count from the number shown now.
            _from = _shown;
            _timer = _time;
        }
    }

    public void SetTextVis(bool vis)
    {
        Label.enabled = vis;
    }

    private void Update()
    {
        if (_timer <= 0f)
        {
            return;
        }
        _timer -= Time.deltaTime;
        _shown = _timer > 0f ? Mathf.Lerp(_value, _from, _timer / _time) : _value;
        Label.text = Mathf.RoundToInt(_shown).ToString();
    }
}
