/*
 * Estimates drag speed from the per-frame shifts that TouchObject passes to AddShift. The x and y
 * samples are kept in separate lists, each trimmed to roughly timeCollect seconds of history.
 * Depending on its flags, an axis drops its samples when the drag reverses or stops. Speed is the
 * summed shift divided by the summed frame time, and ClearShift empties the lists at each new
 * touch down.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sample: a shift and the frame time it took. The one-argument constructor takes
/// Time.deltaTime, so each call is meant to stand for one frame.
/// </summary>
public class TouchObject_VelocityStruct
{
    public Vector3  shift;
    public float    deltaTime;

    public TouchObject_VelocityStruct(Vector3 _shift, float _deltaTime)
    {
        shift = _shift;
        deltaTime = _deltaTime;
    }

    public TouchObject_VelocityStruct(Vector3 _shift)
    {
        shift = _shift;
        deltaTime = Time.deltaTime;
    }
}

public class TouchObject_Velocity : MonoBehaviour
{
    public enum VELOCITY_DIRECTION_TYPE
    {
        x,
        y,
        xy,
    }

    public VELOCITY_DIRECTION_TYPE velocityDircetionType = VELOCITY_DIRECTION_TYPE.x;

    public float timeCollect = 0.500f;
    public bool isResetWhenReverse = true;
    public bool isResetWhenStop = true;

    private int velocityDirectionX = 0;
    private int velocityDirectionY = 0;

    private List<TouchObject_VelocityStruct> list_VelocityStructX = new List<TouchObject_VelocityStruct>();
    private List<TouchObject_VelocityStruct> list_VelocityStructY = new List<TouchObject_VelocityStruct>();

    private TouchObject_VelocityStruct GetCollectSumm(List<TouchObject_VelocityStruct> list_vs)
    {
        var deltaTime = 0.0f;
        var shift = Vector3.zero;

        foreach (TouchObject_VelocityStruct vs in list_vs)
        {
            deltaTime += vs.deltaTime;
            shift += vs.shift;
        }

        return new TouchObject_VelocityStruct(shift, deltaTime);
    }

    /// <summary>
    /// Signed speed along one axis; an empty list has zero time and returns 0. Example: three
    /// samples of 0.1 in x at 0.02 s each give 0.3 / 0.06 = 5 units per second.
    /// </summary>
    private float GetVelocity(List<TouchObject_VelocityStruct> list_vs, bool isAxisY = false)
    {
        var vsSumm = GetCollectSumm(list_vs);

        //0으로 나누지 않기
        if (vsSumm.deltaTime == 0)
        {
            return 0;
        }

        return (isAxisY ? vsSumm.shift.y : vsSumm.shift.x) / vsSumm.deltaTime;
    }

    /// <summary>
    /// Asking for xy falls through to GetVelocity(), which uses the configured
    /// velocityDircetionType rather than the argument.
    /// </summary>
    public float GetVelocity(VELOCITY_DIRECTION_TYPE vdType)
    {
        if (vdType == VELOCITY_DIRECTION_TYPE.x)
        {
            return GetVelocity(list_VelocityStructX);
        }
        else if (vdType == VELOCITY_DIRECTION_TYPE.y)
        {
            return GetVelocity(list_VelocityStructY, true);
        }
        else
        {
            return GetVelocity();
        }
    }

    /// <summary>
    /// Returns a magnitude, so the sign is lost; in x-only mode this is |vx|.
    /// </summary>
    public float GetVelocity()
    {
        var velocity = Vector2.zero;

        if (velocityDircetionType == VELOCITY_DIRECTION_TYPE.xy || velocityDircetionType == VELOCITY_DIRECTION_TYPE.x)
        {
            velocity.x = GetVelocity(list_VelocityStructX);
        }

        if (velocityDircetionType == VELOCITY_DIRECTION_TYPE.xy || velocityDircetionType == VELOCITY_DIRECTION_TYPE.y)
        {
            velocity.y = GetVelocity(list_VelocityStructY, true);
        }

        return velocity.magnitude;
    }

    /// <summary>
    /// Clears only the axes the configured type tracks.
    /// </summary>
    public void ClearShift()
    {
        if (velocityDircetionType == VELOCITY_DIRECTION_TYPE.x || velocityDircetionType == VELOCITY_DIRECTION_TYPE.xy)
        {
            list_VelocityStructX.Clear();
            velocityDirectionX = 0;
        }

        if (velocityDircetionType == VELOCITY_DIRECTION_TYPE.y || velocityDircetionType == VELOCITY_DIRECTION_TYPE.xy)
        {
            list_VelocityStructY.Clear();
            velocityDirectionY = 0;
        }
    }

    private void AddShiftX(Vector3 shift)
    {
        if (velocityDircetionType != VELOCITY_DIRECTION_TYPE.x && velocityDircetionType != VELOCITY_DIRECTION_TYPE.xy)
        {
            return;
        }

        // An idle axis ignores zero shifts, so standing still before any motion adds no samples.
        if (velocityDirectionX == 0 && shift.x == 0)
        {
            return;
        }

        if (shift.x == 0 && isResetWhenStop == true)
        {
            list_VelocityStructX.Clear();
            velocityDirectionX = 0;

            return;
        }

        var curDirectionX = (int)Mathf.Sign(shift.x);

        // A sign change against the stored direction empties the history when isResetWhenReverse
        // is set, so the speed reflects only the new direction.
        if (velocityDirectionX != 0 && shift.x != 0)
        {
            if (isResetWhenReverse == true && curDirectionX != velocityDirectionX)
            {
                list_VelocityStructX.Clear();
            }
        }

        velocityDirectionX = curDirectionX;

        // When the stored time already exceeds timeCollect, the oldest sample is dropped before
        // the new one is added. Only one sample goes per call, so the window shrinks gradually.
        // Example: at 0.02 s frames and timeCollect 0.5, the sum passes 0.5 after 26 samples, and
        // from then on one is dropped and one added each call.
        var vsSumm = GetCollectSumm(list_VelocityStructX);

        if (vsSumm.deltaTime > timeCollect)
        {
            list_VelocityStructX.RemoveAt(0);
        }

        list_VelocityStructX.Add(new TouchObject_VelocityStruct(shift));
    }

    /// <summary>
    /// Same rules as AddShiftX, applied to the y component and its own list and direction.
    /// </summary>
    private void AddShiftY(Vector3 shift)
    {
        if (velocityDircetionType != VELOCITY_DIRECTION_TYPE.y && velocityDircetionType != VELOCITY_DIRECTION_TYPE.xy)
        {
            return;
        }

        if (velocityDirectionY == 0 && shift.y == 0)
        {
            return;
        }

        if (shift.y == 0 && isResetWhenStop == true)
        {
            list_VelocityStructY.Clear();
            velocityDirectionY = 0;

            return;
        }

        var curDirectionY = (int)Mathf.Sign(shift.y);

        if (velocityDirectionY != 0 && shift.y != 0)
        {
            if (isResetWhenReverse == true && curDirectionY != velocityDirectionY)
            {
                list_VelocityStructY.Clear();
            }
        }

        velocityDirectionY = curDirectionY;

        var vsSumm = GetCollectSumm(list_VelocityStructY);

        if (vsSumm.deltaTime > timeCollect)
        {
            list_VelocityStructY.RemoveAt(0);
        }

        list_VelocityStructY.Add(new TouchObject_VelocityStruct(shift));
    }

    /// <summary>
    /// Each axis is handled on its own; an axis the configured type does not track ignores the
    /// shift.
    /// </summary>
    public void AddShift(Vector3 shift)
    {
        AddShiftX(shift);
        AddShiftY(shift);
    }
}
