/*
 * Stores a chain of cubic Bezier segments in three parallel arrays: n points, n-1 step counts and
 * two control points per segment. GetSegment copies one segment out into a BezierSegment, and
 * ApplaySegment writes an edited one back at the same index. Evaluate turns a segment and a
 * parameter into a position, and the editor gizmo draws every segment through these calls.
 */
using UnityEngine;

public class BezierLine : MonoBehaviour {

	[HideInInspector]
	public int current_segment_id;
	public UIRoot root;
	
	[SerializeField]
	public Vector3[] points = new Vector3[0];
	[SerializeField]
	public int[] segments_per_line = new int[0];
	[SerializeField]
	public Vector3[] tangents = new Vector3[0];

	void Awake(){

	}
	/// <summary>
	/// On an empty line the first point is seeded at the origin. Example: from 0 points, points
	/// becomes [0, point], segments_per_line holds one entry set to 50, and tangents holds two
	/// entries, each its endpoint plus (1,1,0).
	/// </summary>
	public void AddPoint(Vector3 point){
		
		if(points.Length == 0){
			System.Array.Resize(ref points, 1);
			points[0] = Vector3.zero;
		}
		
		int points_length = points.Length;
		System.Array.Resize(ref this.points, points_length + 1);
		
		points_length = points_length + 1;
		System.Array.Resize(ref segments_per_line, points_length - 1);
		
		// There are two control points per segment, so n points give n-1 segments and 2n-2
		// tangents.
		System.Array.Resize(ref tangents, (points_length - 2) * 2 + 2);
		
		this.points[this.points.Length - 1] = point;
		this.segments_per_line[this.segments_per_line.Length - 1] = 50;
		
		this.tangents[this.tangents.Length - 2] = this.points[this.points.Length - 2] + new Vector3(1, 1, 0);
		this.tangents[this.tangents.Length - 1] = this.points[this.points.Length - 1] + new Vector3(1, 1, 0);
	}
	/// <summary>
	/// Segment idx runs from points[idx] to points[idx+1] and uses tangents[2*idx] and
	/// tangents[2*idx+1]. An idx at or past the segment count gives null instead.
	/// </summary>
	public BezierSegment GetSegment(int idx){
		
		if(idx >= segments_per_line.Length){
			return null;
		}
		
		BezierSegment segment = new BezierSegment();
		segment.index = idx;
		
		segment.point1 = points[idx];
		segment.point2 = points[idx + 1];
		
		segment.tangent1 = tangents[idx * 2];
		segment.tangent2 = tangents[idx * 2 + 1];
		
		segment.segments_per_line = segments_per_line[idx];
		
		return segment;
	}
	public void SetCurrentSegment(int i){
		current_segment_id = i;
	}
	public void ApplaySegment(BezierSegment bs){
		
		int idx = bs.index;
		points[idx] = bs.point1;
		points[idx + 1] = bs.point2;
		
		tangents[idx * 2] = bs.tangent1;
		tangents[idx * 2 + 1] = bs.tangent2;
		
		segments_per_line[idx] = bs.segments_per_line;
	}
	public Vector3 Evaluate(float t, BezierSegment segment){
		
		float u = 1 - t;
		
		// This is a cubic Bezier with control points point1, tangent1, tangent2 and point2. At t =
		// 0.5 the weights are 1/8, 3/8, 3/8 and 1/8, giving (p1 + 3*tan1 + 3*tan2 + p2)/8.
		return u*u*u*segment.point1 + 3*t*u*u*segment.tangent1 + 3*t*t*u*segment.tangent2 + t*t*t*segment.point2;
	}
	public void OnDrawGizmosSelected(){

		for(int bs = 0; bs < segments_per_line.Length; bs ++){
			Gizmos.color = bs != current_segment_id ? Color.blue : Color.green;
			
			BezierSegment segment = GetSegment(bs);
			for(int i = 1; i < segment.segments_per_line; i ++){
				// With 50 steps, i runs from 1 to 49 and draws 49 lines from t = (i-1)/49 to t =
				// i/49, which covers 0 to 1.
				float t = (i - 1f)/(segment.segments_per_line - 1);
				float t1 = (float)i/(segment.segments_per_line - 1);
				Vector3 p1 = Evaluate(t, segment) * 0.6f;
				p1.x += 400;
				p1.y += 240;
				Vector3 p2 = Evaluate(t1, segment) * 0.6f;
				p2.x += 400;
				p2.y += 240;
				Gizmos.DrawLine(p1, p2);
			}
		}
	}
}
