// Stand-in for the game's servers on *.example hosts, run as its own program: not the real services.
using System;
using System.Threading;

public static class Program
{
    /// <summary>Port from args[0], else GAME_SERVER_PORT, else 8765; runs until the process is killed.</summary>
    public static void Main(string[] args)
    {
        int port = 8765;
        string text = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(text) && !int.TryParse(text, out port))
        {
            Console.Error.WriteLine("bad port: " + text);
            Environment.Exit(2);
        }
        var server = new GameServer(port);
        server.Start();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Stop();
        Console.WriteLine("server on http://127.0.0.1:" + server.Port + "/");
        Thread.Sleep(Timeout.Infinite);
    }
}
