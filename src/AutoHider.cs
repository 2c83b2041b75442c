using UnityEngine;

/// <summary>
/// Hides its object _time seconds after Activate. Auto ones are activated whenever they are shown;
/// M3FieldFxBase also activates them when its effect is shown.
/// </summary>
class AutoHider : ExtMonoBeh
{
    [SerializeField]
    private float _time = 1f;

    [SerializeField]
    private bool _auto;

    private float _timer = -1f;

    public bool Auto
    {
        get { return _auto; }
    }

    /// <summary>
    /// Shows the object and starts the countdown again.
    /// </summary>
    public void Activate()
    {
        Visible = true;
        _timer = _time;
    }

    private void OnEnable()
    {
        if (_auto)
        {
            _timer = _time;
        }
    }

    private void Update()
    {
        if (_timer < 0f)
        {
            return;
        }
        _timer -= Time.deltaTime;
        if (_timer < 0f)
        {
            Visible = false;
        }
    }
}
