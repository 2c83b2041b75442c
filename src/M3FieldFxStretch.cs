/*
 * Stretches and rotates an effect so it spans from one point to another. The x scale is the
 * distance divided by three steps, and the rotation follows the direction.
 */
using UnityEngine;

internal class M3FieldFxStretch : M3FieldFxBase
{
    private float _stretch = 1.0f;
    
    public void Stretch(Vector3 from, Vector3 to, float step)
    {
        var dist = to - from;
        var len = dist.magnitude;
        // For a distance of 6 and a step of 2, the x scale is 1.
        _stretch = len / step / 3.0f;
        Self.localScale = new Vector3(_stretch, 1.0f, 1.0f);
        if (Helper.IsEqual(dist.y)) // Горизонтальные
        {
            Self.localEulerAngles = dist.x > 0.0f ? Vector3.zero : new Vector3(0.0f, 0.0f, 180.0f);
        }
        else
        {
            if (dist.x < 0.0f)
            {
                // Asin only gives angles between -90 and 90, so leftward spans are mirrored to 180
                // minus that angle.
                Self.localEulerAngles = new Vector3(0.0f,0.0f,180.0f - Mathf.Asin(dist.y/len)*Mathf.Rad2Deg);
            }
            else
            {
                Self.localEulerAngles = new Vector3(0.0f,0.0f,Mathf.Asin(dist.y/len)*Mathf.Rad2Deg);
            }
        }
    }

    /// <summary>
    /// M3AntiStretchFx reads this value to undo the stretch on child objects.
    /// </summary>
    public float Value => _stretch;
}
