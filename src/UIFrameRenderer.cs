/*
 * An NGUI UITexture whose geometry is a hollow frame instead of a filled rectangle. OnFill emits
 * four separate quads of four vertices each, one per side, and every quad maps the full 0..1
 * texture range, so the texture is stretched along each side. The empty MakePixelPerfect override
 * leaves the widget's set size unchanged.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIFrameRenderer : UITexture
{
    private Vector3[] points;
    public float lineWidth = 40f;

    [SerializeField]
    private Vector3[] base_points = new Vector3[]
        {
            new Vector3(-0.5f,-0.5f, 0f),
            new Vector3(-0.5f,0.5f, 0f),
            new Vector3(0.5f,0.5f, 0f),
            new Vector3(0.5f,-0.5f, 0f),
        };

    public override void MakePixelPerfect()
    {
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        points = new Vector3[16];

        float h = height;
        float w = width;

        // The inner rectangle is smaller by lineWidth, giving lineWidth/2 per side. For example,
        // width 200, height 100 and lineWidth 40 give an outer ±100,±50 and an inner ±80,±30.
        float hi = height - lineWidth;
        float wi = width - lineWidth;

        // Each group of four vertices runs outer corner, next outer corner, inner next corner,
        // inner corner. The groups cover the left, top, right and bottom sides.
        points[0] = new Vector3(base_points[0].x * w, base_points[0].y * h, 0);
        points[1] = new Vector3(base_points[1].x * w, base_points[1].y * h, 0);
        points[2] = new Vector3(base_points[1].x * wi, base_points[1].y * hi, 0);
        points[3] = new Vector3(base_points[0].x * wi, base_points[0].y * hi, 0);

        points[4] = new Vector3(base_points[1].x * w, base_points[1].y * h, 0);
        points[5] = new Vector3(base_points[2].x * w, base_points[2].y * h, 0);
        points[6] = new Vector3(base_points[2].x * wi, base_points[2].y * hi, 0);
        points[7] = new Vector3(base_points[1].x * wi, base_points[1].y * hi, 0);

        points[8] = new Vector3(base_points[2].x * w, base_points[2].y * h, 0);
        points[9] = new Vector3(base_points[3].x * w, base_points[3].y * h, 0);
        points[10] = new Vector3(base_points[3].x * wi, base_points[3].y * hi, 0);
        points[11] = new Vector3(base_points[2].x * wi, base_points[2].y * hi, 0);

        points[12] = new Vector3(base_points[3].x * w, base_points[3].y * h, 0);
        points[13] = new Vector3(base_points[0].x * w, base_points[0].y * h, 0);
        points[14] = new Vector3(base_points[0].x * wi, base_points[0].y * hi, 0);
        points[15] = new Vector3(base_points[3].x * wi, base_points[3].y * hi, 0);


        for (int i = 0; i < 16; i++)
            verts.Add(points[i]);

        for (int i = 0; i < 16; i++)
            cols.Add(color);

        // Each side quad gets uvs (0,0), (1,0), (1,1), (0,1) in vertex order.
        for (int i = 0; i < 4; i++)
        {
            uvs.Add(new Vector2(0f, 0f));
            uvs.Add(new Vector2(1f, 0f));
            uvs.Add(new Vector2(1f, 1f));
            uvs.Add(new Vector2(0f, 1f));
        }
    }
}
