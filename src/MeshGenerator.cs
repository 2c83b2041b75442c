/*
 * CreateMesh collects this object's transforms and links its children into a closed loop of edges,
 * which the editor then draws as gizmo lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class MeshGenerator : MonoBehaviour
{
    List<Vector2Int> edges;
    Transform[] nodes;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void CreateMesh()
    {
        edges = new List<Vector2Int>();
        // Index 0 is this object's own transform, so edges start at 1; with three children they
        // are (1,2),(2,3),(3,1).
        nodes = GetComponentsInChildren<Transform>();
        for (int i = 2; i < nodes.Length; i++)
        {
            edges.Add(new Vector2Int(i - 1, i));
        }

        edges.Add(new Vector2Int(nodes.Length - 1, 1));
    }

    void OnDrawGizmos()
    {

        if (edges == null) return;
        for (int i = 0; i < edges.Count; i++)
        {
            Gizmos.DrawLine(nodes[edges[i].x].position,nodes[edges[i].y].position);
        }
    }
}
