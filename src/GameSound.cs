using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One playing sound on an object of its own, named after its clip; a sound that is not looped
/// ends itself when its clip is over. Nothing plays while Settings turns effects or music off.
/// </summary>
public class GameSound : MonoBehaviour
{
    static List<GameSound> sounds = new List<GameSound>();

    AudioSource source;
    float volume = 1f;

    public static GameSound PlayFX(AudioClip clip, bool loop = false, bool single = false)
    {
        if (!Settings.FXEnable)
            return null;
        return Play(clip, loop, single, 1f, 1f);
    }

    public static GameSound PlayMusic(AudioClip clip, bool loop, bool single, float pitch, float volume)
    {
        if (!Settings.MusicEnable)
            return null;
        return Play(clip, loop, single, pitch, volume);
    }

    /// <summary>
    /// A single sound is not started again while the same clip still plays.
    /// </summary>
    static GameSound Play(AudioClip clip, bool loop, bool single, float pitch, float volume)
    {
        if (clip == null)
            return null;
        if (single)
        {
            GameSound same = sounds.Find(s => s != null && s.source.clip == clip);
            if (same != null)
                return same;
        }
        GameObject go = new GameObject(clip.name);
        DontDestroyOnLoad(go);
        GameSound sound = go.AddComponent<GameSound>();
        sound.volume = volume;
        sound.source = go.AddComponent<AudioSource>();
        sound.source.clip = clip;
        sound.source.loop = loop;
        sound.source.pitch = pitch;
        sound.source.volume = volume;
        sound.source.Play();
        sounds.Add(sound);
        if (!loop)
            Destroy(go, clip.length);
        return sound;
    }

    void OnDestroy()
    {
        sounds.Remove(this);
    }

    public void FadeOut(float time, bool destroy)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(source.volume, 0f, time, destroy));
    }

    public void FadeIn(float time)
    {
        StopAllCoroutines();
        source.Play();
        StartCoroutine(Fade(0f, volume, time, false));
    }

    IEnumerator Fade(float from, float to, float time, bool destroy)
    {
        for (float t = 0f; t < time; t += Time.deltaTime)
        {
            source.volume = Mathf.Lerp(from, to, t / time);
            yield return null;
        }
        source.volume = to;
        if (destroy)
            Destroy(gameObject);
        else if (to <= 0f)
            source.Stop();
    }
}
