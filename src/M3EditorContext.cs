/*
 * Scene manager for the editor scene. It sends the player back through the loader when data is not
 * loaded, forces Time.timeScale from an inspector value every frame, and drives the hidden-object
 * camera from task events.
 */
using UnityEngine;

internal class M3EditorContext : ScreenManager, IEventListener {
    private const int TaskEventType = 1;

    [SerializeField]
    private BossController _bossPlace;
    [SerializeField]
    private HiddenCamera _hiddenCamera;
    [SerializeField]
    [Range(0.01f, 2.0f)]
    private float _timeScale = 1.0f;

    protected override void OnAwake() {
        base.OnAwake();
        // Returns before registering the listener, so a start without loaded data never subscribes
        // to events.
        if (!DataStorage.IsLoaded) {
            LoaderContext.SwitchScene(gameObject.scene.name);
            return;
        }

        EventsManager.Instance.AddListener(TaskEventType, this);

        _hiddenCamera.Visible = false;
    }


    private void Update() {
        Time.timeScale = _timeScale;
    }

    public BossController BossController {
        get { return _bossPlace; }
    }

    /// <summary>
    /// Any task event makes the camera visible. "start" loads the prefab, and "collect" runs it
    /// with eventParam scaled by 0.001, so 1500 becomes 1.5. Every event returns false.
    /// </summary>
    public bool OnEvent(int type, string eventData, int eventParam, ExtMonoBeh sender) {
        if (type == TaskEventType) {
            _hiddenCamera.Visible = true;
            if (eventData == "start") {
                _hiddenCamera.LoadPrefab("Pers/key");
            }

            if (eventData == "collect") {
                _hiddenCamera.Run(eventParam*0.001f);
            }
        }
        return false;
    }

    /// <summary>
    /// The cast expects the current manager to be an M3EditorContext.
    /// </summary>
    public static HiddenCamera HiddenCamera {
        get { return ((M3EditorContext)CurManager)._hiddenCamera; }
    }
}
