/*
 * Shows one match-3 level task: its icon view from Match3TaskStorage, its count and a completed
 * mark. Setup takes an index into the level's tasks or zone tasks and hides the item if that task
 * is invalid. When the "txt_task_count" child is a ScoresText, Update keeps that counter in step;
 * otherwise a plain Text gets the value only once, in Setup.
 */
using UnityEngine;
using UnityEngine.UI;

class TaskItem : ExtMonoBeh
{
    private RectTransform _icon;
    private ScoresText _val;
    private Text _staticVal;
    private Image _complete;

    private int _task;
    private bool _zone;
    private M3TaskView _view;
    private ISumHealthGetter _getter;

    private bool _updateFromField;
    private float _updateTimer = -1;

    protected override void OnAwake()
    {
        base.OnAwake();

        _icon = this.GetChild<RectTransform>("icon");
        _val = this.GetChild<ScoresText>("txt_task_count");

        _complete = this.GetChild<Image>("complete");

        if (_val == null)
        {
            _staticVal = this.GetChild<Text>("txt_task_count");
        }
    }

    /// <summary>
    /// The task is read from the current level each time rather than cached; a zone's item reads
    /// the level's zone tasks.
    /// </summary>
    public M3Task Task
    {
        get
        {
            return _zone ? GameData.Level.ZoneTasks[_task] : GameData.Level.Tasks[_task];
        }
    }

    public void Setup(int task, ISumHealthGetter sumGetter, bool zone = false)
    {
        // The view from an earlier Setup is hidden and dropped before the new task's view is
        // fetched.
        if (_view != null)
        {
            _view.Visible = false;
            _view = null;
        }

        _task = task;
        _zone = zone;

        Visible = Task.IsValid;

        if (!Visible)
        {
            return;
        }

        _view = Match3TaskStorage.Instance.GetTask(_icon, Task.Type);
        if (_view != null)
        {
            _view.Size = _icon.sizeDelta;
        }

        if (_val != null)
        {
            _getter = sumGetter;
            // A negative task value means the count is taken from the field's remaining health
            // instead of a fixed target.
            _updateFromField = Task.Value < 0;

            if (_updateFromField)
            {
                // Setting the timer to -1 makes the first Update re-read the field at once.
                _updateTimer = -1;
                _val.Setup(Match3Helper.GetHealthForTask(_getter, Task.Type));
            }
            else
            {
                _val.Setup(Task.Value);
            }
        }
        else
        {
            if (Task.Value < 0)
            {
                _staticVal.text = Match3Helper.GetHealthForTask(sumGetter, Task.Type).ToString();
            }
            else
            {
                _staticVal.text = Task.Value.ToString();
            }
        }
    }

    private void Update()
    {
        if (_val != null)
        {
            if (_updateFromField)
            {
                _updateTimer -= Time.deltaTime;
                if (_updateTimer < 0)
                {
                    // The field is re-read every half second, and the result is written back into
                    // the level's task itself.
                    _updateTimer = 0.5f;

                    Task.Value = Match3Helper.GetHealthForTask(_getter, Task.Type);
                }
            }
            // The counter is fed every frame, so a fixed task's value changed elsewhere is shown
            // as well.
            _val.Value = Task.Value;

            if (_complete != null)
            {
                _complete.gameObject.SetActive(Task.IsComplete);
                // Once the task is complete, the check mark replaces the number.
                _val.SetTextVis(!Task.IsComplete);
            }
        }
    }

    public TaskItem Clone()
    {
        // The clone is placed under the same parent as this item.
        return Clone<TaskItem>(Self.parent);
    }

    public Transform FlyTarget
    {
        get
        {
            return _icon.transform;
        }
    }
}
