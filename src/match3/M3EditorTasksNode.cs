/*
 * Task-type picker for the level editor: each time it is shown, it lists the task types 0 to 30
 * with their health on the editor's current field and checks the one named by the show tag.
 * GetSelection reads the choice back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace match3
{
    class M3EditorTasksNode : GuiScreen
    {
        private M3EditorTaskItem _sample;
        private readonly List<M3EditorTaskItem> _pool = new List<M3EditorTaskItem>();
        //-----------------------------------------------------------------
        protected override void OnLoad()
        {
            base.OnLoad();
            _sample = GetChild<M3EditorTaskItem>("item");
        }
        //-----------------------------------------------------------------
        protected override void OnShow()
        {
            base.OnShow();
            int count = 31;
            Helper.ResizePool(_pool, _sample, count, null);
            for (int i = 0; i < count; ++i)
            {
                M3TaskType type = (M3TaskType) i;
                // Types 21 to 26 get parameters 3 to 8, for example index 24 gives 6; every other
                // type uses -1.
                int param = i >= 21 && i <= 26 ? i - 21 + 3 : -1;
                _pool[i].Setup(type, Match3Helper.GetHealthForTask(ScreenManager.CurManager.GetScreen<M3EditorWnd>().GetField(), type, param));
            }                
            // A tag that does not parse gives None, which checks no item.
            var curType = Helper.Parse(ShowTag, M3TaskType.None);
            int poolCount = _pool.Count;
            for (int i = 0; i < poolCount; ++i)
            {
                if (_pool[i].Visible)
                {
                    _pool[i].GetComponent<Toggle>().isOn = curType == _pool[i].Type;
                }
            }
        }
        //-----------------------------------------------------------------
        public M3TaskType GetSelection()
        {
            int poolCount = _pool.Count;
            for (int i = 0; i < poolCount; ++i)
            {
                if (_pool[i].Visible)
                {
                    // The first visible checked item wins; None is returned when none is checked.
                    if (_pool[i].GetComponent<Toggle>().isOn)
                    {
                        return _pool[i].Type;
                    }

                }
            }
            return M3TaskType.None;
        }
    }
}
