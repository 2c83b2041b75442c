/*
 * A touchable scene object: it checks screen touches against its own sprite, 2D collider or size
 * getter (or a list of any one kind), tracks the touch through several position snapshots, and can
 * drag a transform along with the finger. Down, up, update, swipe and lifter events go first to
 * interface receivers looked up on objectEventReceiver, then to the matching delegate fields.
 * Receivers and the swipe callback are only set in Init, so before Init runs, events reach just
 * the delegates. A caller feeds each touch sample through SetCurrentPositionStruct and then raises
 * the events; GetMovePosition turns the last finger step into a new position. The optional Lifter,
 * Velocity and Swipe components get down, up and update calls from here, and a universal release
 * can snap the moved transform back to its start position or its start z.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ActionProcessTool;

[AddComponentMenu("TouchObject_Editor")]
public class TouchObject : MonoBehaviour
{
    public enum CAMERA_USING_TYPE
    {
        Main,
        UI,
    }

    /// <summary>
    /// Chooses the space in which GetMovePosition adds the finger step to the moved object's
    /// position.
    /// </summary>
    public enum COORDINATE_USING_TYPE
    {
        viewportPoint,
        worldPoint,
        screenPoint,
    }

    /// <summary>
    /// Chooses what CheckContainsPos tests; none always reports a miss, and each list variant
    /// reports a hit as soon as any one entry contains the touch.
    /// </summary>
    public enum TOUCH_REGESTRATION_TYPE
    {
        none,
        spriteRenderer,
        collider2D,
        objectSize,

        list_spriteRenderer,
        list_collider2D,
        list_objectSize,
    }

    /// <summary>
    /// What OnTouch_EndAction does to the moved transform on release, and only when isCanMove is
    /// set.
    /// </summary>
    public enum ENDED_EVENT_TYPE
    {
        none,
        start_pos,
        start_z_order,
    }

    public TOUCH_OBJECT_TAG touchObjectTag = TOUCH_OBJECT_TAG.def;
    /// <summary>
    /// Used by the MoveTransform fallback, GetStartTouchDistance and GetZOrder, so it has to be
    /// assigned before any of them runs.
    /// </summary>
    public Transform _transform = null;

    public delegate void actionTouchObject(TouchObject touchObject);

    /// <summary>
    /// Each delegate is called after the interface receiver for the same event, and only when it is
    /// non-null.
    /// </summary>
    public actionTouchObject OnTouchObject_TouchDown;
    public actionTouchObject OnTouchObject_TouchUp;
    public actionTouchObject OnTouchObject_TouchUpOutside;
    public actionTouchObject OnTouchObject_TouchUpUniversal;
    public actionTouchObject OnTouchObject_DownMove_Update;
    public actionTouchObject OnTouchObject_DownStay_Update;

    /// <summary>
    /// Init searches this object with GetComponent for each receiver interface; one component may
    /// fill several of them.
    /// </summary>
    public GameObject objectEventReceiver = null;
    public MonoBehaviour parentComponent = null;
    public TOUCH_REGESTRATION_TYPE touchRegType = TOUCH_REGESTRATION_TYPE.none;
    public CAMERA_USING_TYPE cameraUsingType = CAMERA_USING_TYPE.Main;

    public bool isCanMove = false;
    public bool isCanSwipe = false;
    public COORDINATE_USING_TYPE moveCoordUsing = COORDINATE_USING_TYPE.worldPoint;
    /// <summary>
    /// GetMovePosition writes this z into every drag position it returns.
    /// </summary>
    public float objectMoveZOrder = -50.0f;

    public SpriteRenderer selfSpriteRenderer = null;
    public Collider2D selfCollider2D = null;
    public objectSizeGetter selfSizeGetter = null;
    public List<SpriteRenderer> list_SelfSpriteRenderer = new List<SpriteRenderer>();
    public List<Collider2D> list_SelfCollider2D = new List<Collider2D>();
    public List<objectSizeGetter> list_SelfSizeGetter = new List<objectSizeGetter>();

    public Transform moveTransform = null;

    public ENDED_EVENT_TYPE endedEventType = ENDED_EVENT_TYPE.none;
    public PositionStruct TouchDownPositionStruct { get { return touchDownPositionStruct; } }

    public Transform MoveTransform
    {
        get
        {
            // Lazy fallback: once the field is filled it is kept, and later changes to _transform
            // no longer reach it.
            if (moveTransform == null)
            {
                moveTransform = _transform;
            }

            return moveTransform;
        }
    }

    /// <summary>
    /// -1 means no finger is bound; setting IsLockToCheck also puts it back to -1.
    /// </summary>
    private int touchFingerID = -1;
    public int TouchFingerID
    {
        set { touchFingerID = value; }
        get { return touchFingerID; }
    }

    private PositionStruct startPositionStruct = new PositionStruct();
    private PositionStruct touchDownPositionStruct = new PositionStruct();
    private PositionStruct curPositionStruct = new PositionStruct();
    private PositionStruct prevPositionStruct = new PositionStruct();

    /// <summary>
    /// Every screen, viewport and world conversion in this class goes through Camera.main.
    /// </summary>
    private UnityEngine.Camera GetWatchCamera()
    {
        return UnityEngine.Camera.main;
    }

    /// <summary>
    /// On touch down, prev is set to the same point as cur, so the first finger step is zero, and
    /// start records where the moved object stands; on later calls the old cur moves into prev
    /// before cur is overwritten. Example: down at screen (100,200), next sample at (110,200) gives
    /// a step of 10 pixels in x.
    /// </summary>
    public void SetCurrentPositionStruct(Vector3 screenPos, bool isTouchDown)
    {
        var watchCamera = GetWatchCamera();

        if (isTouchDown)
        {
            touchDownPositionStruct.SetScreenPos(screenPos, watchCamera);
            prevPositionStruct.SetScreenPos(screenPos, watchCamera);
            startPositionStruct.SetWorldPos(MoveTransform.position, watchCamera);
        }
        else
        {
            // This copy has to happen before cur is overwritten, or prev and cur would match and
            // GetMovePosition would never move anything.
            prevPositionStruct.SetPositionStruct(curPositionStruct);
        }

        curPositionStruct.SetScreenPos(screenPos, watchCamera);
    }

    /// <summary>
    /// The swipe component gets the last position first, which its touch_up mode relies on. When
    /// isCanMove is set, the lifter returns its container's offset from rest and snaps the
    /// container back, and that offset is added to the final position. Example: start_pos with
    /// start (0,0,0) and a lifter offset (0.5,0.2,0) ends at (0.5,0.2,0).
    /// </summary>
    private void OnTouch_EndAction()
    {
        if (script_Swipe != null)
        {
            script_Swipe.OnTouch_Up(curPositionStruct);
        }

        if (isCanMove == true)
        {
            var moveTrasform_pos = MoveTransform.position;
            var lifterShift = Vector3.zero;

            if (script_Lifter != null)
            {
                lifterShift = script_Lifter.OnTouch_Up();
            }

            if (endedEventType == ENDED_EVENT_TYPE.start_pos)
            {
                moveTrasform_pos = startPositionStruct.WorldPos;
            }
            else if (endedEventType == ENDED_EVENT_TYPE.start_z_order)
            {
                // Keeps x and y where the drag left them but puts back the starting z, replacing
                // the objectMoveZOrder used while dragging.
                moveTrasform_pos = new Vector3(MoveTransform.position.x, MoveTransform.position.y, startPositionStruct.WorldPos.z);
            }

            moveTrasform_pos += lifterShift;
            MoveTransform.position = moveTrasform_pos;
        }
    }

    //need script_Lifter
    private void OnLifter_PositionUpdate(Vector2 shift)
    {
        if (eventReceiverLifter != null)
        {
            eventReceiverLifter.OnTouch_LifterUpdate(this, shift);
        }
    }

    //need script_Swipe
    private void OnSwipe_Swipe(TouchObject_Swipe.SWIPE_DIRECTION swipeDirection)
    {
        if (eventReceiverSwipe != null)
        {
            eventReceiverSwipe.OnTouch_Swipe(this, swipeDirection);
        }
    }

    public TouchObject_Lifter script_Lifter;
    public TouchObject_Velocity script_Velocity;
    public TouchObject_Swipe script_Swipe;

    private ITouchObject_Down eventReceiverDown = null;
    private ITouchObject_Up eventReceiverUp = null;
    private ITouchObject_Update eventReceiverUpdate = null;
    private ITouchObject_Swipe eventReceiverSwipe = null;
    private ITouchObject_Lifter eventReceiverLifter = null;

    /// <summary>
    /// Expects SetCurrentPositionStruct(pos, true) to have run, since swipe and lifter read
    /// touchDownPositionStruct. The lifter callback is bound here if it is still empty, and
    /// velocity samples are cleared so a new drag does not inherit old speed.
    /// </summary>
    public void OnTouch_EventDown()
    {
        if (script_Swipe != null)
        {
            script_Swipe.OnTouch_Down(touchDownPositionStruct);
        }

        if (isCanMove == true)
        {
            if (script_Lifter != null)
            {
                if (script_Lifter.OnLifter_PositionUpdate == null)
                {
                    script_Lifter.OnLifter_PositionUpdate = OnLifter_PositionUpdate;
                }

                script_Lifter.OnTouch_Down(touchDownPositionStruct.WorldPos);
            }

            if (script_Velocity != null)
            {
                script_Velocity.ClearShift();
            }
        }

        if (eventReceiverDown != null)
        {
            eventReceiverDown.OnTouch_Down(this);
        }

        if (OnTouchObject_TouchDown != null)
        {
            OnTouchObject_TouchDown(this);
        }
    }

    public void OnTouch_EventUp()
    {
        if (eventReceiverUp != null)
        {
            eventReceiverUp.OnTouch_Up(this);
        }

        if (OnTouchObject_TouchUp != null)
        {
            OnTouchObject_TouchUp(this);
        }
    }

    public void OnTouch_EventUpOutside()
    {
        if (eventReceiverUp != null)
        {
            eventReceiverUp.OnTouch_UpOutside(this);
        }

        if (OnTouchObject_TouchUpOutside != null)
        {
            OnTouchObject_TouchUpOutside(this);
        }
    }

    //need set all touchObj
    public void OnTouch_EventUpUniversal()
    {
        OnTouch_EndAction();

        if (eventReceiverUp != null)
        {
            eventReceiverUp.OnTouch_UpUniversal(this);
        }

        if (OnTouchObject_TouchUpUniversal != null)
        {
            OnTouchObject_TouchUpUniversal(this);
        }
    }

    public void OnTouch_EventMove_DownUpdate()
    {
        if (eventReceiverUpdate != null)
        {
            eventReceiverUpdate.OnTouch_DownMove_Update(this);
        }

        if (OnTouchObject_DownMove_Update != null)
        {
            OnTouchObject_DownMove_Update(this);
        }
    }

    /// <summary>
    /// Feeds the swipe component the current position every frame the touch is held; this is how
    /// its touch_update mode detects a swipe.
    /// </summary>
    public void OnTouch_EventDown_StayUpdate()
    {
        if (script_Swipe != null)
        {
            script_Swipe.OnTouch_Update(curPositionStruct);
        }

        if (eventReceiverUpdate != null)
        {
            eventReceiverUpdate.OnTouch_DownStay_Update(this);
        }

        if (OnTouchObject_DownStay_Update != null)
        {
            OnTouchObject_DownStay_Update(this);
        }
    }

    /// <summary>
    /// A receiver may replace the proposed drag position; without one, the position comes back
    /// unchanged.
    /// </summary>
    public Vector3 OnTouch_EventDownPosition(Vector3 newWorldPos)
    {
        if (eventReceiverUpdate != null)
        {
            return eventReceiverUpdate.OnTouch_DownPosition(this, newWorldPos);
        }

        return newWorldPos;
    }

    /// <summary>
    /// 2D distance from the touch-down world point to the object's anchor: the size getter's
    /// GetObjectPosition(0,0) for objectSize with a getter assigned, otherwise _transform's
    /// position. The float.MaxValue start value is always overwritten.
    /// </summary>
    public float GetStartTouchDistance()
    {
        var result = float.MaxValue;

        if (touchRegType == TOUCH_REGESTRATION_TYPE.objectSize && selfSizeGetter != null)
        {
            result = Vector2.Distance(touchDownPositionStruct.WorldPos, selfSizeGetter.GetObjectPosition(0, 0));
        }
        else
        {
            result = Vector2.Distance(touchDownPositionStruct.WorldPos, _transform.position);
        }

        return result;
    }

    public virtual float GetZOrder()
    {
        return _transform.position.z;
    }

    /// <summary>
    /// Returns 0 when no velocity component is attached.
    /// </summary>
    public float GetShiftVelocity()
    {
        if (script_Velocity != null)
        {
            return script_Velocity.GetVelocity();
        }

        return 0.0f;
    }

    /// <summary>
    /// The step is handed to the velocity component before the move, because it is measured from
    /// the old position.
    /// </summary>
    public void UpdateMovePosition(Vector3 newWorldPos)
    {
        if (script_Velocity != null)
        {
            script_Velocity.AddShift(newWorldPos - moveTransform.position);
        }

        moveTransform.position = newWorldPos;
    }

    /// <summary>
    /// Converts the moved object's position into the chosen space, adds the difference that SetDiff
    /// works out between cur and prev in that same space, and converts back. Example in
    /// viewportPoint: a step of (0.1,0,0) moves the object by a tenth of the view width at its
    /// depth. z is then set to objectMoveZOrder.
    /// </summary>
    public Vector3 GetMovePosition()
    {
        var resultPos = MoveTransform.position;
        var curMoveDiff = new PositionStruct(curPositionStruct);
        curMoveDiff.SetDiff(prevPositionStruct);

        switch (moveCoordUsing)
        {
            case COORDINATE_USING_TYPE.worldPoint:
                {
                    resultPos += curMoveDiff.WorldPos;
                    break;
                }
            case COORDINATE_USING_TYPE.viewportPoint:
                {
                    resultPos = GetWatchCamera().WorldToViewportPoint(resultPos);
                    resultPos += curMoveDiff.ViewPos;
                    resultPos = GetWatchCamera().ViewportToWorldPoint(resultPos);
                    break;
                }
            case COORDINATE_USING_TYPE.screenPoint:
                {
                    resultPos = GetWatchCamera().WorldToScreenPoint(resultPos);
                    resultPos += curMoveDiff.ScreenPos;
                    resultPos = GetWatchCamera().ScreenToWorldPoint(resultPos);
                    break;
                }
        }

        resultPos.z = objectMoveZOrder;

        return resultPos;
    }

    //Check Region...

    private bool CheckContainsPos_Collider2D(Collider2D collider2D, Vector3 screenTouchPos)
    {
        // A null, disabled or inactive collider never counts as a hit; activeSelf checks only the
        // collider's own GameObject, not its parents.
        if (collider2D == null)
        {
            return false;
        }

        if (collider2D.enabled == false)
        {
            return false;
        }

        if (collider2D.gameObject.activeSelf == false)
        {
            return false;
        }

        // Every 2D collider along the camera ray is collected and compared by reference, so other
        // colliders in front do not block this one.
        var touchRay = GetWatchCamera().ScreenPointToRay(screenTouchPos);
        var hits = Physics2D.RaycastAll(touchRay.origin, touchRay.direction);

        for (var i = 0; i < hits.Length; ++i)
        {
            var hit = hits[i];

            if (hit.collider == collider2D)
            {
                return true;
            }
        }

        return false;
    }

    private bool CheckContainsPos_ObjectSize(objectSizeGetter sizeGetter, Vector3 worldTouchPos)
    {
        if (sizeGetter == null)
        {
            return false;
        }

        if (sizeGetter.enabled == false)
        {
            return false;
        }

        if (sizeGetter.gameObject.activeSelf == false)
        {
            return false;
        }

        // The size getter's rect is tested on x and y only.
        return sizeGetter.GetObjectRect().Contains(worldTouchPos);
    }

    private bool CheckContainsPos_SpriteRenderer(SpriteRenderer spriteRenderer, Vector3 worldTouchPos)
    {
        if (spriteRenderer == null)
        {
            return false;
        }

        if (spriteRenderer.enabled == false)
        {
            return false;
        }

        if (spriteRenderer.gameObject.activeSelf == false)
        {
            return false;
        }

        var bound = spriteRenderer.bounds;
        // z is taken from the bounds centre so that only x and y decide the result; a flat
        // sprite's bounds have almost no depth, so the touch's own z would usually fall outside
        // them.
        var checkPoint = new Vector3(worldTouchPos.x, worldTouchPos.y, spriteRenderer.bounds.center.z);

        return bound.Contains(checkPoint);
    }

    /// <summary>
    /// The world point is worked out once; the collider paths use the raw screen point for their
    /// raycast instead. An empty list, or none, gives false.
    /// </summary>
    public bool CheckContainsPos(Vector3 screenTouchPos)
    {
        var containsResult = false;
        var worldTouchPos = GetWatchCamera().ScreenToWorldPoint(screenTouchPos);

        if (touchRegType == TOUCH_REGESTRATION_TYPE.collider2D)
        {
            containsResult = CheckContainsPos_Collider2D(selfCollider2D, screenTouchPos);
        }
        else if (touchRegType == TOUCH_REGESTRATION_TYPE.objectSize)
        {
            containsResult = CheckContainsPos_ObjectSize(selfSizeGetter, worldTouchPos);
        }
        else if (touchRegType == TOUCH_REGESTRATION_TYPE.spriteRenderer)
        {
            containsResult = CheckContainsPos_SpriteRenderer(selfSpriteRenderer, worldTouchPos);
        }
        else if (touchRegType == TOUCH_REGESTRATION_TYPE.list_collider2D)
        {
            foreach (var object2D in list_SelfCollider2D)
            {
                containsResult = CheckContainsPos_Collider2D(object2D, screenTouchPos);

                if (containsResult == true)
                {
                    break;
                }
            }
        }
        else if (touchRegType == TOUCH_REGESTRATION_TYPE.list_objectSize)
        {
            foreach (var sizeGetter in list_SelfSizeGetter)
            {
                containsResult = CheckContainsPos_ObjectSize(sizeGetter, worldTouchPos);

                if (containsResult == true)
                {
                    break;
                }
            }
        }
        else if (touchRegType == TOUCH_REGESTRATION_TYPE.list_spriteRenderer)
        {
            foreach (var spriteRenderer in list_SelfSpriteRenderer)
            {
                containsResult = CheckContainsPos_SpriteRenderer(spriteRenderer, worldTouchPos);

                if (containsResult == true)
                {
                    break;
                }
            }
        }

        return containsResult;
    }

    //check touch over lock
    private bool isLockToCheck = false;
    /// <summary>
    /// Setting the lock in either direction also releases the bound finger.
    /// </summary>
    public bool IsLockToCheck
    {
        set
        {
            isLockToCheck = value;
            touchFingerID = -1;
        }
        get
        {
            return isLockToCheck;
        }
    }

    //init
    public void Init()
    {
        // Each lookup only fills a receiver that is still null, so calling Init again keeps
        // receivers already found; the lifter and swipe callbacks are reassigned on every call.
        if (objectEventReceiver != null)
        {
            if (eventReceiverDown == null)
            {
                eventReceiverDown = objectEventReceiver.GetComponent<ITouchObject_Down>();
            }

            if (eventReceiverUp == null)
            {
                eventReceiverUp = objectEventReceiver.GetComponent<ITouchObject_Up>();
            }

            if (eventReceiverUpdate == null)
            {
                eventReceiverUpdate = objectEventReceiver.GetComponent<ITouchObject_Update>();
            }

            if (eventReceiverSwipe == null)
            {
                eventReceiverSwipe = objectEventReceiver.GetComponent<ITouchObject_Swipe>();
            }

            if (eventReceiverLifter == null)
            {
                eventReceiverLifter = objectEventReceiver.GetComponent<ITouchObject_Lifter>();
            }
        }

        if (script_Lifter != null)
        {
            script_Lifter.OnLifter_PositionUpdate = OnLifter_PositionUpdate;
        }

        if (script_Swipe != null)
        {
            script_Swipe.OnSwipe_Swipe = OnSwipe_Swipe;
        }
    }
}
