/*
 * Pairs an integer point with a position. The parameterless constructor gives point 1 at the
 * origin, and ToString joins both with a space.
 */
using UnityEngine;


internal class PointData
{
	internal int point;
	internal Vector3 pos;

	internal PointData(int _point, Vector3 _pos)
	{
		point = 1;
		pos = Vector3.zero;
		point = _point;
		pos = _pos;
		return;
	}

	internal PointData()
	{
		point = 1;
		pos = Vector3.zero;
		return;
	}

	public override string ToString()
	{
		return point.ToString() + " " + pos.ToString();
	}
}
