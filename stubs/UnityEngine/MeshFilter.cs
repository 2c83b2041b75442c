// Stand-in for Unity's UnityEngine.MeshFilter: holds the mesh a MeshRenderer draws; mesh gives an own copy.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        private Mesh _mesh;
        private bool _ownMesh;

        public Mesh sharedMesh
        {
            get { return _mesh; }
            set
            {
                _mesh = value;
                _ownMesh = false;
            }
        }

        /// <summary>As in Unity, the first read copies the shared mesh so changes stay on this object.</summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh == null)
                {
                    _mesh = new Mesh();
                    _ownMesh = true;
                }
                else if (!_ownMesh)
                {
                    var copy = new Mesh();
                    copy.CopyFrom(_mesh);
                    copy.name = _mesh.name + " Instance";
                    _mesh = copy;
                    _ownMesh = true;
                }
                return _mesh;
            }
            set
            {
                _mesh = value;
                _ownMesh = true;
            }
        }
    }
}
