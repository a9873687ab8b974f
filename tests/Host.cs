using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the example does, on fresh PlayerPrefs, and types commands into it.
/// </summary>
static class Host
{
    public static void Start(string scene = Scenes.First, string remote = null)
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "slots-tests", Guid.NewGuid().ToString("N"));
        GameServer.ResetSession();
        UnityEngine.Random.InitState(1);
        Scenes.remoteHost = remote;
        Scenes.Register();
        Application.LoadLevel(scene);
    }

    /// <summary>
    /// Starts, logs in and runs until the lobby is open.
    /// </summary>
    public static void Lobby()
    {
        Start();
        EngineLoop.RunUntil(() => Application.loadedLevelName == "lobby", 5f);
        EngineLoop.Step();
    }

    public static string Do(params string[] commands)
    {
        var output = new StringWriter();
        foreach (string command in commands)
            Commands.Execute(command, output);
        return output.ToString();
    }

    /// <summary>
    /// A request as the program makes it; the offline server answers at once.
    /// </summary>
    public static JSON Ask(string url, params (string key, object value)[] parameters)
    {
        JSON answer = null;
        var data = new System.Collections.Generic.Dictionary<string, object>();
        foreach (var p in parameters)
            data[p.key] = p.value;
        GameServer.current.Request(url, "POST", data, r => answer = r.Result);
        return answer;
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
