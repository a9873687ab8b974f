using System;
using UnityEngine;

/// <summary>
/// What a scene file would hold: objects with their scripts, and blank placeholders for art and
/// sound (engine data, not written).
/// </summary>
public static class Build
{
    public static GameObject Make(string name, Transform parent, params Type[] scripts)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent, false);
        foreach (Type t in scripts)
            go.AddComponent(t);
        return go;
    }

    public static T Make<T>(string name, Transform parent) where T : Component
    {
        return Make(name, parent, typeof(T)).GetComponent<T>();
    }

    /// <summary>
    /// An object that wakes only when SetActive(true) is called, after its fields are set.
    /// </summary>
    public static GameObject Inactive(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Make<UILabel>(name, parent);
        label.text = text;
        return label;
    }

    public static UI2DSprite Sprite2D(string name, Transform parent)
    {
        UI2DSprite sprite = Make<UI2DSprite>(name, parent);
        sprite.sprite2D = Sprite(name);
        return sprite;
    }

    /// <summary>
    /// A button whose click calls method on target, as NGUI's button event would.
    /// </summary>
    public static UIButton Button(string name, Transform parent, Component target, string method, string arg = null)
    {
        GameObject go = Make(name, parent, typeof(UIButton), typeof(Wire));
        Wire wire = go.GetComponent<Wire>();
        wire.target = target;
        wire.method = method;
        wire.arg = arg;
        return go.GetComponent<UIButton>();
    }

    /// <summary>
    /// A sprite animation with three blank frames.
    /// </summary>
    public static SpriteAnimationAtlas Animation(string name, Transform parent)
    {
        SpriteAnimationAtlas anim = Make(name, parent, typeof(UI2DSprite), typeof(SpriteAnimationAtlas)).GetComponent<SpriteAnimationAtlas>();
        for (int i = 1; i <= 3; i++)
            anim.frames.Add(Sprite(name + "_" + i));
        return anim;
    }

    public static Sprite Sprite(string name)
    {
        return new Sprite(name, new Texture2D(1, 1));
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip(name);
    }
}

/// <summary>
/// NGUI's button event: a click calls a method of another script (the arg "self" passes the button).
/// </summary>
public class Wire : MonoBehaviour
{
    public Component target;
    public string method;
    public string arg;

    void OnClick()
    {
        Commands.Call(target.gameObject, method, arg == "self" ? gameObject.name : arg);
    }
}
