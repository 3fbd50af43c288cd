// Stands in for the game's servers: starts the patch server (HTTP) and the game server (TCP) on 127.0.0.1.
using System;
using System.Threading;

/*
 * dotnet run --project stubs/Servers -- [--patch-port N] [--game-port N] [--root DIR] [--scenario FILE]
 * runs both servers until killed (defaults: 8080, 9000 as connection.xml says, 002_Assets/Data from the
 * checkout's root, no scenario). Tests and the example call Servers.Start/Stop in-process instead.
 */
public static class Servers
{
    public const string Host = "127.0.0.1";
    public const int DefaultPatchPort = 8080;
    public const int DefaultGamePort = 9000;
    const string Usage = "usage: Servers [--patch-port N] [--game-port N] [--root DIR] [--scenario FILE]";

    static PatchServer s_PatchServer;
    static GameServer s_GameServer;

    public static GameServer Game { get { return s_GameServer; } }

    // patchRoot: the folder the patch server serves from; scenarioPath: the game server's replies (null: none)
    public static void Start(int patchPort, string patchRoot, int gamePort, string scenarioPath)
    {
        Stop();
        s_GameServer = GameServer.Start(Host, gamePort, scenarioPath);
        s_PatchServer = PatchServer.Start(Host, patchPort, patchRoot);
    }

    public static void Stop()
    {
        if (s_PatchServer != null)
        {
            s_PatchServer.Stop();
            s_PatchServer = null;
        }
        if (s_GameServer != null)
        {
            s_GameServer.Stop();
            s_GameServer = null;
        }
    }

    public static int Main(string[] args)
    {
        int patchPort = DefaultPatchPort;
        int gamePort = DefaultGamePort;
        string root = "002_Assets/Data";
        string scenario = null;
        for (int i = 0; i < args.Length; i += 2)
        {
            switch (i + 1 < args.Length ? args[i] : "")
            {
                case "--patch-port": patchPort = int.Parse(args[i + 1]); break;
                case "--game-port": gamePort = int.Parse(args[i + 1]); break;
                case "--root": root = args[i + 1]; break;
                case "--scenario": scenario = args[i + 1]; break;
                default:
                    Console.Error.WriteLine(Usage);
                    return 2;
            }
        }

        Start(patchPort, root, gamePort, scenario);
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
