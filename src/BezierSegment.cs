/*
 * Holds one segment's endpoints, control points and step count, by index.
 */
using UnityEngine;

public class BezierSegment {
	public int index;
	
	public Vector3 point1;
	public Vector3 tangent1;
	public Vector3 point2;
	public Vector3 tangent2;

	public int segments_per_line;
}
