// Stand-in for the NGUI widget kit: widgets keep their state and refill their geometry lists at frame end; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class BetterList<T>
{
    public T[] buffer;
    public int size;

    public T this[int i] { get => buffer[i]; set => buffer[i] = value; }

    public void Add(T item)
    {
        if (buffer == null || size == buffer.Length) System.Array.Resize(ref buffer, size == 0 ? 8 : size * 2);
        buffer[size++] = item;
    }

    public void Clear() => size = 0;

    /// <summary>
    /// This gives a new array, empty when the list is; NGUI's ToArray trims and returns its own
    /// buffer, null when empty.
    /// </summary>
    public T[] ToArray()
    {
        var a = new T[size];
        if (size > 0) System.Array.Copy(buffer, a, size);
        return a;
    }
}

// A changed widget (MarkAsChanged, or a new size, depth or colour) is refilled through OnFill at the end of the frame.
public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    static readonly HashSet<UIWidget> dirty = new HashSet<UIWidget>();

    static UIWidget() { EngineLoop.frameEnd += Refresh; }

    [System.NonSerialized] public BetterList<Vector3> verts = new BetterList<Vector3>();
    [System.NonSerialized] public BetterList<Vector2> uvs = new BetterList<Vector2>();
    [System.NonSerialized] public BetterList<Color32> cols = new BetterList<Color32>();
    public Pivot pivot = Pivot.Center;
    public UIPanel panel;
    public System.Action OnUpdateAnchors;
    int w = 100, h = 100, d;
    Color c = Color.white;

    public UIWidget() { dirty.Add(this); }

    public int width { get => w; set { w = value; MarkAsChanged(); } }
    public int height { get => h; set { h = value; MarkAsChanged(); } }
    public int depth { get => d; set { d = value; MarkAsChanged(); } }
    public Color color { get => c; set { c = value; MarkAsChanged(); } }
    public float alpha { get => c.a; set { c.a = value; MarkAsChanged(); } }

    public void MarkAsChanged() => dirty.Add(this);
    public virtual void MakePixelPerfect() => MarkAsChanged();
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

    static void Refresh()
    {
        foreach (UIWidget x in new List<UIWidget>(dirty))
        {
            if (x.dying)
            {
                dirty.Remove(x);
                continue;
            }
            if (!x.enabled || x.gameObject is null || !x.gameObject.activeInHierarchy) continue;
            dirty.Remove(x);
            x.verts.Clear();
            x.uvs.Clear();
            x.cols.Clear();
            try
            {
                x.OnFill(x.verts, x.uvs, x.cols);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }

    public Type type = Type.Simple;
    public FillDirection fillDirection = FillDirection.Radial360;
    public float fillAmount = 1f;
    public Vector4 border;
    public Shader shader;
}

public class UI2DSprite : UIBasicSprite
{
    Sprite s;

    public Sprite sprite2D { get => s; set { s = value; MarkAsChanged(); } }

    // Takes the size of the sprite's texture.
    public override void MakePixelPerfect()
    {
        // This uses the whole texture's size, larger than the sprite when the sprite is cut from a
        // sheet; NGUI sizes it from the sprite's rect.
        if (!(s is null) && !(s.texture is null))
        {
            width = s.texture.width;
            height = s.texture.height;
        }
        MarkAsChanged();
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
}

public class UILabel : UIWidget
{
    string t = string.Empty;
    public Font trueTypeFont;
    public int fontSize = 16;

    /// <summary>
    /// Null is stored as null here; NGUI's UILabel stores it as an empty string.
    /// </summary>
    public string text { get => t; set { t = value; MarkAsChanged(); } }
}

public class UIButtonColor : MonoBehaviour
{
    public virtual bool isEnabled { get; set; } = true;
}

// A click runs the button's onClick delegates while it is enabled.
public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class EventDelegate
{
    public delegate void Callback();
    readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    public static void Add(List<EventDelegate> list, Callback callback) => list.Add(new EventDelegate(callback));

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.callback();
    }
}

public class UIPanel : MonoBehaviour
{
    /// <summary>
    /// A plain field that no widget reads, while NGUI's panel alpha fades every widget it draws.
    /// </summary>
    public float alpha = 1f;
    public int depth;

    public void UpdateAnchorsForce()
    {
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) w.OnUpdateAnchors?.Invoke();
    }
}

public class UIRoot : MonoBehaviour { }

// Follows horizontal drags sent to it as OnDrag messages.
public class UIScrollView : MonoBehaviour
{
    public void OnDrag(Vector2 delta)
    {
        Vector3 p = transform.localPosition;
        p.x += delta.x;
        transform.localPosition = p;
    }
}

// There is no table: a non-empty key is shown as it is; an empty key leaves the label alone.
public class UILocalize : MonoBehaviour
{
    public string key;

    void Start() => Refresh();

    public void Refresh()
    {
        UILabel label = GetComponent<UILabel>();
        if (!string.IsNullOrEmpty(key) && label != null) label.text = key;
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent)
    {
        // The child keeps the default layer; NGUI's AddChild gives it the parent's layer.
        var go = new GameObject();
        if (!(parent is null)) go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    public static T FindInParents<T>(GameObject go) where T : Component => go is null ? null : go.GetComponentInParent<T>();
}
