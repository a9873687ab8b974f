/*
 * Draws one textured quad of width by height, centred on the object, with its own mesh and an
 * unlit transparent material. Awake creates the mesh and material, so Init must come after it.
 * Init stores the size, assigns the sprite's texture and calls BuildMesh.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class UIFrameBackground : MonoBehaviour
{
    private MeshFilter mf;
    private MeshRenderer mr;
    private Mesh mesh;
    public Sprite sprite2D;
    private Color[] colors;

    public float width = 200f;
    public float height = 200f;

    /// <summary>
    /// Unit square corners in the order bottom-left, top-left, top-right, bottom-right, scaled by
    /// the size.
    /// </summary>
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
        // A sorting order of -13 draws this behind renderers in the same layer that have a higher
        // order.
        mr.sortingOrder = -13;
    }

    public void Init(Vector2 size, Sprite sprite)
    {
        this.sprite2D = sprite;
        width = size.x;
        height = size.y;
        mr.sharedMaterial.mainTexture = sprite2D.texture;
        BuildMesh();
    }

    public void BuildMesh()
    {
        var w = width;
        var h = height;

        List<Vector3> points = new List<Vector3>();
        points.Add(new Vector3(base_points[0].x * w, base_points[0].y * h, 0)); //0
        points.Add(new Vector3(base_points[1].x * w, base_points[1].y * h, 0)); //1
        points.Add(new Vector3(base_points[2].x * w, base_points[2].y * h, 0)); //2
        points.Add(new Vector3(base_points[3].x * w, base_points[3].y * h, 0)); //3

        // Seen from the default camera, both triangles wind clockwise, so they face the viewer.
        List<int> triangles = new List<int>
        {
            0, 1, 2,
            0, 2, 3,
        };

        List<Vector2> uvs = new List<Vector2>();
        List<Color> cols = new List<Color>();
        for (int i = 0; i < points.Count; i++)
            cols.Add(Color.white);

        // Sprite uv entries are placed in the order 0, 2, 1, 3 on the four corners, so the sprite
        // needs at least four uv entries.
        uvs.Add(sprite2D.uv[0]);
        uvs.Add(sprite2D.uv[2]);
        uvs.Add(sprite2D.uv[1]);
        uvs.Add(sprite2D.uv[3]);

        mesh.vertices = points.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.colors = cols.ToArray();
        mesh.triangles = triangles.ToArray();
        colors = cols.ToArray();
    }
}
