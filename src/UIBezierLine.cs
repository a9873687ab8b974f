/*
 * Builds a textured strip along a BezierLine as NGUI geometry. Each step of a segment becomes one
 * quad of four vertices, placed half_width to either side of the curve, with white colours and
 * fixed UVs. FillLine clears the vertex, UV and colour lists and appends segments 0 to
 * maxSegment-1. FillSegment on its own appends without clearing. OnFill copies whatever has built
 * up into NGUI's buffers.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIBezierLine : UITexture{
	
	List<Vector3> v= new List<Vector3>();
	List<Vector2> u = new List<Vector2>();
	List<Color> c = new List<Color>();
	
	bool inited;
	
	Vector2 u1, u2;
	float half_width = 8;
	public BezierLine line;

	void Start(){
		this.transform.localScale = Vector3.one;
	}
	void Init(){
		panel = NGUITools.FindInParents<UIPanel>(gameObject);
		
		u1 = new Vector2( 0,	1 );
		u2 = new Vector2( 1,	0 );
		
		inited = true;
	}
	/// <summary>
	/// Overridden to do nothing, so pixel-perfect sizing leaves this widget unchanged.
	/// </summary>
	public override void MakePixelPerfect(){

	}
	public void FillSegment(BezierLine line, int segment_id){
		
		if(!inited) Init();
		
		BezierSegment bs = line.GetSegment(segment_id);
		
		for(int i = 1; i < bs.segments_per_line; i++){
			
			FillSubSegment(line, bs, i);
		}
		
		depth = 1;
		MarkAsChanged();
		depth = 2;
	}
	public void FillLine(int maxSegment){
		
		v = new List<Vector3>();
		u = new List<Vector2>();
		c = new List<Color>();
		
		for(int i = 0; i < maxSegment; i ++){
			FillSegment(line, i);
		}
		
		depth = 1;
		MarkAsChanged();
		depth = 2;
	}
	
	
	
	public void FillSubSegment (BezierLine line, BezierSegment bs, int sub_segment_id){
		
		if(!inited) Init();
		
		// Step i covers t from (i-1)/(n-1) to i/(n-1). With 50 steps, step 1 spans 0 to 1/49.
		float t = (sub_segment_id - 1f)/(bs.segments_per_line - 1);
		float t1 = (float)sub_segment_id/(bs.segments_per_line - 1);
		
		Vector3 point1 = line.Evaluate(t, bs);
		Vector3 point2 = line.Evaluate(t1, bs);
		
		//Rotate the direction 90 degrees counter-clockwise and 
		//clockwise to get the points which make up the "quad" around this point
		Vector3 p0 = point1 + UILineRenderer.RotateVector(((point2 - point1).normalized * half_width), -90);
		Vector3 p1 = point1 + UILineRenderer.RotateVector(((point2 - point1).normalized * half_width), 90);
		Vector3 p2 = point2 + UILineRenderer.RotateVector(((point2 - point1).normalized * half_width), 90);
		Vector3 p3 = point2 + UILineRenderer.RotateVector(((point2 - point1).normalized * half_width), -90);
		
		v.Add(p0);v.Add(p1);v.Add(p2);v.Add(p3);

		// The UVs run (1,0), (1,1), (0,1), (0,0) for p0 to p3, so each quad maps the whole
		// texture.
		u.Add(u2);
		u.Add(new Vector2(u2.x, u1.y));
		u.Add(u1);
		
		u.Add(new Vector2(u1.x, u2.y));
		
		c.Add(Color.white);
		c.Add(Color.white);
		c.Add(Color.white);
		c.Add(Color.white);
		
	}
	
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		// These lists keep growing across FillSegment calls until FillLine replaces them. OnFill
		// therefore emits every quad added since the last FillLine.
		foreach(Vector3 vert in v){
			verts.Add(vert);
		}
		foreach(Vector2 uv in u){
			uvs.Add(uv);
		}

		foreach(Color col in c){
			cols.Add(col);
		}
	}
}
