// Stand-in for Unity's UnityEngine.MeshRenderer: draws the MeshFilter's mesh (here: nothing).
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                return filter != null && filter.sharedMesh != null ? Mesh.ToWorld(filter.sharedMesh.bounds, transform) : base.bounds;
            }
        }
    }
}
