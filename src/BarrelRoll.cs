/*
 * Drives a roll effect on UI images from vertical motion. Each frame the object moves, the
 * vertical distance times turnsPerMeter is added to a phase, and the fractional part of that phase
 * is written into the red channel of every image's colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarrelRoll : MonoBehaviour
{
    Color _col = new Color();
    Vector3 _pos = Vector3.zero;
    float _frame = 0.0f;

    public float turnsPerMeter;
    public Image[] images;
    //-------------------------------------------------------------------------
    void Awake()
    {
        _frame = Random.Range(0.0f, 1.0f);
        _col = Color.red;

        for (int i = 0; i < images.Length; i++)
        {
            if (images[i]) images[i].transform.localPosition = Vector3.zero;
        }
        transform.forward = Random.Range(0.0f, 1.0f) > 0.5f ? Vector3.forward : Vector3.back;
    }

    //-------------------------------------------------------------------------
    void Update()
    {
        if (transform.position == _pos) return;

        // With turnsPerMeter 2 and a drop of 0.3, a phase of 0.7 becomes 1.3, which gives red 0.3.
        _frame += Mathf.Abs(_pos.y - transform.position.y) * turnsPerMeter;

        _col.r = _frame % 1.0f;

        _pos = transform.position;

        for (int i = 0; i < images.Length; i++)
        {
            if (images[i]) images[i].color = _col;
        }
    }
}
