/*
 * Stores a chain of nodes, each with a position and a control point, and samples it as a piecewise
 * cubic Bézier curve. A new instance starts with two nodes. AddNode, DelNode, FlatNodes and
 * ResetNodes edit the list in place. GetBeads turns the current nodes into samples with unit
 * tangents and a cumulative arc-length value normalised to run from 0 to 1.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BezierLine
{
	[System.Serializable]
	public struct Node
	{
		public Vector3 pos;
		public Vector3 tang;
		public float value;
	}

	public List<Node> nodes;

	public BezierLine()
	{
		nodes = new List<Node>();
		for (int i = 0; i < 2; i++)
		{
			AddNode();
		}
	}

	public void AddNode()
	{
		// The new node is offset from the last node by the current count. With one node at zero,
		// the second lands at (1,0,0) and a third at (3,0,0), so the gaps grow.
		Vector3 p = nodes.Count == 0 ? Vector3.zero : nodes[nodes.Count - 1].pos;
		nodes.Add(new Node()
		{
			pos = p + nodes.Count * Vector3.right,
			tang = p + nodes.Count * Vector3.right + Vector3.forward
		});
	}

	public void DelNode()
	{
		// At least two nodes are kept, so GetBeads always has one segment to sample.
		if (nodes.Count > 2)
		{
			nodes.RemoveAt(nodes.Count - 1);
		}
	}

	public void FlatNodes()
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			Node n = nodes[i];
			n.pos = new Vector3(n.pos.x, 0f, n.pos.z);
			n.tang = new Vector3(n.tang.x, 0f, n.tang.z);
			nodes[i] = n;
		}
	}

	public void ResetNodes()
	{
		for (int i = 0; i < nodes.Count; i++)
		{
			nodes[i] = new Node()
			{
				pos = i * Vector3.right,
				tang = i * Vector3.right + Vector3.up
			};
		}
	}

	public List<Node> GetBeads(int steps = 5)
	{
		List<Node> beads = new List<Node>();
		List<Vector3> positions = new List<Vector3>();

		for (int i = 0; i < nodes.Count - 1; i++)
		{
			var p1 = nodes[i].pos;
			var t1 = nodes[i].tang;
			// The segment's four control points are node i's pos and tang, then node i+1's tang
			// reflected through its pos (2·pos − tang), then node i+1's pos. The curve therefore
			// enters a node opposite to the direction it leaves along.
			var p2 = 2f * nodes[i + 1].pos - nodes[i + 1].tang;
			var t2 = nodes[i + 1].pos;
			// Each segment gives steps+1 samples at t = j/(steps+1), never reaching t = 1. With
			// steps 5 these are t = 0, 1/6 … 5/6. The curve's final endpoint is appended after the
			// loop.
			for (int j = 0; j < steps + 1; j++)
			{
				var time = j / (steps + 1f);
				var timeSQ = 1f - time;
				positions.Add(
					timeSQ * timeSQ * timeSQ * p1 +
					3f * time * timeSQ * timeSQ * t1 +
					3f * time * time * timeSQ * p2 +
					time * time * time * t2
				);
			}
		}
		positions.Add(nodes[nodes.Count - 1].pos);

		List<float> values = new List<float>();
		values.Add(0f);
		for (int i = 1; i < positions.Count; i++)
		{
			values.Add(values[i - 1] + Vector3.Distance(positions[i - 1], positions[i]));
		}
		// Each cumulative length is divided by the total. The total is only overwritten on the
		// last iteration, where it becomes 1, so every earlier division uses the full length.
		for (int i = 1; i < positions.Count; i++)
		{
			values[i] /= values[values.Count - 1];
		}

		// The end beads take their tangent from the node's own control point. Interior beads use
		// the central difference of their neighbouring samples.
		beads.Add(new Node()
		{
			pos = nodes[0].pos,
			tang = Vector3.Normalize(nodes[0].tang - nodes[0].pos),
			value = values[0]
		});

		for (int i = 1; i < positions.Count - 1; i++)
		{
			beads.Add(new Node()
			{
				pos = positions[i],
				tang = Vector3.Normalize(positions[i + 1] - positions[i - 1]),
				value = values[i]
			});
		}

		var last = nodes.Count - 1;
		beads.Add(new Node()
		{
			pos = nodes[last].pos,
			tang = Vector3.Normalize(nodes[last].tang - nodes[last].pos),
			value = values[values.Count - 1]
		});

		return beads;
	}
}
