using System.Collections;
using UnityEngine;

/// <summary>
/// A widget that draws a polyline through `points` as one quad per segment, lineWidth thick.
/// </summary>
public class UILineRenderer : UIWidget
{
    public float lineWidth = 16f;

    static readonly Vector2[] fullUV = { new Vector2(0f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f), new Vector2(1f, 0f) };

    Vector3[] linePoints = new Vector3[0];
    Sprite sprite;

    public Vector3[] points
    {
        get { return linePoints; }
        set { linePoints = value ?? new Vector3[0]; MarkAsChanged(); }
    }

    public Sprite sprite2D
    {
        get { return sprite; }
        set { sprite = value; MarkAsChanged(); }
    }

    /// <summary>
    /// Rotates in the XY plane; a positive angle turns counter-clockwise.
    /// </summary>
    public static Vector3 RotateVector(Vector3 v, float angleDegrees)
    {
        float a = angleDegrees * Mathf.PI / 180f;
        float cos = Mathf.Cos(a);
        float sin = Mathf.Sin(a);
        return new Vector3(v.x * cos - v.y * sin, v.x * sin + v.y * cos, v.z);
    }

    /// <summary>
    /// Shows the line at full alpha and fades it out once time has passed.
    /// </summary>
    public void ShowLine(float time)
    {
        Show(0);
        StartCoroutine(HideAfter(time));
    }

    /// <summary>
    /// Shows the line deltaY higher and blinks it for time seconds, then hides it.
    /// </summary>
    public void ShowLineBlink(float time, int deltaY)
    {
        Show(deltaY);
        StartCoroutine(Blink(time));
    }

    void Show(int deltaY)
    {
        // A running fade or blink would fight the new state, so both are stopped first.
        StopAllCoroutines();
        TweenAlpha fade = GetComponent<TweenAlpha>();
        if (fade != null)
            fade.enabled = false;
        transform.localPosition = new Vector3(0f, deltaY, 0f);
        alpha = 1f;
    }

    IEnumerator HideAfter(float time)
    {
        yield return new WaitForSeconds(time);
        TweenAlpha.Begin(gameObject, 0.2f, 0f);
    }

    IEnumerator Blink(float time)
    {
        float end = Time.time + time;
        while (Time.time < end)
        {
            yield return new WaitForSeconds(Mathf.Min(0.25f, end - Time.time));
            alpha = alpha > 0.5f ? 0f : 1f;
        }
        alpha = 0f;
    }

    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        float half = lineWidth * 0.5f;
        Color32 c = color;
        // Sprite uv corners are bottom-left, top-right, top-left, bottom-right.
        Vector2[] uv = sprite != null ? sprite.uv : fullUV;
        for (int i = 1; i < linePoints.Length; i++)
        {
            Vector3 a = linePoints[i - 1];
            Vector3 b = linePoints[i];
            Vector3 side = RotateVector((b - a).normalized * half, 90f);

            verts.Add(a - side);
            verts.Add(a + side);
            verts.Add(b + side);
            verts.Add(b - side);

            uvs.Add(uv[0]);
            uvs.Add(uv[2]);
            uvs.Add(uv[1]);
            uvs.Add(uv[3]);

            for (int k = 0; k < 4; k++)
                cols.Add(c);
        }
    }
}
