/*
 * Keeps this object's layer out of scene lighting: at Start, every light found with a non-zero
 * culling mask stops lighting that layer. The lights under this object are then set to light only
 * that layer.
 */
using System.Collections;
using UnityEngine;

public class LightCullingMask : MonoBehaviour 
{
    Light _light;

    void Awake()
    {
        _light = GetComponent<Light>();
    }

    void Start () 
    {
        int mask = this.gameObject.layer;
        Light[] lights = FindObjectsOfType<Light>();

        foreach(Light light in lights)
        {
            int cullingMask = light.cullingMask;
            if(cullingMask != 0)
            {
                // -1 means every layer; otherwise the int's bytes become 32 bits. Example: with
                // mask -1 and layer 8, bit 8 is cleared and the rebuilt mask is -257.
                BitArray bits = (cullingMask == -1) ? new BitArray(32, true) 
                : new BitArray(System.BitConverter.GetBytes(cullingMask));

                bits[mask] = false;
                
                cullingMask = 0;
                for (int i = 0; i < 32; ++i)
                {
                    // For i = 31, 1 << 31 is int.MinValue, so the sign bit survives the rebuild.
                    cullingMask += (bits[i]) ? 1 << i : 0;
                }
                light.cullingMask = cullingMask;
            }
        }

        // Runs after the scene-wide loop, so child lights end up lighting only this layer even
        // though that loop also changed them.
        Light[] _lights = GetComponentsInChildren<Light>();

        foreach(Light l in _lights)
        {
            l.cullingMask = 1 << mask;
        }
	}
}
