/*
 * Builds slot pay-line renderers from JSON text and shows, blinks or fades them in response to
 * aggregator events. CreateLines runs in Awake only while playing. It destroys the existing
 * UILineRenderer children, parses jsonText and adds one renderer child per entry to lines, with
 * line number n at index n-1. Event handlers and ShowLines index that array by id. They spread
 * lines that start on the same row apart vertically through GetDeltaY, using a counter dictionary
 * that is fresh on each call. The static current lets GetLineColor look lines up without a
 * reference.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotLineController : MonoBehaviour
{
    public Vector2 ZeroPosition = new Vector2(-428f, 220f);
    public Vector2 DeltaPosition = new Vector2(214, -220f);

    public int LinesCount;
    public int ReelsCount;

    public int[] x_positions = new int[5] { -428, -214, 0, 214, 428 };
    public int[] y_positions = new int[3] { 220, 0, -220 };

    public Texture2D blankTexture;

    public string jsonText = string.Empty;

    [SerializeField]
    public LineInfo[] lines = new LineInfo[0];

    public static SlotLineController current;

    void Awake()
    {
        if (Application.isPlaying)
            CreateLines();

        current = this;
        EventAggregator.AddListener(ESlotEvent.SlotEventShowLines, ShowWinLines);
        EventAggregator.AddListener(ESlotEvent.SlotEventShowWinCombination, ShowWinCombination);
        EventAggregator.AddListener(ESlotEvent.SlotEventSkipWinAnimation, SkipWinAnimation);
    }

    void OnDestroy()
    {
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowLines, ShowWinLines);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventShowWinCombination, ShowWinCombination);
        EventAggregator.RemoveListener(ESlotEvent.SlotEventSkipWinAnimation, SkipWinAnimation);
    }

    void ShowWinLines(EventMessage mes)
    {
        MessageShowLines m = (MessageShowLines)mes;

        Dictionary<int, int> dy = new Dictionary<int, int>();

        for (int i = 0; i < m.lines.Length; i++)
        {
            // Line numbers are 1-based, so a number above the count of built lines is skipped.
            if (m.lines[i] <= lines.Length)
                lines[m.lines[i] - 1].lineObject.ShowLineBlink(m.playingTime, GetDeltaY(ref dy, lines[m.lines[i] - 1]));
        }
    }

    /// <summary>
    /// Counts lines per starting row (first cell) and returns offsets 0, 9, -9, 18, -18 for the 1st
    /// to 5th line on that row. For example, the third line gives (3/2)=1 times -9, because (3-1)%2
    /// is 0.
    /// </summary>
    private int GetDeltaY(ref Dictionary<int, int> dy, LineInfo line)
    {
        if (!dy.ContainsKey(line.points[0]))
            dy.Add(line.points[0], 0);
        dy[line.points[0]]++;

        return (dy[line.points[0]] / 2) * ((((dy[line.points[0]] - 1) % 2) != 0) ? 9 : -9);
    }

    void ShowWinCombination(EventMessage mes)
    {
        MessageWinCombination m = (MessageWinCombination)mes;

        // Only ids from 1 to lines.Length are shown; any other combination id is ignored.
        if (m.combination.line_id <= lines.Length && m.combination.line_id > 0)
            lines[m.combination.line_id - 1].lineObject.ShowLine(m.playingTime);
    }

    void SkipWinAnimation(EventMessage mes)
    {
        HideAllLines(0f);
    }

    void Start()
    {
        HideAllLines(0f);
    }

    /// <summary>
    /// count must not exceed lines.Length. Each of the first count lines is offset by GetDeltaY,
    /// set to full alpha and faded to 0 over 1.8 seconds.
    /// </summary>
    public void ShowLines(int count)
    {
        Dictionary<int, int> dy = new Dictionary<int, int>();
        HideAllLines(0f);
        for (int i = 0; i < count; i++)
        {
            if (lines[i].lineObject != null)
            {
                lines[i].lineObject.StopAllCoroutines();

                float delta = GetDeltaY(ref dy, lines[i]);

                lines[i].lineObject.transform.localPosition = new Vector3(0f, delta, 0f);
                TweenAlpha ta = TweenAlpha.Begin(lines[i].lineObject.gameObject, 1.8f, 0f);
                ta.method = UITweener.Method.EaseIn;
                ta.from = 1f;
            }
        }
    }

    /// <summary>
    /// A timeHide of 0 makes the lines invisible at once; stopping coroutines first ends any blink
    /// still running.
    /// </summary>
    private void HideAllLines(float timeHide)
    {
        for (int i = 0; i < lines.Length; i++)
        {
            if (lines[i].lineObject != null)
            {
                lines[i].lineObject.StopAllCoroutines();
                TweenAlpha.Begin(lines[i].lineObject.gameObject, timeHide, 0f);
            }
        }
    }

    /// <summary>
    /// Returns white when no controller exists or the id is outside 1..lines.Length.
    /// </summary>
    public static Color GetLineColor(int line_id)
    {
        if (current == null || line_id <= 0)
            return Color.white;

        if (line_id <= current.lines.Length)
            return current.lines[line_id - 1].color;
        else
            return Color.white;
    }

    public void CreateLines()
    {
        // The field is emptied first, and the local list of the same name then collects the new
        // lines.
        this.lines = new LineInfo[0];
        List<LineInfo> lines = new List<LineInfo>();

        UILineRenderer[] line_childs = this.gameObject.GetComponentsInChildren<UILineRenderer>();

        foreach (UILineRenderer line in line_childs)
        {
            GameObject.Destroy(line.gameObject);
        }

        JSON LINES = new JSON(jsonText);

        // Missing startX or finishX fall back to -580 and 580.
        float startX = LINES.fields.ContainsKey("startX") ? LINES.ToFloat("startX") : -580f;
        float finishX = LINES.fields.ContainsKey("finishX") ? LINES.ToFloat("finishX") : 580f;

        int[] _x_positions = LINES.ToArray<int>("x_positions");
        int[] _y_positions = LINES.ToArray<int>("y_positions");

        JSON[] s_lines = LINES.ToArray<JSON>("lines");

        foreach (JSON s_line in s_lines)
        {
            LineInfo line = new LineInfo();

            line.id = s_line.ToInt("number");
            line.points = s_line.ToArray<int>("cells");
            line.color = Color.white;
            line.lineObject = NGUITools.AddChild<UILineRenderer>(this.gameObject);

            // A cached sprite is used only when the cache holds at least id entries, with sprite
            // id-1 going to line id.
            if (LinesTexturesCache.current != null && line.id > 0 && LinesTexturesCache.current.cache.Count >= line.id)
            {
                line.sprite = LinesTexturesCache.current.cache[line.id - 1];
                line.lineObject.sprite2D = line.sprite;
            }

            line.lineObject.name = string.Concat("Line ", line.id.ToString());
            line.lineObject.color = line.color;

            List<Vector3> points = new List<Vector3>();

            Vector3 point = Vector3.zero;

            // Cell i picks column x from the JSON x_positions and row y from y_positions by the
            // cell's value, not from the serialized arrays above.
            for (int i = 0; i < line.points.Length; i++)
            {
                point = new Vector3(_x_positions[i], _y_positions[line.points[i]]);
                points.Add(point);
            }

            // The line is extended off both edges. With cells [1,1,1] and y_positions
            // [220,0,-220], the points are (startX,0), three cell points at y 0, then (finishX,0).
            point.x = finishX;
            points.Add(point);

            point = points[0];
            point.x = startX;
            points.Insert(0, point);
            line.lineObject.points = points.ToArray();
            lines.Add(line);
        }

        this.lines = lines.ToArray();
    }

    /// <summary>
    /// Alpha is dropped; for example, (255,0,0) gives "0xFF0000".
    /// </summary>
    public string ColorToHex(Color32 color)
    {
        return "0x" + color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    /// <summary>
    /// Strips the "0x" prefix and needs at least six hex digits; alpha is always 255.
    /// </summary>
    public Color HexToColor(string hex)
    {
        if (hex.StartsWith("0x"))
            hex = hex.Replace("0x", string.Empty);

        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }
}

/// <summary>
/// One pay line: its 1-based id, a row index per reel column in points, its colour, an optional
/// sprite and the renderer created for it.
/// </summary>
[System.Serializable]
public class LineInfo
{
    public int id;
    public Color color = Color.white;
    public int[] points = new int[5];
    public Sprite sprite;
    public UILineRenderer lineObject;
}
