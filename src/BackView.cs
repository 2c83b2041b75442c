/*
 * Places the main camera behind this object so it faces the midpoint of two character marks, and
 * moves the ground and background layers from a gyro value to create parallax. OnAwake records
 * where each layer starts, and every parallax shift is measured from those positions.
 * SetupViewport stores the marks, and OnChangeOrientation does nothing until it has run.
 */
using UnityEngine;

class BackView : ExtMonoBeh
{
    [Header("Camera params")]
    [SerializeField] float _distance = 4;
    [SerializeField] float _verticalOffset = 0.6f;

    [SerializeField] Transform _persPlace;
    [SerializeField] Transform _ground;

    [Header("Paralax params")]
    [SerializeField] float _groundRotateFactor = 10;
    [SerializeField] Transform[] _layers;
    [SerializeField] float _layersParalaxFactor = 0.1f;
    Vector3[] _layersPos0;

    float _gyroOffset = 0;
    PortraitMover[] _movers;

    RectTransform _charMark0;
    RectTransform _charMark1;

    Animation _groundAnim;

    protected override void OnAwake()
    {
        base.OnAwake();

        // The start positions are kept so that offsets are always measured from them and never add
        // up between calls.
        _layersPos0 = new Vector3[_layers.Length];
        for (int i = 0; i < _layers.Length; i++)
            _layersPos0[i] = _layers[i].transform.position;

        _movers = GetComponentsInChildren<PortraitMover>();

        _groundAnim = _ground.GetComponent<Animation>();
    }

    public void SetupViewport(RectTransform charMark0, RectTransform charMark1)
    {
        _charMark0 = charMark0;
        _charMark1 = charMark1;

        Vector3 char0 = ( _charMark0.transform.position + _charMark1.transform.position ) / 2;
        // The direction is taken from the camera's current position to the marks' midpoint, so the
        // camera stays on that line while its height and distance are reset.
        Vector3 forward = Vector3.Normalize(char0 - Camera.main.transform.position);
        Vector3 up = transform.position + _verticalOffset * Vector3.up;
        Camera.main.transform.position = up - forward * _distance;
    }

    public void SetupParalax(float val)
    {
        // Changes smaller than 0.001 return early, and the ground and layers stay where they are.
        if (val.IsEqual(_gyroOffset, 0.001f))
            return;

        _gyroOffset = val;
        if(_ground != null)
            _ground.rotation = Quaternion.AngleAxis(_gyroOffset * _groundRotateFactor, Vector3.up);

        for (int j = 0; j < _layers.Length; j++)
            _layers[j].position = _layersPos0[j] + _gyroOffset * Vector3.right * _layersParalaxFactor / _layersPos0[j].z;
    }

    public void OnChangeOrientation()
    {
        if (_charMark0 == null)
            return;

        bool isLandscape = Screen.width >= Screen.height;

        // The first mark is moved before SetupViewport runs, so the camera aims at the new
        // midpoint.
        _charMark0.GetComponent<PortraitMover>().Apply(isLandscape);

        SetupViewport(_charMark0, _charMark1);

        for (int i = 0; i < _movers.Length; i++)
            _movers[i].Apply(isLandscape);
    }

    public void SetupPers(Transform pers)
    {
        pers.SetParent(_persPlace, false);
    }

    public void PlayGroundAnim()
    {
        if (_groundAnim != null)
            _groundAnim.Play();
    }
}
