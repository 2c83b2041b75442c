/*
 * Editor panel of thirty buffer level slots cloned from a sample child, each named by its buffer
 * level's tips or else its 1-based number. Clicking a slot records its index, asks the editor
 * window to load that buffer level and highlights only that slot. Setup must run before LoadLevel
 * or SetTips, which writes the name of the selected slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

class M3EditorBufferPanel : ExtMonoBeh
{
    private M3EditorLevelItem _sampleLevel;
    private int _levelIdx;
    private M3EditorWnd _editor;
    private readonly List<M3EditorLevelItem> _levels = new List<M3EditorLevelItem>();

    protected override void OnAwake()
    {
        base.OnAwake();
        _sampleLevel = GetChild<M3EditorLevelItem>("sample_buffer");
    }

    public void Setup()
    {
        _editor = ScreenManager.CurManager.GetScreen<M3EditorWnd>();
        Helper.ResizePool(_levels, _sampleLevel, 30, delegate (M3EditorLevelItem x)
        {
            x.OnLoadItem += LoadLevel;
        });
        for (int i = 0; i < 30; i++)
        {
            M3Level lvl = M3Level.LoadBuffer(i);
            _levels[i].SetName(string.IsNullOrEmpty(lvl.Tips) ? (i + 1).ToString() : lvl.Tips);
        }
        // No slot counts as selected until LoadLevel runs.
        _levelIdx = -1;
    }

    void LoadLevel(M3EditorLevelItem item)
    {
        _levelIdx = _levels.IndexOf(item);
        _editor.OnLoadBufferLevel(_levelIdx);
        for (int i = 0; i < 30; i++)
        {
            _levels[i].Select = i == _levelIdx;
        }
    }

    public int SelectIdx
    {
        get { return _levelIdx; }
    }

    public void SetTips(string tips)
    {
        _levels[_levelIdx].SetName(tips);
    }
}
