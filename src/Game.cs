using UnityEngine;

/// <summary>
/// Kept across scenes: logs in through GameServer at start, fills the player and opens the lobby;
/// it remembers the game being played and loads scenes.
/// </summary>
public class Game : MonoBehaviour
{
    public static bool debug = false;
    public static Game current;

    public GameInfo currentGame;
    public Vector3 currentGameLobbyScrollPosition;
    public Font defaultFont;

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // A player with no stored session is made anew; otherwise the stored one logs in.
        string url = string.IsNullOrEmpty(GameServer.current.skey) ? "users/new" : "users/login";
        GameServer.current.Request(url, "POST", null, OnLogin);
    }

    void OnLogin(RequestData req)
    {
        Player.UpdatePlayer(req.Result.ToJSON("player"));
        PlayerPrefs.SetString("AUTH_SECRET", req.Result.ToJSON("user").ToString("auth_secret"));
        PlayerPrefs.Save();
        EventAggregator.CallEvent(ESlotEvent.SlotEventPlayerReinited);
        LoadScene("lobby");
    }

    public void LoadGame(GameInfo info)
    {
        currentGame = info;
        LoadScene("slot");
    }

    public void LoadScene(string name)
    {
        Application.LoadLevel(name);
    }
}
