/*
 * Gives the attached Image a random red channel at start, keeping green, blue and alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRandomVertexColor : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Image image = GetComponent<Image>();

        if (!image) return;
        var color = image.color;
        color.r = Random.Range(0f, 1f);
        image.color = color;
    }
}
