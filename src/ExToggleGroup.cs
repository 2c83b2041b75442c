using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Keeps at most one ExToggle below it on: when one is switched on, the others are switched off and
/// OnChange gets the one switched on. Toggles added later, such as new items of a pool, are picked
/// up on the next frame or by ReInit.
/// </summary>
class ExToggleGroup : ExtMonoBeh
{
    public UnityAction<ExtMonoBeh> OnChange = a => { };

    private readonly List<ExToggle> _toggles = new List<ExToggle>();

    protected override void OnAwake()
    {
        base.OnAwake();
        ReInit();
    }

    public void ReInit()
    {
        _toggles.RemoveAll(t => t == null);
        var toggles = GetComponentsInChildren<ExToggle>(true);
        for (int i = 0; i < toggles.Length; i++)
        {
            if (!_toggles.Contains(toggles[i]))
            {
                _toggles.Add(toggles[i]);
                toggles[i].OnChange += OnToggleChange;
            }
        }
    }

    private void Update()
    {
        ReInit();
    }

    /// <summary>
    /// Index of the toggle that is on among the shown ones, in hierarchy order, so a pool's hidden
    /// sample is not counted; -1 when none is on.
    /// </summary>
    public int SelIdx
    {
        get
        {
            var toggles = GetComponentsInChildren<ExToggle>();
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i].IsOn)
                {
                    return i;
                }
            }
            return -1;
        }
    }

    public void TurnAllOff()
    {
        ReInit();
        for (int i = 0; i < _toggles.Count; i++)
        {
            _toggles[i].IsOn = false;
        }
    }

    private void OnToggleChange(ExToggle sel)
    {
        if (!sel.IsOn)
        {
            return;
        }
        for (int i = 0; i < _toggles.Count; i++)
        {
            if (_toggles[i] != sel && _toggles[i] != null && _toggles[i].IsOn)
            {
                _toggles[i].IsOn = false;
            }
        }
        OnChange(sel);
    }
}
