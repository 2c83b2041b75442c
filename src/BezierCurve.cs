/*
 * Builds a cubic Bezier curve with randomized handles between two points and samples it; Init must
 * run first, since GetPointAtTime reads the same four control points.
 */
using UnityEngine;

class BezierCurve {

	private readonly Vector3[] _p = new Vector3[4];

	public void Init(Vector3 from, Vector3 to, float x1, float y1, float x2, float y2) {
		// In landscape, horizontal handle offsets shrink to 40 percent.
		if (Screen.width >= Screen.height) {
			x1 *= 0.4f; x2 *= 0.4f;
		}
		_p[0] = from;
		_p[1] = from + 
			(from.x < to.x ? Vector3.right * Random.Range(1f, 3f) * x1 : Vector3.left * Random.Range(1f, 3f) * x1) +
			(from.y < to.y ? Vector3.up * Random.Range(1f, 3f) * y1 : Vector3.down * Random.Range(1f, 3f) * y1);
		_p[2] = to + 
			(from.x > to.x ? Vector3.right * Random.Range(1f, 3f) * x2 : Vector3.left * Random.Range(1f, 3f) * x2) +
			(from.y > to.y ? Vector3.up * Random.Range(1f, 3f) * y2 : Vector3.down * Random.Range(1f, 3f) * y2);
		_p[3] = to;
	}

	public Vector3 GetPointAtTime(float t) {
		var a = 1-t;
		var b = t*t;
		var c = a*a;
		var d = c*a;
		var e = b*t;
		// This is the Bernstein form, so t = 0 gives _p[0] and t = 1 gives _p[3].
		return d*_p[0]+3*c*t*_p[1]+3*a*b*_p[2]+e*_p[3];   
	}


}
