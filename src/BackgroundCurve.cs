/*
 * PathLine holds a BezierLine and samples it into beads: points along the curve with a position, a
 * tangent and a size shaped by the sizeValue curve. PathLineTo subclasses turn those beads into
 * output. PathLineToMesh builds a flat strip with one vertex pair per bead, and PathLineToObjects
 * places prefab copies at the beads. The editing calls on PathLine set WasChanged, and reading it
 * clears it. Remake fetches the PathLine and rebuilds, PathWasChanged re-runs Move, and Preload
 * turns the built result into standalone objects under the parent.
 */
using UnityEngine;

public class PathLine : MonoBehaviour
{
	[HideInInspector] public BezierLine line;

	/// <summary>
	/// Blends bead spacing: Lerp factor blow*0.5+0.5 maps -1 to the bald spacing and +1 to the dist
	/// spacing.
	/// </summary>
	[Range(-1f, 1f)] public float blow;
	public AnimationCurve sizeValue = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
	public float sizeScale = 1f;

	public Color color = Color.white;
	public bool holdY = true;

	bool _wasChanged;
	/// <summary>
	/// Reading returns the flag and clears it, so only the first read after a change sees true.
	/// </summary>
	public bool WasChanged
	{
		get
		{
			bool ret = _wasChanged;
			_wasChanged = false;
			return ret;
		}
		set
		{
			_wasChanged = value;
		}
	}

	public void AddNode()
	{
		line.AddNode();
		WasChanged = true;
	}

	public void DelNode()
	{
		line.DelNode();
		WasChanged = true;
	}

	public void FlatNodes()
	{
		line.FlatNodes();
		WasChanged = true;
	}

	public void InitLine()
	{
		if (line == null)
			line = new BezierLine();
	}

	/// <summary>
	/// val holds the size at each of count evenly spaced parameters. dist sums neighbouring sizes,
	/// so large beads spread out, and bald sums their reciprocals, so large beads crowd together.
	/// For sizes 1,1,2, dist is 0,2,5, normalised to 0,0.4,1, and bald is 0,0.5,0.833, normalised
	/// to 0,0.6,1.
	/// </summary>
	public System.Collections.Generic.List<BezierLine.Node> GetBeads(int count)
	{
		System.Collections.Generic.List<BezierLine.Node> nodes = new System.Collections.Generic.List<BezierLine.Node>();

		System.Collections.Generic.List<float> val = new System.Collections.Generic.List<float>();
		for (int a = 0; a < count; a++)
			val.Add(sizeValue.Evaluate((float)a / (count - 1f)));

		System.Collections.Generic.List<float> dist = new System.Collections.Generic.List<float>();
		System.Collections.Generic.List<float> bald = new System.Collections.Generic.List<float>();
		dist.Add(0f);
		bald.Add(0f);
		for (int a = 1; a < count; a++)
		{
			dist.Add(dist[a - 1] + val[a] + val[a - 1]);
			bald.Add(bald[a - 1] + (1f / (val[a] + val[a - 1])));
		}

		for (int a = 1; a < dist.Count; a++)
		{
			dist[a] /= dist[count - 1];
			bald[a] /= bald[count - 1];
		}

		// The coarse nodes are searched for the pair whose value range contains the blended
		// position val0.
		System.Collections.Generic.List<BezierLine.Node> bnodes = line.GetBeads(5);
		for (int i = 0; i < dist.Count; i++)
		{
			for (int n = 0; n < bnodes.Count - 1; n++)
			{
				float val0 = Mathf.Lerp(bald[i], dist[i], blow * 0.5f + 0.5f);
				if (val0 >= bnodes[n].value && val0 <= bnodes[n + 1].value)
				{
					// p is val0's fraction within that segment; position and tangent are then
					// interpolated linearly.
					float p = (val0 - bnodes[n].value) / (bnodes[n + 1].value - bnodes[n].value);

					BezierLine.Node bead = new BezierLine.Node();
					bead.pos = Vector3.Lerp(bnodes[n].pos, bnodes[n + 1].pos, p);
					bead.tang = Vector3.Lerp(bnodes[n].tang, bnodes[n + 1].tang, p);
					// value now carries the bead size, scaled by sizeScale, not a position along
					// the line.
					bead.value = val[i] * sizeScale;
					nodes.Add(bead);
					// The first matching segment wins; an i that matches no segment adds no bead,
					// so the list can be shorter than count.
					break;
				}
			}
		}
		return nodes;
	}
}


[RequireComponent(typeof(PathLine))]
public abstract class PathLineTo : MonoBehaviour
{
	public PathLine pathLine;

	public abstract void Preload();
	public abstract void Move();

	public virtual void Remake() { pathLine = GetComponent<PathLine>(); }
	public virtual void PathWasChanged() { Move(); }
}

