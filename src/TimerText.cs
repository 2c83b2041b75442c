using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a count of seconds on the Text beside it: Dotted as 1:02:05 (02:05 under an hour),
/// Readable as 1d 2h, 1h 2m, 2m 5s or 5s. Negative counts show as zero.
/// </summary>
class TimerText : ExtMonoBeh
{
    [SerializeField]
    private TextTimerType _type = TextTimerType.Dotted;

    private Text _text;
    private long _value = -1;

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

    public void Setup(long seconds)
    {
        ValueLong = seconds;
    }

    public int Value
    {
        get { return (int)_value; }
        set { ValueLong = value; }
    }

    /// <summary>
    /// The text is rewritten only when the shown count changes.
    /// </summary>
    public long ValueLong
    {
        get { return _value; }
        set
        {
            var val = value < 0 ? 0 : value;
            if (val == _value)
            {
                return;
            }
            _value = val;
            Label.text = Format(val);
        }
    }

    private string Format(long val)
    {
        long d = val / 86400;
        long h = val / 3600 % 24;
        long m = val / 60 % 60;
        long s = val % 60;
        if (_type == TextTimerType.Readable)
        {
            if (d > 0)
            {
                return d + "d " + h + "h";
            }
            if (h > 0)
            {
                return h + "h " + m + "m";
            }
            return m > 0 ? m + "m " + s + "s" : s + "s";
        }
        // Days are counted into the hours: 50:00:00.
        if (val >= 3600)
        {
            return (val / 3600) + ":" + m.ToString("00") + ":" + s.ToString("00");
        }
        return m.ToString("00") + ":" + s.ToString("00");
    }
}
