using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A reward icon that flies along a random Bezier curve (BezierCurve) to a target and reports the
/// landing through OnAction. Object is what flies; without one set, the item itself flies and is
/// never hidden. IsFly is true from Run, through the delay, until the landing or Stop.
/// </summary>
class FlyBezierItem : ExtMonoBeh
{
    [SerializeField]
    private GameObject _object;

    [SerializeField]
    private float _time = 0.9f;

    /// <summary>
    /// Bulges of the curve's two control points, as BezierCurve.Init takes them.
    /// </summary>
    [Space(5)]
    [SerializeField]
    private float _x1 = 0.5f;
    [SerializeField]
    private float _y1 = 0.5f;
    [SerializeField]
    private float _x2 = 0.5f;
    [SerializeField]
    private float _y2 = 0.5f;

    /// <summary>
    /// Flights that start by themselves each time the item is shown, such as the win stars and
    /// the key parts, take their points and delay from here.
    /// </summary>
    [Space(5)]
    [SerializeField]
    private bool _runOnEnable;
    [SerializeField]
    private Transform _startPoint;
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private float _delay;

    /// <summary>
    /// Shop icons vanish on landing and go back to where they were made, so a pooled item starts
    /// from there again; a star or key stays where it landed.
    /// </summary>
    [SerializeField]
    private bool _hideOnFinish = true;

    public UnityAction<FlyBezierItem> OnAction = a => { };

    private readonly BezierCurve _curve = new BezierCurve();
    private Transform _start;
    private Transform _to;
    private Vector3 _home;
    private float _wait;
    private float _speed;
    private float _timer;
    private bool _moving;

    public bool IsFly { get; private set; }

    public GameObject Object
    {
        get { return _object != null ? _object : gameObject; }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        _start = _startPoint;
        _to = _target;
        _home = Object.transform.localPosition;
    }

    private void OnEnable()
    {
        if (_runOnEnable && _target != null)
        {
            SetStartPoint(_startPoint);
            Run(_delay, _target);
        }
    }

    private void OnDisable()
    {
        // A flight cut short by hiding still lands, so whatever waits for it is not left waiting.
        if (IsFly)
        {
            ForceFinish();
        }
    }

    /// <summary>
    /// The start is read when the flight begins; without one the object starts where it is.
    /// </summary>
    public void SetStartPoint(Transform start)
    {
        _start = start;
    }

    /// <summary>
    /// Flies to target after delay seconds, in the item's flight time.
    /// </summary>
    public void Run(float delay, Transform target)
    {
        Begin(delay, target, 1f / _time);
        // The object is out of sight until its flight begins, so delayed icons do not gather at
        // the start.
        if (delay > 0f)
        {
            ShowObject(false);
        }
    }

    /// <summary>
    /// Flies from from to to at once; speed is the share of the way done each second, so the
    /// flight takes 1 / speed seconds.
    /// </summary>
    public void Setup(Transform from, Transform to, float speed)
    {
        SetStartPoint(from);
        Begin(0f, to, speed);
    }

    /// <summary>
    /// Ends the flight where the object is, without OnAction.
    /// </summary>
    public void Stop()
    {
        IsFly = false;
        _moving = false;
    }

    /// <summary>
    /// Puts the object on its target at once and lands it, with OnAction.
    /// </summary>
    public void ForceFinish()
    {
        Stop();
        if (_to != null)
        {
            Object.transform.position = _to.position;
        }
        Finish();
    }

    public FlyBezierItem Clone()
    {
        return Clone<FlyBezierItem>(Self.parent);
    }

    private void Begin(float delay, Transform target, float speed)
    {
        _to = target;
        _wait = delay;
        _speed = speed;
        _timer = 0f;
        _moving = false;
        IsFly = true;
    }

    private void StartMove()
    {
        var from = _start != null ? _start.position : Object.transform.position;
        _curve.Init(from, _to.position, _x1, _y1, _x2, _y2);
        Object.transform.position = from;
        ShowObject(true);
        _moving = true;
    }

    private void Finish()
    {
        IsFly = false;
        if (_hideOnFinish)
        {
            ShowObject(false);
            Object.transform.localPosition = _home;
        }
        OnAction(this);
    }

    private void ShowObject(bool vis)
    {
        if (_object != null)
        {
            _object.SetActive(vis);
        }
    }

    private void Update()
    {
        if (!IsFly)
        {
            return;
        }
        if (!_moving)
        {
            _wait -= Time.deltaTime;
            if (_wait > 0f)
            {
                return;
            }
            StartMove();
        }

        _timer += Time.deltaTime * _speed;
        if (_timer >= 1f)
        {
            // The landing takes the target's place of this frame, in case it moved meanwhile.
            Object.transform.position = _to.position;
            Stop();
            Finish();
            return;
        }
        Object.transform.position = _curve.GetPointAtTime(_timer);
    }
}
