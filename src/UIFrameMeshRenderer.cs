/*
 * Builds a hollow rectangular frame mesh from an outer rectangle of width by height and an inner
 * one shrunk by lineWidth. The two are joined by four quads, one per side. Awake creates the mesh
 * and material, and Init must follow it to set the size, sprite texture and line width before
 * BuildMesh. The alpha setter recolours every vertex afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class UIFrameMeshRenderer : MonoBehaviour
{
    public bool updateMesh = false;

    private Vector3[] points;

    private MeshFilter mf;
    private MeshRenderer mr;
    private Mesh mesh;
    public Sprite sprite2D;
    private Color[] colors;

    public float lineWidth = 100f;
    public float width = 200f;
    public float height = 200f;
    private Color color = Color.white;

    /// <summary>
    /// Setting alpha calls SetAlpha, which needs BuildMesh to have filled colors.
    /// </summary>
    public float alpha
    {
        get { return color.a; }
        set { color.a = value; SetAlpha(); }
    }

    private Vector3[] base_points = new Vector3[]
        {
            new Vector3(-0.5f,-0.5f, 0f),
            new Vector3(-0.5f,0.5f, 0f),
            new Vector3(0.5f,0.5f, 0f),
            new Vector3(0.5f,-0.5f, 0f),
        };

    void Awake()
    {
        mf = GetComponent<MeshFilter>();
        mr = GetComponent<MeshRenderer>();

        mesh = new Mesh();
        mf.mesh = mesh;

        mr.sharedMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
    }

    void Start()
    {
    }

    public void Init(Vector2 size, Sprite sprite, float lineWidth = 26f)
    {
        this.sprite2D = sprite;
        this.width = size.x;
        this.height = size.y;
        this.lineWidth = lineWidth;
        mr.sharedMaterial.mainTexture = sprite2D.texture;
        BuildMesh();
    }

    private void BuildMesh()
    {
        var h = this.height;
        var w = this.width;

        // Border thickness per side is lineWidth/2. For example, with width 200 and lineWidth 26,
        // outer x is ±100 and inner x is ±87, leaving 13 units.
        var hi = height - lineWidth;
        var wi = width - lineWidth;

        // Vertices come in outer/inner pairs for bottom-left, top-left, top-right, bottom-right
        // and then bottom-left again. The repeat at 8 and 9 closes the loop with its own uvs.
        List<Vector3> points = new List<Vector3>();
        points.Add(new Vector3(base_points[0].x * w, base_points[0].y * h, 0)); //0
        points.Add(new Vector3(base_points[0].x * wi, base_points[0].y * hi, 0)); //1

        points.Add(new Vector3(base_points[1].x * w, base_points[1].y * h, 0)); //2
        points.Add(new Vector3(base_points[1].x * wi, base_points[1].y * hi, 0)); //3

        points.Add(new Vector3(base_points[2].x * w, base_points[2].y * h, 0)); //4
        points.Add(new Vector3(base_points[2].x * wi, base_points[2].y * hi, 0)); //5

        points.Add(new Vector3(base_points[3].x * w, base_points[3].y * h, 0)); //6
        points.Add(new Vector3(base_points[3].x * wi, base_points[3].y * hi, 0)); //7

        points.Add(new Vector3(base_points[0].x * w, base_points[0].y * h, 0)); //8
        points.Add(new Vector3(base_points[0].x * wi, base_points[0].y * hi, 0)); //9


        // Each pair of triangles fills the strip between two consecutive corner pairs.
        List<int> triangles = new List<int>
        {
            0, 2, 3,
            0, 3, 1,

            2, 4, 5,
            2, 5, 3,

            4, 6, 7,
            4, 7, 5,

            6, 8, 9,
            6, 9, 7,
        };

        List<Vector2> uvs = new List<Vector2>();
        List<Color> cols = new List<Color>();
        for (int i = 0; i < points.Count; i++)
            cols.Add(color);

        uvs.Add(sprite2D.uv[0]);
        uvs.Add(sprite2D.uv[2]);
        uvs.Add(sprite2D.uv[1]);
        uvs.Add(sprite2D.uv[3]);

        // After the first four corners, each outer/inner pair reuses uv 1 and uv 3.
        uvs.Add(sprite2D.uv[1]);
        uvs.Add(sprite2D.uv[3]);

        uvs.Add(sprite2D.uv[1]);
        uvs.Add(sprite2D.uv[3]);

        uvs.Add(sprite2D.uv[1]);
        uvs.Add(sprite2D.uv[3]);

        mesh.vertices = points.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.colors = cols.ToArray();
        mesh.triangles = triangles.ToArray();
        colors = cols.ToArray();
    }

    /// <summary>
    /// Writes the current colour, including the new alpha, to every vertex and pushes the array
    /// back to the mesh.
    /// </summary>
    void SetAlpha()
    {
        for (int i = 0; i < colors.Length; i++)
            colors[i] = color;
        mesh.colors = colors;
    }
}
