/*
 * Shows one DbEvent with its countdown: Setup fills the title, icon and timer, then Update
 * refreshes the time left each frame once Setup has set Event.
 */
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// An event in GameEventsWnd: title, icon and time left; its info button raises OnInfo.
/// </summary>
class GameEventItem : ExtMonoBeh
{
    private Text _title;
    private Image _icon;
    private TimerText _timer;

    public UnityAction<GameEventItem> OnInfo = a => { };

    protected override void OnAwake()
    {
        base.OnAwake();
        _title = GetChild<Text>("txt_caption");
        _icon = GetChild<Image>("icon");
        _timer = GetChild<TimerText>("txt_timer");
        var btn = GetComponent<Button>();
        if (btn != null)
        {
            // OnInfo is raised only when this object carries its own Button.
            btn.onClick.AddListener(() => OnInfo(this));
        }
    }

    public DbEvent Event { get; private set; }

    public void Setup(DbEvent evnt)
    {
        Event = evnt;
        _title.text = evnt.Title.Get();
        _icon.sprite = evnt.Icon;
        _timer.Setup(evnt.EndTime - Helper.TimeStamp);
    }

    private void Update()
    {
        if (Event != null)
        {
            // Recomputed from the clock every frame rather than counted down, so it always matches
            // EndTime.
            _timer.ValueLong = Event.EndTime - Helper.TimeStamp;
        }
    }
}
