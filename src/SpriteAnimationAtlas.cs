using System.Collections.Generic;
using UnityEngine;

public enum ESpriteAnimationPlayMode
{
    once,
    loop,
}

/// <summary>
/// Plays frames at frame_rate per second on the UI2DSprite or SpriteRenderer of its object.
/// </summary>
public class SpriteAnimationAtlas : MonoBehaviour
{
    public List<Sprite> frames = new List<Sprite>();
    public int frame_rate = 24;
    public bool playOnStart = true;
    public ESpriteAnimationPlayMode mode = ESpriteAnimationPlayMode.loop;

    float elapsed;

    public bool isPlaying { get; private set; }

    void Start()
    {
        if (playOnStart)
            PlayAnimation();
    }

    public void PlayAnimation()
    {
        // With no frames there is nothing to play, so it does not count as playing.
        isPlaying = frames.Count > 0;
        elapsed = 0f;
        ShowFrame(0);
    }

    public void Stop()
    {
        isPlaying = false;
    }

    /// <summary>
    /// Orders frames by name, a trailing number by its value, so "spin_2" comes before "spin_10".
    /// </summary>
    public void Sort()
    {
        frames.Sort(CompareNames);
    }

    static int CompareNames(Sprite a, Sprite b)
    {
        string x = a != null ? a.name ?? string.Empty : string.Empty;
        string y = b != null ? b.name ?? string.Empty : string.Empty;
        char[] digits = "0123456789".ToCharArray();
        string px = x.TrimEnd(digits);
        string py = y.TrimEnd(digits);
        int c = string.CompareOrdinal(px, py);
        if (c != 0)
            return c;
        string nx = x.Substring(px.Length).TrimStart('0');
        string ny = y.Substring(py.Length).TrimStart('0');
        c = nx.Length.CompareTo(ny.Length);
        return c != 0 ? c : string.CompareOrdinal(nx, ny);
    }

    void Update()
    {
        if (!isPlaying || frames.Count == 0 || frame_rate <= 0)
            return;

        elapsed += Time.deltaTime;
        int count = frames.Count;
        int n = (int)(elapsed * frame_rate);

        if (mode == ESpriteAnimationPlayMode.once)
        {
            // A single run stops on the last frame.
            if (n >= count)
            {
                n = count - 1;
                isPlaying = false;
            }
        }
        else
        {
            n %= count;
        }
        ShowFrame(n);
    }

    void ShowFrame(int index)
    {
        if (index >= frames.Count)
            return;
        UI2DSprite ui = GetComponent<UI2DSprite>();
        if (ui != null)
            ui.sprite2D = frames[index];
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null)
            sr.sprite = frames[index];
    }
}
