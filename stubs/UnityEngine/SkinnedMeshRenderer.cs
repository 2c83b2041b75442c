// Stand-in for Unity's UnityEngine.SkinnedMeshRenderer: keeps its mesh and bones; no skinning.
namespace UnityEngine
{
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        public Transform[] bones { get; set; } = new Transform[0];

        public override Bounds bounds
        {
            get { return sharedMesh != null ? Mesh.ToWorld(sharedMesh.bounds, transform) : base.bounds; }
        }

        /// <summary>Copies the mesh as it is: nothing is skinned, so the bind pose is the current pose.</summary>
        public void BakeMesh(Mesh mesh)
        {
            mesh.CopyFrom(sharedMesh ?? new Mesh());
        }
    }
}
