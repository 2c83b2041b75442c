/*
 * Eases a container transform toward the touch point with iTween when a touch goes down, and puts
 * it back at its rest local position on release. Each tween step is reported as an xy shift
 * through OnLifter_PositionUpdate. The rest position is taken once, on the first touch, from the
 * container's local position at that time.
 */
using UnityEngine;

public class TouchObject_Lifter : MonoBehaviour
{
    public delegate void actionLifter(Vector2 shift);
    public actionLifter OnLifter_PositionUpdate = null;

    public Transform transformContainer = null;
    public Vector2 tapPostionShift = Vector2.zero;
    public float shiftMoveSpeed = 0.5f;

    private Vector3 startLocalPosition;
    private bool isInit = false;

    /// <summary>
    /// iTween's onupdate target: receives the eased xy position, keeps the container's z, and
    /// reports new minus old xy as the shift.
    /// </summary>
    private void OnLocalMove_Update(Vector2 localPos)
    {
        var shift = localPos - (Vector2)transformContainer.localPosition;

        transformContainer.localPosition = new Vector3(localPos.x, localPos.y, transformContainer.localPosition.z);

        if (OnLifter_PositionUpdate != null)
        {
            OnLifter_PositionUpdate(shift);
        }
    }

    /// <summary>
    /// Stops running tweens on both objects so a new move does not compete with an old one. A
    /// negative time is worked out as distance / shiftMoveSpeed: a distance of 1 at 0.5 gives 2 s.
    /// A time of 0 places the container directly and sends no shift report.
    /// </summary>
    private void OnLocalMove(Vector2 pos, float time = -1.0f)
    {
        iTween.Stop(transformContainer.gameObject);
        iTween.Stop(this.gameObject);

        if (time < 0)
        {
            time = Vector2.Distance(pos, (Vector2)transformContainer.localPosition) / shiftMoveSpeed;
        }

        if (time == 0)
        {
            transformContainer.localPosition = pos;
        }
        else
        {
            iTween.ValueTo(this.gameObject, iTween.Hash("time", time, "from", (Vector2)transformContainer.localPosition, "to", pos, "easetype", iTween.EaseType.easeInOutSine, "onupdate", "OnLocalMove_Update"));
        }
    }

    /// <summary>
    /// Returns how far the container sits from rest in xy at release, then snaps it back instantly.
    /// </summary>
    public Vector3 OnTouch_Up()
    {
        Init();

        var shiftVec = transformContainer.localPosition - startLocalPosition;
        shiftVec.z = 0;

        OnLocalMove(startLocalPosition, 0);

        return shiftVec;
    }

    public void OnTouch_Down(Vector3 globalPos)
    {
        Init();

        var localPos = transformContainer.InverseTransformPoint(globalPos);

        // Target = touch point in the container's local space + tapPostionShift + rest position,
        // with the touch point's local z kept.
        localPos = new Vector3(localPos.x + tapPostionShift.x + startLocalPosition.x, localPos.y + tapPostionShift.y + startLocalPosition.y, localPos.z);

        OnLocalMove(localPos, -1);
    }

    private void Init()
    {
        if (isInit == false)
        {
            isInit = true;
            startLocalPosition = transformContainer.localPosition;
        }
    }
}
