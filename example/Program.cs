using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part. It loads the first scene, runs frames in real time and turns
/// each typed line into the input NGUI would send (see Commands).
///   --remote [URL]  talk to a game server at URL instead of the offline server; with no URL, the
///                   game-server stand-in is started on 127.0.0.1 and used
///   --serve PORT    only run the game-server stand-in on 127.0.0.1:PORT
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--serve")
            {
                StubGameServer alone = new StubGameServer(int.Parse(args[i + 1]));
                Console.WriteLine("game-server stand-in at " + alone.url + " (Enter stops it)");
                Console.ReadLine();
                alone.Stop();
                return;
            }
            if (args[i] == "--remote")
            {
                bool url = i + 1 < args.Length && !args[i + 1].StartsWith("--");
                if (!url)
                    Commands.server = new StubGameServer();
                Scenes.remoteHost = url ? args[i + 1] : Commands.server.url;
                Console.WriteLine("remote mode: " + Scenes.remoteHost);
            }
        }
        Scenes.Register();
        Application.LoadLevel(Scenes.First);

        var input = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
                input.Add(line);
            input.CompleteAdding();
        }) { IsBackground = true }.Start();

        string next;
        while (!input.IsCompleted)
        {
            if (input.TryTake(out next))
            {
                if (!Commands.Execute(next, Console.Out))
                    break;
            }
            else
            {
                EngineLoop.Step();
                Thread.Sleep(16);
            }
        }
        if (Commands.server != null)
            Commands.server.Stop();
    }
}
