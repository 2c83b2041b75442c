/*
 * Builds a road from a path of grid cells. The cells become scaled points, and those points are
 * reduced to centre nodes at the ends and turns. Strip meshes for the centre and both borders are
 * then made from the nodes. Each SetCells call fades out the previous two road objects and spawns
 * new child objects, each with a CanvasRenderer and an M3RoadCopy fader. Decrease drops the first
 * cell and rebuilds, and stops once two cells remain. DebugStart feeds in one of four fixed paths.
 */
using System.Collections.Generic;
using UnityEngine;

public class M3RoadGenerator : ExtMonoBeh
{

	public Material matMiddle;
	public Material matBorder;
	
	
	/// <summary>
	/// Faders of the objects made by the latest SetCells; Decrease and the next SetCells kill them.
	/// </summary>
	private M3RoadCopy lastMiddle;
	private M3RoadCopy lastBorder;

	private List<Vector2Int> intCells;

	protected override void OnAwake()
	{
		base.OnAwake();
	}

	/// <summary>
	/// World units per grid cell; also scales the end extensions and the UV lengths.
	/// </summary>
	private float cellSize = 120;
	protected override void OnStart()
	{
		base.OnStart();
	}

	public void DebugStart()
	{
		var arrCells = new List<int[]>();
		arrCells.Add(new[]
		{
			3, 3,  4, 3,  5, 3,  5, 4,  5, 5,  4, 5,  3, 5,  3, 6, 3, 7, 4, 7,  5, 7
		});
		
		arrCells.Add(new[]
		{
			8, 2,  7, 2, 7, 3, 7, 4, 6, 4, 6, 5, 6, 6, 7, 6
			});
		
		arrCells.Add(new[]
		{
			2,4, 2,5, 1,5, 1,6, 1,7, 2,7, 2,8, 3,8, 4,8,
			});
		
		arrCells.Add(new[]
		{
			8,6, 7,6, 7,7, 7,8, 6,8, 5,8, 5,7, 5,6, 4,6, 3,6, 3,5, 3,4,
		});

		int idx = Random.Range(0, arrCells.Count);
		var inputCells = new List<Vector2Int>();
		// Values are read as x,y pairs, so cell i comes from indices 2i and 2i+1.
		for (int i = 0; i < arrCells[idx].Length / 2; i++)
		{
			inputCells.Add(new Vector2Int(arrCells[idx][i * 2], arrCells[idx][i * 2 + 1]));
		}
		

		SetCells(inputCells);
	}

	public void Decrease()
	{
		// A build needs at least two cells, so at two the road fades out and the component
		// disables itself.
		if (intCells.Count == 2)
		{
			lastMiddle.Kill();
			lastBorder.Kill();
			this.enabled = false;
			return;
		}
		
		var inputCells = new List<Vector2Int>();
		for (int i = 1; i < intCells.Count; i++)
		{
			inputCells.Add(intCells[i]);
		}
		
		SetCells(inputCells);
	}

	public void SetCells(List<Vector2Int> inputCells)
	{
		if (lastMiddle) lastMiddle.Kill();
		if (lastBorder) lastBorder.Kill();
		
		intCells = inputCells;
		// Grid cell (4,4) maps to the origin and Y is flipped: cell (3,3) gives (-1,1), which
		// times 120 is (-120,120).
		Vector3 sum = new Vector3(4, -4);
		List<Vector3> cells = new List<Vector3>();
		for (int i = 0; i < intCells.Count; i++)
		{
			var vTo = new Vector3(intCells[i].x, -intCells[i].y);
			cells.Add((vTo - sum) * cellSize);
		}

		// Adds a point one cell past the last by repeating the last step: last two points (0,0)
		// and (120,0) give (240,0). This needs two or more cells.
		cells.Add(2 * cells[cells.Count - 1] - cells[cells.Count - 2]);

		List<Vector3> mid = new List<Vector3>();
		GetMidNodesByCells(cells, out mid);
		
		List<Vector3> leftBorder = new List<Vector3>();
		List<Vector3> rightBorder = new List<Vector3>();
		// Borders sit half a cell (60 units) to each side of the centre nodes.
		GetBorderNodesByMidNodes(mid, cellSize / 2f, out leftBorder, out rightBorder);

		// The centre strip reaches 60 units to each side and the border strips 30; uvAspect sets
		// how fast U grows with length.
		var meshMiddle = CreateMeshByNodes(mid,60f,0.05f);
		var meshLeftBorder= CreateMeshByNodes(leftBorder,30,0.25f);
		var meshRightBorder = CreateMeshByNodes(rightBorder,30,0.25f);
		var meshBorder = CombineMesh(meshLeftBorder, meshRightBorder);
	
		
		var objM = CreateObj("middle", meshMiddle, matMiddle);
		var objB = CreateObj("border", meshBorder, matBorder);

		// The CanvasRenderer and its material are set before M3RoadCopy is added because the
		// fader's Awake reads that material.
		lastMiddle = objM.AddComponent<M3RoadCopy>();
		lastBorder = objB.AddComponent<M3RoadCopy>();
	}

