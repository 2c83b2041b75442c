/*
 * Each frame while active, reads the world X and Y positions of sixteen node transforms per set
 * and uploads them to that set's material as the float arrays _X and _Y. In the editor it draws
 * each set as a closed outline. Other code assigns a set's material through SetMat, and sets
 * without a material are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClipPage : MonoBehaviour
{
    [Serializable]
    public class Set
    {
        public List<Transform> nodes;
        public Material mat;
    }

    public bool active = false;
    public List<Set> sets;
    
    /// <summary>
    /// Fixed array length sent to the shader; each set that has a material needs at least this many
    /// nodes.
    /// </summary>
    private const int NCount = 16;

    private float[] _x;
    private float[] _y;
    private Vector3 _pos;
    private void Awake()
    {
        _x = new float[NCount];
        _y = new float[NCount];
    }

    public void SetMat(Material mat,int id)
    {
        sets[id].mat = mat;
    }
    
    void Update()
    {
        if (!active) return;
        // Only the first two sets are uploaded, so the list needs at least two entries.
        for (int i = 0; i < 2; i++)
        {
            if (sets[i].mat != null)
            {
                for (int j = 0; j < NCount; j++)
                {
                    _pos = sets[i].nodes[j].position;
                    _x[j] = _pos.x;
                    _y[j] = _pos.y;
                }

                sets[i].mat.SetFloatArray("_X", _x);
                sets[i].mat.SetFloatArray("_Y", _y);
            }
        }
    }

    void OnDrawGizmos()
    {
        if (!active) return;
        for (int i = 0; i < sets.Count; i++)
        {
            // Green marks a set with exactly sixteen nodes, red any other count.
            Gizmos.color = sets[i].nodes.Count == NCount ? Color.green : Color.red;
            for (int n = 0; n < sets[i].nodes.Count; n++)
            {
                var start = sets[i].nodes[n] != null ? sets[i].nodes[n].position : Vector3.zero;
                // Wraps the last node back to the first to close the loop; missing nodes are drawn
                // at the origin.
                var e = n + 1 == sets[i].nodes.Count ? 0 : n + 1;
                var end = sets[i].nodes[e] != null ? sets[i].nodes[e].position : Vector3.zero;

                Gizmos.DrawLine(start, end);
            }
        }
    }
    

}
