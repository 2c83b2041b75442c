/*
 * Lists every language key that starts with "task_" as a selectable row. On a pick it passes the
 * key to the parent editor window and hides itself.
 */
using System.Collections.Generic;

internal class M3EditorTaskDescNode : GuiScreen {
    private M3EditorTaskDescItem _sample;
    private List<M3EditorTaskDescItem> _pool = new List<M3EditorTaskDescItem>();

    protected override void OnLoad() {
        base.OnLoad();
        _sample = GetChild<M3EditorTaskDescItem>("item");
    }

    protected override void OnShow() {
        base.OnShow();

        var keys = Lang.GetKeys();
        int cnt = 0;
        // The first pass counts matches so the pool can be sized before the second pass fills it
        // in the same order.
        foreach (var s in keys) {
            if (s.StartsWith("task_")) {
             cnt++;   
            }
        }

        // OnCreateItem subscribes OnSelect on the items handed to it by the pool.
        Helper.ResizePool(_pool, _sample, cnt, OnCreateItem);

        cnt = 0;
        foreach (var s in keys) {
            if (s.StartsWith("task_")) {
                _pool[cnt].Setup(s);
                cnt++;
            }
        }
    }

    private void OnCreateItem(M3EditorTaskDescItem item) {
        item.OnSelect += OnSelect;
    }

    private void OnSelect(M3EditorTaskDescItem item) {
        ((M3EditorWnd) Parent).SetTaskDesc(item.Key);
        DelayedHideNode();
    }
}