	/// <summary>
	/// Appends the second mesh's vertices, UVs and colors after the first's and shifts its triangle
	/// indices by the first's vertex count. With 10 vertices in m0, index 0 of m1 becomes 10.
	/// </summary>
	private Mesh CombineMesh(Mesh m0, Mesh m1)
	{
		List<Vector3> vlist = new List<Vector3>();
		vlist.AddRange(m0.vertices);
		vlist.AddRange(m1.vertices);

		List<int> ilist = new List<int>();

		ilist.AddRange(m0.triangles);
		
		int vertsCount = m0.vertices.Length;
		var ind = m1.triangles;
		for (int i = 0; i < ind.Length; i++)
		{
			ilist.Add(ind[i] + vertsCount);
		}
		
		List<Vector2> ulist = new List<Vector2>();
		ulist.AddRange(m0.uv);
		ulist.AddRange(m1.uv);
		
		List<Color> clist = new List<Color>();
		clist.AddRange(m0.colors);
		clist.AddRange(m1.colors);

		var mesh = new Mesh()
		{
			vertices = vlist.ToArray(),
			triangles = ilist.ToArray(),
			uv = ulist.ToArray(),
			colors = clist.ToArray()
		};
		
		return mesh;
	}

	/// <summary>
	/// Creates a child with an identity local transform, a RectTransform and a CanvasRenderer
	/// holding a copy of mat, so each object's fade changes only its own material.
	/// </summary>
	private GameObject CreateObj(string name, Mesh mesh, Material mat)
	{
		var obj = new GameObject(name);
		obj.transform.SetParent(transform);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;
		obj.transform.localScale = Vector3.one;

		var rect = obj.AddComponent<RectTransform>();
		
		var rend = obj.AddComponent<CanvasRenderer>();
		rend.SetMesh(mesh);
		rend.materialCount = 1;
		rend.SetMaterial(new Material(mat), 0);

		return obj;
	}


	/// <summary>
	/// Keeps only the end points and the cells where direction changes. At i=0 the previous
	/// direction is taken from the next cell, so the first cell never counts as a turn.
	/// </summary>
	private void GetMidNodesByCells(List<Vector3> cells, out List<Vector3> nodes)
	{
		nodes = new List<Vector3>();

		var dirPrev = Vector3.right;
		var dirNext = Vector3.right;

		for (int i = 0; i < cells.Count; i++)
		{
			if (i > 0)
			{
				dirPrev = cells[i] - cells[i - 1];
			}
			else
			{
				dirPrev = cells[i + 1] - cells[i];
			}

			if (i < cells.Count - 1)
			{
				dirNext = cells[i + 1] - cells[i];
			}
			else
			{
				dirNext = dirPrev;
			}
			
			// The first end sits half a cell before the first cell. The last sits half a cell
			// before the extrapolated point, which is half a cell past the real last cell.
			if (i == 0 || i == cells.Count-1)
				nodes.Add(cells[i] - dirPrev / 2);


			if (dirNext != dirPrev)
			{
				nodes.Add(cells[i]);
			}
		}
				
			// Inserts a point half a cell in from each end so the ends stay straight. Path
			// (0,0),(120,0),(240,0) gives ends (-60,0) and (300,0), then adds (0,0) and (240,0).
			nodes.Insert(1, nodes[0] + (nodes[1] - nodes[0]).normalized * cellSize / 2f);
			var count = nodes.Count - 1;
			nodes.Insert(count,nodes[count] + (nodes[count - 1] - nodes[count]).normalized * cellSize / 2f);
	}
	
