/*
 * Displays a zone task through a child TaskItem. Once the task is valid and complete, it plays the
 * destroy animation once and hides the view when that animation ends; this is skipped on the
 * "m3_editor" screen. Setup resets the idle state so the view can be reused.
 */
using UnityEngine;
using UnityEngine.Events;

internal class M3ZoneTaskView : ExtMonoBeh
{
    private TaskItem _task;
    private Animation _anims;
    private bool _hidding;

    protected override void OnAwake()
    {
        base.OnAwake();
        _task = this.GetChild<TaskItem>("item");
        _anims = this.GetChild<Animation>("anim");
    }

    public void Setup(int task, ISumHealthGetter sumGetter)
    {
        _task.Setup(task, sumGetter, true);
        _anims.Play("zone_task_idle");
        _hidding = false;
    }

    private void Update()
    {
        if (_task.Task == null || !_task.Task.IsValid)
            return;

        // _hidding keeps the destroy animation from restarting on later frames.
        if (!_hidding && _task.Task.IsComplete && ScreenManager.CurManager.CurScreen.name != "m3_editor")
        {
            _hidding = true;
            _anims.Play("zone_task_destroy");

            new TweenWait(_anims["zone_task_destroy"].length, () =>
            {
                Visible = false;
            }).DoAlive();
        }
    }
}
