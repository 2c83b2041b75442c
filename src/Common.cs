/*
 * Returns the index of the point nearest a given point, comparing squared distances to avoid
 * square roots. Ties keep the earliest index, and an empty list returns 0. The Transform overload
 * treats a null list as empty.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Common
{
	public static int FindNearestID(Vector3 point, List<Vector3> points)
	{
		float minSqrDist = float.PositiveInfinity;
		int id = 0;
		for (int i = 0; i < points.Count; i++)
		{
			var sqrDist = Vector3.SqrMagnitude(point - points[i]);
			if (sqrDist < minSqrDist)
			{
				minSqrDist = sqrDist;
				id = i;
			}
		}
		return id;
	}
	
	public static int FindNearestID(Vector3 point, List<Transform> targets)
	{
		var points = new List<Vector3>();
		for (int i = 0; targets != null && i < targets.Count; i++)
		{
			points.Add(targets[i].position);
		}
		var id = FindNearestID(point, points);
		return id;
	}
}
