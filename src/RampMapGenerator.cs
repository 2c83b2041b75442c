/// <summary>
/// テクスチャを生成するスクリプトです。UI表示のためやたら編集箇所があります。
/// </summary>
using UnityEngine;

/// <summary>
/// Bakes the Gradient into a 16-by-1 texture and sets it as _Ramp on this renderer's shared
/// material.
/// </summary>
public class RampMapGenerator : MonoBehaviour {

    private const int width = 16;
    public Gradient grad;
    [HideInInspector]
    public Texture2D ramp;

    private Color[] colors;
    private Color[] _lastColors;
    private bool _isInit = false;

    void Init() {
        if (grad == null)
            grad = new Gradient();
        ramp = new Texture2D(width, 1);
        // Clamp keeps samples near either end from wrapping to the opposite colour.
        ramp.wrapMode = TextureWrapMode.Clamp;
        colors = new Color[width];
        _lastColors = new Color[width];
        for (int i = 0; i < width; i++) {
            // Samples at i/16, so the last texel reads gradient position 15/16, not 1.
            colors[i] = grad.Evaluate((1f * i) / width);
            _lastColors[i] = colors[i];
        }
        Apply();
        _isInit = true;
    }

    // to adjust own settings
    public void Apply() {

        // Apply needs ramp and colors to have been created by Init first.
        ramp.SetPixels(colors);
        ramp.Apply();

        // Set for material the ramp texture
        GetComponent<Renderer>().sharedMaterial.SetTexture("_Ramp", ramp);
    }

    // used for Demo
    public void TestChanges() {

        // TestChanges initialises lazily, as nothing else here calls Init.
        if (_isInit == false)
            Init();

        bool changed = false;
        for (int i = 0; i < width; i++) {
            colors[i] = grad.Evaluate((1f * i) / width);
            if (_lastColors[i] != colors[i]) {
                changed = true;
                break;
            }
        }

        // Only a changed gradient re-uploads the texture and updates the material.
        if (changed) {
            for (int i = 0; i < width; i++) {
                _lastColors[i] = colors[i];
            }
            Apply();
        }
    }
}
