/*
 * Draws each shared-mesh vertex normal as a gizmo line from its world-space vertex, skipped
 * without a MeshFilter or when the vertex and normal counts differ.
 */
using UnityEngine;

public class MeshInfo : MonoBehaviour
{
	void Update ()
	{

	}

	void OnDrawGizmos()
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf != null)
		{
			Mesh m = mf.sharedMesh;
			Vector3[] vertices = m.vertices;
			Vector3[] normals = m.normals;
			if (vertices.Length == normals.Length)
			{
				for (int i = 0; i < vertices.Length; i++)
				{
					Vector3 p = transform.TransformPoint(vertices[i]);
					Vector3 n = transform.TransformDirection(normals[i]);
					Gizmos.DrawLine(p, p + n);
				}
			}
		}
	}
}
