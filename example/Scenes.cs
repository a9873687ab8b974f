using UnityEngine;

/// <summary>
/// The scenes Unity would load from scene files, registered by name.
/// </summary>
public static class Scenes
{
    public const string First = "start";

    /// <summary>
    /// Set by --remote: the game server's address; the offline server answers otherwise.
    /// </summary>
    public static string remoteHost;

    public static void Register()
    {
        EngineLoop.RegisterScene("start", StartScene);
        EngineLoop.RegisterScene("lobby", LobbyScene.Build);
        EngineLoop.RegisterScene("museum", MuseumScene.Build);
        EngineLoop.RegisterScene("slot", SlotScene.Build);
    }

    /// <summary>
    /// The objects kept for the whole run: the server queue, the sounds and the game, which logs in.
    /// </summary>
    static void StartScene()
    {
        GameObject server = Build.Inactive("GameServer", null);
        GameServer gs = server.AddComponent<GameServer>();
        gs.isLocal = remoteHost == null;
        if (remoteHost != null)
        {
            gs.debug = remoteHost;
            gs.debug_domain = remoteHost.TrimEnd('/');
        }
        server.SetActive(true);
        // Made before the game, whose login leaves this scene, so its Start keeps it first.
        SoundManager sounds = Build.Make<SoundManager>("SoundManager", null);
        foreach (System.Reflection.FieldInfo f in typeof(SoundManager).GetFields())
            if (f.FieldType == typeof(AudioClip))
                f.SetValue(sounds, Build.Clip(f.Name));
        Build.Make<Game>("Game", null).defaultFont = new Font("DefaultFont");
    }
}
