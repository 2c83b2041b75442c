/*
 * Builds a countX by countY grid of UI jigsaw tiles, each a CanvasRenderer child sharing one
 * material. CreateTile encodes a tile's checker parity and the grid edges it touches as five bits.
 * It looks up a matching mesh and quarter-turn in table, then rotates that mesh's vertices and UVs
 * and maps the UVs onto the tile's cell of the texture. CreateTiles calls it once per cell.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 本来は3dモデルのタイルを作るスクリプトだったので、
/// UI用にいろんな箇所を触る必要がありました
/// </summary>
public class PuzzleTile : MonoBehaviour {

    public Material material;

    public int countX, countY, index;
    public float phase;

    public Mesh[] tiles;

    /// <summary>
    /// table[row, turn]: row picks a mesh from tiles, and turn is a Turn count; the bits are
    /// parity, top, right, bottom, left.
    /// </summary>
    private System.Collections.BitArray[,] table;

    // Start is called before the first frame update
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    /// <summary>
    /// Quarter-turns clockwise about the origin; 1 maps (x, y) to (y, -x), and any value other than
    /// 0, 1 or 2 acts as three turns.
    /// </summary>
    private Vector2 Turn (Vector2 pos, int turnID) {
        switch (turnID) {
            case 0:
                return new Vector2(pos.x, pos.y);
            case 1:
                return new Vector2(pos.y, -pos.x);
            case 2:
                return -pos;
            default:
                return new Vector2(-pos.y, pos.x);
        }
    }
    Vector2 TurnUV (Vector2 uv, int turnID) {
        if (turnID == 0) {
            return uv;
        } else {
            // Rotates around the UV centre so the UVs stay within 0..1.
            uv -= Vector2.one / 2.0f;
            uv = Turn(uv, turnID);
            uv += Vector2.one / 2.0f;
            return uv;
        }
    }
    public bool firstIsDad = true;

    void CreateTable () {
        if (table != null) return;
        table = new System.Collections.BitArray[ 5, 4];
        // Column 0 holds two top-left corners of opposite parity, two top edges, and one interior
        // tile.
        table[0, 0] = new System.Collections.BitArray(new bool[] { true, true, false, false, true });
        table[1, 0] = new System.Collections.BitArray(new bool[] { false, true, false, false, true });

        table[2, 0] = new System.Collections.BitArray(new bool[] { true, true, false, false, false });
        table[3, 0] = new System.Collections.BitArray(new bool[] { false, true, false, false, false });
        table[4, 0] = new System.Collections.BitArray(new bool[] { true, false, false, false, false });
    }

    public GameObject CreateTile (int countX, int countY, int index) {
        CreateTable();

        for (int ty = 0; ty < 5; ty++) {
            for (int tx = 1; tx < 4; tx++) {
                var oldBits = table[ ty, tx - 1];
                // Each quarter-turn flips parity and shifts the edge flags clockwise: left becomes
                // top, top becomes right, and so on.
                table[ty, tx] = new System.Collections.BitArray(new bool[] {
                        !oldBits[0],
                        oldBits[4],
                        oldBits[1],
                        oldBits[2],
                        oldBits[3],
                    }
                    );
            }
        }

        int ix = index % countX;
        // Index 0 is the top-left cell: with countX 3 and countY 2, index 4 gives ix 1 and iy 0.
        int iy = countY - 1 - (index / countX);

        var bits = new System.Collections.BitArray(new bool[] {
            (ix + iy) % 2 != 0,
            iy == (countY -1),
            ix == (countX - 1),
            iy == 0,
            ix == 0,
        }

        );
        if (!firstIsDad) {
            bits[0] = !bits[0];
        }

        var x = 0;
        var y = 0;
        bool found = false;
        // With no match, as in a one-row or one-column grid where opposite edges are both set,
        // tiles[0] is used unrotated.
        for (int i = 0; i < table.GetLength(0); i++) {
            for (int k = 0; k < table.GetLength(1); k++) {
                found = true;
                for (int j = 0; j < bits.Length; j++) {
                    if (bits[j] != table[i, k][j]) {
                        found = false;
                        break;
                    }
                }
                if (found) {
                    x = i;
                    y = k;
                    break;
                }
            }
            if (found) break;
        }

        var mesh = new Mesh();
        var vertices = tiles[ x].vertices;
        for (int i = 0; i < vertices.Length; i++) {

            // The round trip through Vector2 sets each vertex's z to 0.
            vertices[i] = Turn(vertices[i], y);
        }

        mesh.vertices = vertices;
        mesh.triangles = tiles[ x].triangles;

        var uvs = tiles[x].uv;
        for (int i = 0; i < uvs.Length; i++) {
            uvs[i] = TurnUV(uvs[i], y);
            // Moves the UV into this tile's texture cell; with ix 1 and countX 3, u 0.5 becomes
            // 0.5.
            uvs[i].x = (uvs[i].x + ix) / countX;
            uvs[i].y = (uvs[i].y + iy) / countY;
        }
        mesh.uv = uvs;

        var go = new GameObject("tile_" + index);
        go.transform.SetParent(transform);
        go.transform.SetAsLastSibling();

        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        var rt = go.GetComponent<RectTransform>();
        if (rt) {
            rt.sizeDelta = Vector2.one;
        }

        go.AddComponent<RectTransform>();
        var cr = go.AddComponent<CanvasRenderer>();
        cr.SetMesh(mesh);
        cr.materialCount = 1;
        cr.SetMaterial(material, 0);

        return go;
    }

    public void CreateTiles () {
        for (int y = 0; y < countY; y++) {
            for (int x = 0; x < countX; x++) {
                // This index makes CreateTile's iy equal y, so each tile sits at (x, y), one unit
                // per cell.
                var blockgo = CreateTile(countX, countY, (countY - y - 1) * countX + x);
                blockgo.transform.localPosition = new Vector3(x, y);
            }
        }
    }

}
