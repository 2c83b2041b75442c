/*
 * Drives the menu map camera from a parent rig. The main camera is reparented under this object
 * and moved only along its local z axis, while the rig is panned over the ground and tilted.
 * _scrollValue, from 0 to 1, blends between the far distance and angle and the near ones. Each
 * frame, Update either flies the rig to a point set by DriveToPoint, glides back to the default
 * view after ResetPos, or applies drag, pinch and wheel input; user input cancels both automatic
 * moves. Past the ends of the scroll range, Zoom changes field of view or orthographic size, and
 * it springs back to its normal value once fingers lift.
 */
using UnityEngine;
using UnityEngine.EventSystems;

class MenuCamera : ExtMonoBeh
{
    #region public
    /// <summary>
    /// Set in OnEnable, so it refers to the most recently enabled instance.
    /// </summary>
    public static MenuCamera Controller { get; private set; }

    protected override void OnAwake()
    {
        base.OnAwake();
        _camera = Camera.main;
        _objCamera = Camera.main.transform;
        // worldPositionStays is false, so the camera keeps its local offsets relative to this rig.
        _objCamera.SetParent(Self, false);

        // Automatic positioning waits until the book has opened.
        _waitBookOpen = true;
    }

    void Load()
    {
        // A pending target from DriveToPoint takes priority over the reset.
        if (_point != null)
            return;
        ResetPos();
    }

    void Start()
    {
        ResetPos();
    }

    void OnEnable()
    {
        Controller = this;
    }

    public bool IsLocked { get; set; }

