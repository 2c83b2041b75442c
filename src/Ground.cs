/*
 * Holds map size and asset path constants. At runtime Start removes this component and the mesh
 * collider, leaving the renderer.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshCollider))]
public class Ground : MonoBehaviour
{
	public const int MapSize = 2048;
    public const string PathCollapseMaps = "/Art3D/Pages/CollapseMaps/";
    public const string PathIDMaps = "/Art3D/Pages/IDMaps/";
    public const string PathMaterials = "/Art3D/Pages/Materials/";

    void Start () {
		Destroy(this);
		Destroy(gameObject.GetComponent<MeshCollider>());
	}
}
