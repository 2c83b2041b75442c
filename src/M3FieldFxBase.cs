/*
 * Base for field effects: on awake it caches child trail renderers and auto-hiders, on enable it
 * activates the auto-hiders marked Auto, and Run restarts the trails and can schedule hiding after
 * Duration. Each frame Update copies the world position of an optional source transform set by
 * SetSource, so the effect follows it while a source is set. Show only makes the object visible
 * here; subclasses override it and Run to add their own parts.
 */
using System.Collections;
using UnityEngine;

internal class M3FieldFxBase : ExtMonoBeh
{
    [SerializeField]
    private float _duration;

    private AutoHider[] _autoHiders;
    private TrailRenderer[] _trails;

    private Transform _source;

    protected override void OnAwake()
    {
        base.OnAwake();

        _trails = GetComponentsInChildren<TrailRenderer>();
        _autoHiders = GetComponentsInChildren<AutoHider>();
    }

    private void OnEnable()
    {
        for (int i = 0; i < _autoHiders.Length; ++i)
        {
            if (_autoHiders[i].Auto)
                _autoHiders[i].Activate();
        }
    }

    public virtual void Show(Vector2 pos)
    {
        Visible = true;
    }

    public float Duration
    {
        get => _duration;
        set => _duration = value;
    }

    public Vector2 Pos
    {
        get => SelfRect.anchoredPosition;
        set => SelfRect.anchoredPosition = value;
    }

    protected void Hide()
    {
        Visible = false;
    }

    public virtual void Run()
    {
        if (_trails.Length > 0)
            StartCoroutine(ResetTrail());

        // A zero or negative duration leaves the effect shown until something else hides it.
        if (_duration > 0)
            new TweenWait(_duration, Hide).DoAlive();
    }

    private IEnumerator ResetTrail()
    {
        var trailTime = new float[_trails.Length];

        for (int i = 0; i < _trails.Length; ++i)
        {
            trailTime[i] = _trails[i].time;
            _trails[i].time = -1;
        }

        yield return new WaitForEndOfFrame();

        for (int i = 0; i < _trails.Length; ++i)
            _trails[i].time = trailTime[i];
    }

    private void Update()
    {
        if (_source != null)
            Self.position = _source.position;
    }

    public void SetSource(Transform source)
    {
        _source = source;
    }
}
