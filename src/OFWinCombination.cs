/// <summary>
/// One paying line: pos holds, per matched reel, the row of the line's pivot.
/// </summary>
public class OFWinCombination
{
    public int line;
    public int symbol;
    public int[][] pos;
    public float win;

    public JSON ToJSON()
    {
        var json = new JSON();
        json.fields.Add("line", line);
        json.fields.Add("symbol", symbol);
        json.fields.Add("pos", pos);
        json.fields.Add("win", win);
        return json;
    }
}
