/*
 * Counteracts the horizontal stretch of the parent M3FieldFxStretch, so this object keeps its
 * original width while the parent scales.
 */
using UnityEngine;
using UnityEngine.UI;

internal class M3AntiStretchFx : ExtMonoBeh
{
    private Vector3 _targScale;
    private M3FieldFxStretch _stretch;
    private float _stretchVal = 1.0f;

    protected override void OnAwake()
    {
        base.OnAwake();
        _stretch = GetComponentInParent<M3FieldFxStretch>();
        _targScale = Self.localScale;
    }

    private void Update()
    {
        // The scale is only rewritten when the stretch has changed by more than 0.001.
        if (
            _stretch != null &&
            !Helper.IsEqual(_stretchVal, _stretch.Value, 0.001f) &&
            !Helper.IsEqual(_stretch.Value)
        )
        {
            _stretchVal = _stretch.Value;
            // With a stretch of 2 and an original x scale of 1, this sets 0.5, which cancels back
            // to width 1 under the parent.
            Self.localScale = new Vector3(1.0f / _stretch.Value * _targScale.x, _targScale.y, _targScale.z);
        }
    }
}
