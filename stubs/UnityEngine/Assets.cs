// Stand-in for the Unity engine: textures, sprites, sounds, meshes, materials and renderer components as plain holders; draws and plays nothing.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    // Keeps the image bytes; a PNG header gives width and height.
    public class Texture2D : Texture
    {
        byte[] data;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Unity decodes PNG or JPG pixels and returns false on unreadable data; here any non-empty
        /// bytes are kept undecoded, and only a PNG updates the size.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            this.data = data;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            return true;
        }

        public byte[] EncodeToPNG() => data;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        // Corners: bottom-left, top-right, top-left, bottom-right.
        public Vector2[] uv = { new Vector2(0f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f), new Vector2(1f, 0f) };

        public Sprite(string name = "Sprite", Texture2D texture = null)
        {
            this.name = name;
            this.texture = texture;
        }
    }

    public class AudioClip : Object
    {
        public float length;

        public AudioClip(string name, float length = 1f)
        {
            this.name = name;
            this.length = length;
        }
    }

    // Plays nothing; a clip counts as playing for its length, or until Stop when looping.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        double start = -1;

        public bool isPlaying => start >= 0 && !(clip is null) && (loop || EngineLoop.now - start < clip.length);
        public void Play() => start = EngineLoop.now;
        public void Stop() => start = -1;
    }

    public class Font : Object
    {
        public Font(string name = "Font") { this.name = name; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public Vector2[] uv;
        public Color[] colors;
        public int[] triangles;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Unity gives null for an unknown name; here every name yields a new Shader.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        /// <summary>
        /// Unity's getter hands out a per-renderer copy of sharedMaterial; here both are one
        /// object.
        /// </summary>
        public Material material { get => sharedMaterial; set => sharedMaterial = value; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component { }

    public class MeshParticleEmitter : Component
    {
        public void Emit(int count) { }
    }

    public class BoxCollider2D : Behaviour { }

    public class Canvas : Behaviour { }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