public class PathLineToMesh : PathLineTo
{
	public float offset;
	[Range(2, 30)] public int density = 2;
	public Mesh mesh;
	Vector3[] verts;
	Vector3[] norms;
	/// <summary>
	/// Two triangles per quad: the vertex pair of bead a (0,1) joined to the pair of bead a+1
	/// (2,3).
	/// </summary>
	int[] trisMask = new int[] { 0, 2, 3, 0, 3, 1 };
	int[] tris;
	Vector2[] uvs;

	public override void Remake()
	{
		base.Remake();

		MeshFilter mf = gameObject.GetComponent<MeshFilter>();
		if (mf == null) mf = gameObject.AddComponent<MeshFilter>();
		MeshRenderer mr = gameObject.GetComponent<MeshRenderer>();
		if (mr == null) mr = gameObject.AddComponent<MeshRenderer>();

		mesh = new Mesh();
		mesh.name = "pathToMesh";
		mf.mesh = mesh;

		// density beads give 2*density vertices and (density-1) quads of 6 indices; density 4
		// gives 8 vertices and 18 indices.
		int vertexCount = density * 2;
		verts = new Vector3[vertexCount];
		norms = new Vector3[vertexCount];
		tris = new int[(vertexCount - 2) * 3];
		uvs = new Vector2[vertexCount];

		Move();
	}

	public override void Move()
	{
		System.Collections.Generic.List<BezierLine.Node> nodes = pathLine.GetBeads(density);
		for (int a = 0; a < nodes.Count; a++)
		{
			// The horizontal perpendicular to the tangent, scaled by bead size, places one vertex
			// on each side, so the strip is 2*value wide.
			Vector3 v0 = Vector3.Cross(nodes[a].tang, Vector3.up) * nodes[a].value;

			verts[a * 2] = nodes[a].pos + v0 + Vector3.up * offset;
			verts[a * 2 + 1] = nodes[a].pos - v0 + Vector3.up * offset;

			norms[a * 2] = Vector3.up;
			norms[a * 2 + 1] = Vector3.up;

			// u runs from 0 to (count-1)/count along the strip; v is 1 on one edge and 0 on the
			// other.
			float p = (float)a / nodes.Count;
			uvs[a * 2] = new Vector2(p, 1f);
			uvs[a * 2 + 1] = new Vector2(p, 0f);
		}

		for (int a = 0; a < nodes.Count - 1; a++)
		{
			for (int b = 0; b < 6; b++)
				tris[a * 6 + b] = trisMask[b] + a * 2;
		}

		mesh.vertices = verts;
		mesh.normals = norms;
		mesh.triangles = tris;
		mesh.uv = uvs;
	}

	/// <summary>
	/// Adds a sibling object whose SkinnedMeshRenderer shares the built mesh.
	/// </summary>
	public override void Preload()
	{
		GameObject go = new GameObject();
		go.transform.SetParent(transform.parent);
		SkinnedMeshRenderer r = go.AddComponent<SkinnedMeshRenderer>();
		r.sharedMesh = mesh;
	}
}

public class PathLineToObjects : PathLineTo
{
	[Range(2, 100)] public int count = 2;
	public GameObject obj;
	public System.Collections.Generic.List<GameObject> items;
	public bool follow;

	/// <summary>
	/// When items is null, only the PathLine is fetched and nothing is spawned.
	/// </summary>
	public override void Remake()
	{
		base.Remake();

		if (items == null)
			return;

		RemoveObjects();

		items = new System.Collections.Generic.List<GameObject>(count);

		for (int a = 0; a < count; a++)
		{
			GameObject go = Instantiate(obj, transform);
			go.name = obj.name + a;
			items.Add(go);
		}

		Move();
	}

	public override void Move()
	{
		// Drops entries that have been destroyed before sampling, so beads map onto live objects
		// only.
		for (int a = items.Count - 1; a >= 0; a--)
			if (items[a] == null)
				items.RemoveAt(a);

		if (items.Count < 2)
			return;

		// Bead positions and tangents are local to this transform and are converted to world space
		// below.
		System.Collections.Generic.List<BezierLine.Node> nodes = pathLine.GetBeads(items.Count);
		for (int a = 0; a < nodes.Count; a++)
		{
			Vector3 p = transform.TransformPoint(nodes[a].pos);
			items[a].transform.position = p;
			items[a].transform.localScale = nodes[a].value * Vector3.one;
			// LookAt along the world tangent with this transform's up, so the items face along the
			// path.
			if (follow)
				items[a].transform.LookAt(p + transform.TransformVector(nodes[a].tang), transform.up);
		}
	}

	public void RemoveObjects()
	{
		if (items != null)
		{
			for (int a = items.Count - 1; a >= 0; a--)
			{
				if (items[a] == null)
					continue;
				// DestroyImmediate also works outside play mode, where deferred Destroy is not
				// allowed.
				DestroyImmediate(items[a].gameObject);
			}
		}
	}

	public override void Preload()
	{
		// Rebuilds, moves the items to this object's parent, then destroys this object so only the
		// items remain.
		Remake();

		if (items != null)
		{
			for (int a = 0; a < items.Count; a++)
				items[a].transform.SetParent(transform.parent);
		}
		Destroy(gameObject);
	}
}
