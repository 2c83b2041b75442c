/*
 * On Start, spawns NumberOfNPC yellow "@" text objects at the world origin, all centred at font
 * size 96. Each is a TextMeshPro component when SpawnType is 0 and a legacy TextMesh for any other
 * value.
 */
using UnityEngine;


namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        { }

        void Start()
        {
            // Every object is placed at the same origin, so the default count of 12 gives twelve
            // overlapping glyphs.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0,0,0);
                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>() as TextMeshPro;

                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>() as TextMesh;
                    // A legacy TextMesh draws with its font's material, so TheFont must be
                    // assigned before Start runs in any mode other than 0.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }

            }
        }

        
    }
}