    void Update()
    {
        // Окно большое по высоте 
        float defCamPosFar = _camPosFar - (Screen.height > Screen.width ? 24f * Screen.height / Screen.width : 0);

        // The fly-to runs before the screen and lock checks, so it continues while another screen
        // is showing.
        if (_point != null && !_waitBookOpen)
        {
            _doMove = false;

            // Each frame, the scroll closes about 1.5 × deltaTime of its remaining gap to fully
            // near.
            _scrollValue = Mathf.Lerp(_scrollValue, 1, 1.5f * Time.deltaTime);

            _objCamera.localPosition = Mathf.Lerp(defCamPosFar, _camPosNear, _scrollValue) * Vector3.forward;
            Self.rotation = Quaternion.AngleAxis(Mathf.Lerp(_camAngleFar, _camAngleNear, _scrollValue), Vector3.right);

            // A ray through the point 30% up the viewport finds where the view meets the ground
            // collider within 200 units. The rig moves so that this spot approaches the target.
            Ray ray = _camera.ViewportPointToRay(new Vector3(0.5f, 0.3f, 0));
            RaycastHit hit;
            bool hitted = _ground.Raycast(ray, out hit, 200);
            if (hitted)
            {
                Vector3 dir = _point.position - hit.point;
                dir.y = 0;
                // Lerp from zero takes a fraction _scrollValue × 2 × deltaTime of the horizontal
                // offset, so the step grows as the zoom-in completes. Zeroing y keeps the rig at
                // its height.
                Vector3 moveTo = Self.position + Vector3.Lerp(Vector3.zero, dir, _scrollValue * 2 * Time.deltaTime);
                moveTo.x = Mathf.Clamp(moveTo.x, _left, _right);
                moveTo.z = Mathf.Clamp(moveTo.z, _top, _bottom);

                Self.position = moveTo;

                // Arrival needs the ground gap under 0.1 and the scroll above 0.95; clearing
                // _point hands control back to input.
                if (dir.magnitude < 0.1f && _scrollValue > 0.95f)
                    _point = null;
            }
        }

        // Input and the default glide are ignored unless a base screen is showing and the camera
        // is unlocked.
        if ((!ScreenManager.CurManager.CurScreen.IsBase) || IsLocked)
            return;

        // On the first frame the book is open, Load starts the glide to the default view, unless a
        // target is pending.
        if (_waitBookOpen && MenuContext.Book.IsOpen)
        {
            Load();
            _waitBookOpen = false;
        }

        if (Input.GetMouseButtonDown(0))
            _lastMousePos = Input.mousePosition;

        if (Application.isMobilePlatform)
        {
            if (!_doDrag && Input.touches.Length == 1)
            {
                // A drag starts only after the finger moves farther than the EventSystem drag
                // threshold; squared lengths are compared. Starting a drag cancels any glide or
                // fly-to.
                if ((_lastMousePos - Input.mousePosition).sqrMagnitude >
                    EventSystem.current.pixelDragThreshold * EventSystem.current.pixelDragThreshold)
                {
                    _doDrag = true;
                    _lastMousePos = Input.mousePosition;
                    _doMove = false;
                    _point = null;
                }
            }
            if (_doDrag && Input.touches.Length != 1)
                _doDrag = false;

            // A second finger cancels automatic moves so the pinch code can take over.
            if (Input.touches.Length > 1)
            {
                _doMove = false;
                _point = null;
            }
        }
        else
        {
            // On desktop, a drag needs the press to have landed on TouchCatcher and the left
            // button to be held.
            if (!_doDrag && TouchCatcher.Current.IsDown() && Input.GetMouseButton(0))
            {
                if ((_lastMousePos - Input.mousePosition).sqrMagnitude >
                    EventSystem.current.pixelDragThreshold * EventSystem.current.pixelDragThreshold)
                {
                    _doDrag = true;
                    _lastMousePos = Input.mousePosition;
                    _doMove = false;
                    _point = null;
                }
            }
            if (_doDrag && !Input.GetMouseButton(0))
                _doDrag = false;

            // Any wheel movement cancels automatic moves.
            if (!Helper.IsEqual(Input.mouseScrollDelta.y, 0))
            {
                _doMove = false;
                _point = null;
            }

        }

        if (_doMove)
        {
            // The glide stops once the distance is within 0.01 of its target and the rig is within
            // 0.1 of its anchor (squared 0.01). The check comes before this frame's step.
            if (Helper.IsEqual(_camPosNow, _camPosTo, 0.01f))
            {
                if ((Self.position - _anchorPosTo).sqrMagnitude < 0.01f)
                    _doMove = false;
            }

            // Each step closes about deltaTime of the remaining gap, giving an ease-out.
            float t = 1 * Time.deltaTime;
            Self.position = Vector3.Lerp(Self.position, _anchorPosTo, t);
            Self.rotation = Quaternion.Lerp(Self.rotation, _camRotTo, t);
            _camPosNow = Mathf.Lerp(_camPosNow, _camPosTo, t);

            _objCamera.localPosition = _camPosNow * Vector3.forward;
        }
        else if (_point == null)
        {
            if (_doDrag)
            {
                Vector3 delta = Input.mousePosition - _lastMousePos;

                // Screen x maps to world x and screen y to world z, subtracted so the map follows
                // the pointer; e.g. a 100 pixel drag with _moveFactor 0.01 moves the rig 1 unit.
                // The result is clamped to the border rectangle.
                Vector3 pos = Self.position - new Vector3(delta.x, 0, delta.y) * _moveFactor;
                pos.x = Mathf.Clamp(pos.x, _left, _right);
                pos.z = Mathf.Clamp(pos.z, _top, _bottom);
                Self.position = pos;

                _lastMousePos = Input.mousePosition;
            }

            bool pinched = false;
            if (_zoomEnabled && Input.touchSupported && Input.touches.Length > 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Moved && Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    // dir joins the two touches. Each proj is the part of a finger's movement
                    // along that line, so sideways motion does not count toward zoom. The variable
                    // named sqrMag holds the plain length.
                    Vector2 dir = Input.touches[0].rawPosition - Input.touches[1].rawPosition;
                    float sqrMag = dir.magnitude;
                    Vector2 unit = dir.normalized;
                    Vector2 proj0 = unit * Vector2.Dot(Input.touches[0].deltaPosition, dir) / sqrMag;
                    Vector2 proj1 = unit * Vector2.Dot(Input.touches[1].deltaPosition, dir) / sqrMag;

                    // Comparing the current touch gap with the gap a frame earlier tells pinch-in
                    // from pinch-out. The zoom step is 0.01 × (_minCritZoom − _normZoom) ×
                    // projected movement, which is 0.04 per pixel with the defaults.
                    float currentTouchDistance = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
                    float prevTouchDistance =
                        (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition -
                         (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition)).magnitude;

                    // Determine if it's a zoom in or zoom out based on the change of two touches' distance
                    bool isZoomOut = currentTouchDistance < prevTouchDistance;

                    // Add or subtract the zoom factor 
                    float zoomFactor = 0.01f * (_minCritZoom - _normZoom) * (proj0.magnitude + proj1.magnitude);

                    // Filters out two fingers moving the same way: the squared sum of the deltas
                    // must stay below 1.5 times the larger single squared delta. E.g. both moving
                    // (10,0) gives 400 against 150 and is ignored, while (10,0) and (-10,0) gives
                    // 0 and counts as a pinch.
                    float sqrMag0 = (Input.GetTouch(0).deltaPosition + Input.GetTouch(1).deltaPosition).sqrMagnitude;
                    float sqrMag1 = Input.GetTouch(0).deltaPosition.sqrMagnitude > Input.GetTouch(1).deltaPosition.sqrMagnitude
                        ? Input.GetTouch(0).deltaPosition.sqrMagnitude
                        : Input.GetTouch(1).deltaPosition.sqrMagnitude;

                    if (sqrMag0 < sqrMag1 * 1.5f)
                    {
                        // Pinching out first lowers the scroll toward the far view, and only at 0
                        // does it raise Zoom. Pinching in raises the scroll to 1, then lowers
                        // Zoom.
                        if (isZoomOut)
                        {
                            if (!Helper.IsEqual(_scrollValue, 0))
                            {
                                _scrollValue = Mathf.Clamp01(_scrollValue -= zoomFactor * _scrollFactor);
                            }
                            else
                                Zoom += zoomFactor;
                        }
                        else if (!Helper.IsEqual(_scrollValue, 1))
                        {
                            _scrollValue = Mathf.Clamp01(_scrollValue += zoomFactor * _scrollFactor);
                        }
                        else
                            Zoom -= zoomFactor;

                        _objCamera.localPosition = Mathf.Lerp(defCamPosFar, _camPosNear, _scrollValue) * Vector3.forward;
                        Self.rotation = Quaternion.AngleAxis(Mathf.Lerp(_camAngleFar, _camAngleNear, _scrollValue), Vector3.right);
                    }
                    // This is set even when the filter rejected the gesture, so the wheel branch
                    // below does not also act this frame.
                    pinched = true;
                }
            }

            if (!pinched && !Helper.IsEqual(Input.mouseScrollDelta.y, 0))
            {
                // A wheel delta of 1 moves the scroll by _scrollFactor, 0.1 by default, clamped to
                // 0..1.
                _scrollValue = Mathf.Clamp01(_scrollValue += Input.mouseScrollDelta.y * _scrollFactor);

                Self.rotation = Quaternion.AngleAxis(Mathf.Lerp(_camAngleFar, _camAngleNear, _scrollValue), Vector3.right);
                _objCamera.localPosition = Mathf.Lerp(defCamPosFar, _camPosNear, _scrollValue) * Vector3.forward;
            }
        }