	/// <summary>
	/// Offsets each node along the perpendicular of its averaged incoming and outgoing directions;
	/// each list gets one point per node.
	/// </summary>
	private void GetBorderNodesByMidNodes(List<Vector3> nodes, float width, out List<Vector3> borderNodesL,
		out List<Vector3> borderNodesR)
	{
		borderNodesL = new List<Vector3>();
		borderNodesR = new List<Vector3>();
		
		var dirPrev = Vector3.right;
		var dirNext = Vector3.right;
		
		var norm = Vector3.zero;

		float modifier = 1;

		for (int i = 0; i < nodes.Count; i++)
		{
			if (i > 0)
			{
				dirPrev = nodes[i] - nodes[i - 1];
			}
			else
			{
				dirPrev = nodes[i + 1] - nodes[i];
			}

			if (i < nodes.Count-1)
			{
				dirNext = nodes[i + 1] - nodes[i];
			}
			else
			{
				dirNext = dirPrev;
			}

			// Crossing with Vector3.forward turns a direction in the XY plane by 90 degrees; a
			// rightward direction gives (0,-1,0).
			norm = Vector3.Cross(dirPrev.normalized + dirNext.normalized, Vector3.forward).normalized;

			// At a turn such as a right angle (dot 0) the offset grows by 1.41, so the bend keeps
			// roughly its width.
			modifier = Vector3.Dot(dirPrev.normalized, dirNext.normalized) < 0.9f ? 1.41f : 1f;
			norm *= width * modifier;


			borderNodesL.Add(nodes[i] + norm);
			borderNodesR.Add(nodes[i] - norm);
		}
	}

	/// <summary>
	/// Makes a triangle strip with two vertices per node, each offset by width along that node's
	/// perpendicular; needs at least two nodes.
	/// </summary>
	private Mesh CreateMeshByNodes(List<Vector3> nodes, float width = 40, float uvAspect = 1 / 4f,
		bool alignUVToEnd = true)
	{
		var dirPrev = Vector3.right;
		var dirNext = Vector3.right;
		
		var norm = Vector3.zero;

		float modifier = 1;
		
		var vertices = new List<Vector3>();
		var clockwise = new[] { 1, 2, 0, 1, 3, 2 };
		var triangles = new List<int>();
		var uv = new List<Vector2>();
		var colors = new List<Color>();
		var color = Color.black;

		float len = 0;
		float u = 0;
		for (int i = 0; i < nodes.Count; i++)
		{
			if (i > 0)
			{
				dirPrev = nodes[i] - nodes[i - 1];
			}
			else
			{
				dirPrev = nodes[i + 1] - nodes[i];
			}

			if (i < nodes.Count-1)
			{
				dirNext = nodes[i + 1] - nodes[i];
			}
			else
			{
				dirNext = dirPrev;
			}

			norm = Vector3.Cross(dirPrev.normalized + dirNext.normalized, Vector3.forward).normalized;

			// This test uses the raw segment vectors rather than unit ones; a right-angle turn
			// gives 0 and takes the 1.41 factor.
			modifier = Vector3.Dot(dirPrev, dirNext) < 0.9f ? 1.41f : 1f;
			norm *= width * modifier;


			vertices.Add(nodes[i] + norm);
			vertices.Add(nodes[i] - norm);

			len += (i > 0) ? (nodes[i] - nodes[i - 1]).magnitude : 0;
			// U grows with distance walked: 120 units at uvAspect 0.05 add 0.05.
			u = len * uvAspect / cellSize;
			
			uv.Add(new Vector2(u,1f));
			uv.Add(new Vector2(u,0f));
			// The end nodes get black vertex color and all others white.
			color = (i == 0) || (i == nodes.Count - 1) ? Color.black : Color.white;
			colors.Add(color);
			colors.Add(color);
		}
		
		// One quad for each pair of neighbouring nodes; the indices 1,2,0 and 1,3,2 are offset by
		// 2 for each quad.
		var count = (vertices.Count / 2) - 1;
		for (int i = 0; i < count; i++)
		{
			for (int j = 0; j < 6; j++)
			{
				triangles.Add(clockwise[j]+i*2);
			}
		}

		// Shifts U so the last node has U 0 and earlier nodes have negative values, anchoring the
		// texture at the road's end.
		if (alignUVToEnd)
		{
			var v = new Vector2(uv[uv.Count - 1].x,0);
			
			for (int i = 0; i < uv.Count; i++)
			{
				uv[i] -= v;
			}
		}
		
		var mesh = new Mesh()
		{
			vertices = vertices.ToArray(),
			triangles = triangles.ToArray(),
			uv = uv.ToArray(),
			colors = colors.ToArray()
		};

		return mesh;
	}
}
