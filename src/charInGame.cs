/*
 * Runs in edit mode and play mode. Each frame it puts the main camera at distance from a point
 * above this object, along the line from the camera to the midpoint of two markers. It also turns
 * the ground by gyroOffset and shifts layers sideways for parallax.
 */
using UnityEngine;

[ExecuteInEditMode]
public class charInGame : MonoBehaviour {

    public RectTransform charMark0;
    public RectTransform charMark1;

    public Transform ground;
    public Transform[] layers;
    Vector3[] layersPos0;

    [Header("Camera params")]
    public float distance;
    public float verticalOffset;
    [Range(-1, 1)]
    public float gyroOffset;

    [Header("Paralax params")]
    public float groundRotateFactor = 10;
    public float layersParalaxFactor = 0.1f;

    void Update () {
        if(charMark0 != null && charMark1 != null)
        {
            Vector3 mark = (charMark0.transform.position + charMark1.transform.position)/2;
            Vector3 dir = Vector3.Normalize(mark - Camera.main.transform.position);
            Vector3 point = transform.position + verticalOffset * Vector3.up;
            Camera.main.transform.position = point - dir * distance;
        }

        if(ground != null)
        {
            ground.rotation = Quaternion.AngleAxis(gyroOffset * groundRotateFactor, Vector3.up);
        }
        if( layers != null)
        {
            if (layersPos0 == null) layersPos0 = new Vector3[0];
            // Base positions are captured again only when the number of layers changes.
            if (layersPos0.Length != layers.Length)
            {
                layersPos0 = new Vector3[layers.Length];
                for (int i = 0; i < layers.Length; i++)
                {
                    layersPos0[i] = layers[i].transform.position;
                }
            }
        
            for (int i = 0; i < layers.Length; i++)
            {
                // The shift scales with each layer's base z. For example, z 20, gyroOffset 0.5 and
                // factor 0.1 move the layer 1 unit right.
                layers[i].transform.position = layersPos0[i] + layersPos0[i].z * gyroOffset * Vector3.right * layersParalaxFactor;
            }
        }
    }
}