        // With at most one touch, Zoom eases back toward _normZoom at 5 × _zoomingReturnSpeed ×
        // deltaTime of the gap per frame. As a result, a pinch pushes past the scroll ends only
        // briefly.
        if (_zoomEnabled && Input.touches.Length <= 1)
        {
            if (Zoom > _normZoom)
                Zoom = Mathf.Lerp(Zoom, _normZoom, _zoomingReturnSpeed * Time.deltaTime * 5);

            if (Zoom < _normZoom)
                Zoom = Mathf.Lerp(Zoom, _normZoom, _zoomingReturnSpeed * Time.deltaTime * 5);
        }
    }

    public float Zoom
    {
        get
        {
            // Orthographic cameras use orthographic size and others use field of view; both share
            // the same limits.
            if (_camera.orthographic)
                return _camera.orthographicSize;
            else
                return _camera.fieldOfView;
        }
        set
        {
            if (_camera.orthographic)
            {
                _camera.orthographicSize = value;
                // Clamped to the range _maxCritZoom to _minCritZoom, which is 16 to 24 with the
                // defaults.
                _camera.orthographicSize = Mathf.Clamp(_camera.orthographicSize, _maxCritZoom, _minCritZoom);
            }
            else
            {
                _camera.fieldOfView = value;
                _camera.fieldOfView = Mathf.Clamp(_camera.fieldOfView, _maxCritZoom, _minCritZoom);
            }
        }
    }

    /// <summary>
    /// Passing null cancels the fly-to and starts the glide back to the default view.
    /// </summary>
    public void DriveToPoint(Transform point)
    {
        _point = point;
        if (_point == null)
            ResetPos();
    }

    public void ResetPos()
    {
        // The glide starts from the camera's current distance and heads for the rig origin, the
        // far angle and the current orientation's far distance.
        _camPosNow = _objCamera.transform.localPosition.z;

        _anchorPosTo = Vector3.zero;
        _camRotTo = Quaternion.AngleAxis(_camAngleFar, Vector3.right);

        float defPosTo = _camPosFar - (Screen.height > Screen.width ? 24f * Screen.height / Screen.width : 0);
        _camPosTo = defPosTo;

        _doMove = true;
    }

    public void OnChangeOrientation()
    {
        // Recomputes the far distance for the new screen shape and passes the camera's local z
        // through Mathf.Clamp, with the near and far distances as bounds. It then retargets the
        // glide to that far distance.
        float defCamPosFar = _camPosFar - (Screen.height > Screen.width ? 24f * Screen.height / Screen.width : 0);
        Vector3 localPos = _objCamera.localPosition;
        localPos.z = Mathf.Clamp(localPos.z, _camPosNear, defCamPosFar);
        _objCamera.localPosition = localPos;
        _camPosTo = defCamPosFar;
    }
    #endregion

    #region private
    [Space(10)]
    [SerializeField]
    private BoxCollider _ground = null;
    [SerializeField]
    private float _moveFactor = 0.01f;
    [SerializeField]
    private float _scrollFactor = 0.1f;

    [Header("Sroll borders")]
    [SerializeField]
    private float _camAngleFar = 45;
    [SerializeField]
    private float _camAngleNear = 60;
    [SerializeField]
    private float _camPosFar = -70;
    [SerializeField]
    private float _camPosNear = -30;

    [Header("Zoom")]
    [SerializeField]
    private bool _zoomEnabled = true;
    [SerializeField]
    private int _normZoom = 20;
    [SerializeField]
    private int _maxCritZoom = 16;
    [SerializeField]
    private int _minCritZoom = 24;
    [SerializeField]
    private float _zoomingReturnSpeed = 1;

    /// <summary>
    /// Pan positions are clamped to x between _left and _right and z between _top and _bottom.
    /// </summary>
    [Header("Borders")]
    [SerializeField]
    private float _left = 45;
    [SerializeField]
    private float _right = 60;
    [SerializeField]
    private float _top = -70;
    [SerializeField]
    private float _bottom = -30;

    private float _camPosNow;
    private float _camPosTo;
    private Quaternion _camRotTo;
    private Vector3 _anchorPosTo;

    /// <summary>
    /// 0 is the far view and 1 the near one; it drives both camera distance and rig tilt.
    /// </summary>
    private float _scrollValue;
    private bool _doMove;
    private bool _doDrag;
    private Vector3 _lastMousePos;

    private Transform _objCamera;
    private Camera _camera;

    private bool _waitBookOpen;

    /// <summary>
    /// Fly-to target. While it is set, Update moves the rig toward it; drag, a second finger or the
    /// wheel clears it.
    /// </summary>
    private Transform _point;

    #endregion
}
