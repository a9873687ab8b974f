/// <summary>
/// One entry of the server's game list.
/// </summary>
public class GameInfo
{
    public int id;
    public string name;
    public bool unlocked;
    public bool built_in;
    public string loadUrl;

    /// <summary>
    /// game_id reads the same value as id.
    /// </summary>
    public int game_id
    {
        get { return id; }
    }

    /// <summary>
    /// A missing key reads as 0, false or the empty string through JSON's defaults.
    /// </summary>
    public GameInfo(JSON json)
    {
        id = json.ToInt("id");
        name = json.ToString("name");
        unlocked = json.ToBoolean("unlocked");
        built_in = json.ToBoolean("built_in");
        loadUrl = json.ToString("loadUrl");
    }
}
