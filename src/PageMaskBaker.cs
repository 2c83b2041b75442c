/*
 * Bakes a grayscale mask showing how often each texel of a skinned mesh lies inside a polygon of
 * nodes during an animation clip. MakeDataBase maps each texel centre of a 256 by 256 UV grid to a
 * containing triangle and its barycentric weights. After the button starts the bake, each Update
 * poses the clip at one step and bakes the skinned mesh. It rebuilds each texel's world position
 * from its weights and counts the texel when its XY lies inside the polygon. After the last step
 * the counts become a texture, which is set on the material and written as a PNG.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PageMaskBaker : MonoBehaviour
{
    public List<Transform> nodes;

    private Vector3 v0;
    private Vector3 v1;

    private int vid;
    public SkinnedMeshRenderer mesh;

    private BarPair[] bars;

    public Texture2D map;

    private int[] intMap;

    private int frame;

    public AnimationClip clip;

    private Animation anim;

    private bool doShot;

    /// <summary>
    /// Texture side length; MakeDataBase yields MapSize squared entries, one per texel.
    /// </summary>
    private const int MapSize = 256;
    /// <summary>
    /// Steps across the clip; frames 0 to this value inclusive are sampled, giving 257 shots.
    /// </summary>
    private const int AnimStepCount = 256;
    // Start is called before the first frame update
    void Start()
    {
    }

    void Update()
    {
        if (!doShot) return;
        MakeShot();
    }


    /// <summary>
    /// Three vertex indices and their barycentric weights, which locate one texel on the mesh.
    /// </summary>
    public class BarPair
    {
        public int[] vertsID = new int[3];
        public float[] weights = new float[3];
    }

    /// <summary>
    /// Even-odd ray test that toggles for each edge crossing a ray cast toward +X. The strict
    /// comparisons skip edges whose end shares the point's Y. The polygon closes from its last
    /// point to its first.
    /// </summary>
    public static bool PointInPoly(Vector2 point, List<Vector2> points)
    {
        bool doesintersect = false;
        for (int i = 0; i < points.Count; i++)
        {
            var p0 = points[i];
            var p1 = i + 1 < points.Count ? points[i + 1] : points[0];

            if ((point.y > p0.y && point.y < p1.y) || (point.y < p0.y && point.y > p1.y))
            {
                
                // b is the X where the edge meets the point's horizontal line.
                var a = (p1.y - p0.y) / (p1.x - p0.x);
                var b = (point.y - p1.y) / a + p1.x;

                if (b > point.x)
                {
                    doesintersect = !doesintersect;
                }
            }
        }

        return doesintersect;
    }

    public static bool PointInPoly(Vector2 point, List<Transform> verts)
    {
        var points = new List<Vector2>();
        var v = Vector2.zero;
        for (int i = 0; i < verts.Count; i++)
        {
            v = verts[i].position;
            points.Add(new Vector2(v.x, v.y));
        }

        return PointInPoly(point, points);
    }

    void OnDrawGizmos()
    {
    }

    private void Bake()
    {
        bars = MakeDataBase(mesh.sharedMesh);

        intMap = new int[bars.Length];

        anim = GetComponent<Animation>();
        anim[clip.name].enabled = true;
        anim[clip.name].weight = 1f;
        // Speed 0 freezes the clip so MakeShot can set normalizedTime by hand each frame.
        anim[clip.name].speed = 0;

        frame = 0;
        doShot = true;
    }

    private void AfterBake()
    {
        map = new Texture2D(MapSize, MapSize);
        map.wrapMode = TextureWrapMode.Clamp;
        float t = 0;
        for (int i = 0; i < intMap.Length; i++)
        {
            // Index i maps to x = i % 256 and y = i / 256, matching the row order of MakeDataBase.
            var x = i % MapSize;
            var y = i / MapSize;
            // A count of 128 gives gray 0.5.
            t = intMap[i] / (float) MapSize;
            map.SetPixel(x, y, new Color(t, t, t));
        }

        map.Apply();

        mesh.sharedMaterial.SetTexture("_MainTex", map);

        byte[] bytes = map.EncodeToPNG();
        File.WriteAllBytes("clipMask_"+clip.name+".png",bytes);
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(20,20,200,20),"bake Mask"))
        {
            Bake();
        }
    }

    private void MakeShot()
    {
        anim[clip.name].normalizedTime = frame / (float) AnimStepCount;

        Debug.Log("In Shot");
        var mesh0 = new Mesh();
        // Bakes the current skinned pose; world positions come from TransformPoint applied to
        // these vertices.
        mesh.BakeMesh(mesh0);
        var verts = mesh0.vertices;
        Vector3 vTemp = Vector3.zero;
        for (int i = 0; i < bars.Length; i++)
        {
            vTemp = Vector3.zero;
            for (int n = 0; n < 3; n++)
            {
                var v = mesh.transform.TransformPoint(verts[bars[i].vertsID[n]]);
                vTemp += v * bars[i].weights[n];
            }

            if (PointInPoly(new Vector2(vTemp.x, vTemp.y), nodes))
            {
                intMap[i]++;
            }
        }

        frame++;
        
        if (frame > AnimStepCount)
        {
            if (doShot)
            {
                AfterBake();
            }
            doShot = false;
        }
    }

    public static BarPair[] MakeDataBase(Mesh mesh)
    {
        var uv = mesh.uv;
        var tris = mesh.triangles;
        var arr = new BarPair[MapSize * MapSize];

        int iPixel = 0;
        for (int i = 0; i < MapSize; i++)
        {
            for (int j = 0; j < MapSize; j++)
            {
                // Samples texel centres: texel (0,0) is UV (0.5/256, 0.5/256).
                var p = new Vector2(1f * j + 0.5f, 1f * i + 0.5f) / MapSize;
                // If no triangle contains the texel, triangle 0 is used and some weights come out
                // negative.
                int triID = 0;
                for (int n = 0; n < tris.Length / 3; n++)
                {
                    if (PointInPoly(p, new List<Vector2>() {uv[tris[n * 3]], uv[tris[n * 3 + 1]], uv[tris[n * 3 + 2]]}))
                    {
                        triID = n;
                        break;
                    }
                }

                int[] vertIDs = new int[3];
                Vector2[] verts = new Vector2[3];
                int idVert = 0;
                for (int n = 0; n < 3; n++)
                {
                    idVert = tris[triID * 3 + n];
                    vertIDs[n] = idVert;
                    verts[n] = uv[idVert];
                }

                var weights = GetBarycentric(verts[0], verts[1], verts[2], p);
                var pair = new BarPair();
                pair.vertsID = vertIDs;
                pair.weights = weights;

                arr[iPixel] = pair;
                iPixel++;
            }
        }

        return arr;
    }

    /// <summary>
    /// Returns the barycentric weights of p in triangle p0,p1,p2 as ratios of signed areas. They
    /// sum to 1, and p equal to p0 gives (1,0,0); a degenerate triangle divides by zero.
    /// </summary>
    public static float[] GetBarycentric(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p)
    {
        var x = p.x;
        var y = p.y;

        var x1 = p0.x;
        var x2 = p1.x;
        var x3 = p2.x;
        var y1 = p0.y;
        var y2 = p1.y;
        var y3 = p2.y;

        var l1 = ((y - y3) * (x2 - x3) - (x - x3) * (y2 - y3)) / ((y1 - y3) * (x2 - x3) - (x1 - x3) * (y2 - y3));
        var l2 = ((y - y1) * (x3 - x1) - (x - x1) * (y3 - y1)) / ((y2 - y1) * (x3 - x1) - (x2 - x1) * (y3 - y1));
        var l3 = ((y - y1) * (x2 - x1) - (x - x1) * (y2 - y1)) / ((y3 - y1) * (x2 - x1) - (x3 - x1) * (y2 - y1));

        return new[] {l1, l2, l3};
    }
}
