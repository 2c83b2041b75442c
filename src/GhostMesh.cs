/*
 * Keeps a child copy of a skinned mesh whose vertices are pulled toward, or pushed away from, the
 * main camera. Awake creates the child with a stencil mask material and a mesh seeded from the
 * skinned mesh. Each LateUpdate bakes the current pose into that mesh and moves every vertex along
 * its ray from the camera by the factor bias.
 */
using UnityEngine;

public class GhostMesh : MonoBehaviour
{
    //-------------------------------------------------------------------------
    private Mesh _mesh;
    private MeshFilter _targetMeshFilter;
    private SkinnedMeshRenderer _sourceSMR;

    public float bias;
    public int stencil;

    Vector3 _camPos;
    Vector3 _wPos;
    Vector3 _dir;

    //-------------------------------------------------------------------------
    void Awake()
    {
        GameObject ghostObj = new GameObject("ghost");
        ghostObj.transform.SetParent(transform);
        ghostObj.transform.localPosition = Vector3.zero;
        ghostObj.transform.localRotation = Quaternion.identity;
        ghostObj.transform.localScale = Vector3.one;

        MeshRenderer tMeshRen = ghostObj.AddComponent<MeshRenderer>();
        Material material = new Material(Shader.Find("Pelvavio/StencilMask"));
        // stencil is read only here, so later changes to it never reach the material.
        material.SetInt("_Stencil", stencil);
        tMeshRen.sharedMaterial = material;

        MeshFilter tMeshFilter = ghostObj.AddComponent<MeshFilter>();

        _sourceSMR = GetComponent<SkinnedMeshRenderer>();

        Mesh meshReference = _sourceSMR.sharedMesh;
        _mesh = new Mesh();
        _mesh.vertices = meshReference.vertices;
        _mesh.triangles = meshReference.triangles;
        _mesh.normals = meshReference.normals;

        tMeshFilter.sharedMesh = _mesh;
    }

    //-------------------------------------------------------------------------
    void LateUpdate()
    {
        //get deformed mesh
        _sourceSMR.BakeMesh(_mesh);

        _camPos = Camera.main.transform.position;

        Vector3[] verts = _mesh.vertices;
        for (int i = 0; i < verts.Length; i++)
        {
            _wPos = transform.TransformPoint(verts[i]);
            _dir = _wPos - _camPos;
            // A bias below 1 pulls a vertex toward the camera. With the camera at the origin, a
            // vertex at (0,0,10) and a bias of 0.9 ends at (0,0,9).
            _wPos = _camPos + _dir * bias;
            verts[i] = transform.InverseTransformPoint(_wPos);
        }

        _mesh.vertices = verts;
    }
}
