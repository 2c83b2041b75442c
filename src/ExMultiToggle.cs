/*
 * Cycles a button through a set of state objects and keeps only the selected one active. Each
 * click moves to the next state, wrapping to the first, and raises OnChange. While
 * ScreenManager.ValidTouch is set, clicks on objects not named in it are ignored, and accepted
 * clicks are reported to Tutorial.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

internal class ExMultiToggle : ExtMonoBeh
{
    [SerializeField]
    private GameObject[] _states;

    [SerializeField]
    private int _select;

    /// <summary>
    /// Starts as a no-op so it can be invoked without a null check.
    /// </summary>
    public UnityAction<ExMultiToggle> OnChange = (a) => { };

    protected override void OnAwake()
    {
        base.OnAwake();

        var b = GetComponent<Button>();
        if (b != null)
        {
            b.onClick.AddListener(OnClick);
        }
        
        UpdateView();
    }

    private void OnClick()
    {
        if (ScreenManager.ValidTouch != null && !ScreenManager.ValidTouch.Contains(name))
            return;

        // Wraps around: with three states, index 2 goes to 0.
        _select = (_select + 1)%_states.Length;
        OnChange(this);

        if (ScreenManager.ValidTouch != null)
        {
            Tutorial.Instance.OnValidTouchTouched(name);
        }

        UpdateView();
    }
    
    private void UpdateView()
    {
        for (int i = 0; i < _states.Length; i++)
        {
            if(_states[i] != null)
                _states[i].SetActive(i == _select);
        }
    }

    public int Select  
    {
        get => _select;
        // The view is refreshed on every set, but OnChange fires only when the value actually
        // changes.
        set
        {
            var old = _select;
            _select = value;
            UpdateView();
            if(old != _select)
                OnChange(this);
        }
    }
}
