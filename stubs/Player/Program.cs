// The host program's start: plays the Unity player's part for the game's scripts (stand-in).
// Usage: Player [scene key]   then typed commands on standard input (see Host.Execute).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        var host = new Host();
        host.Start(args.Length > 0 ? args[0] : SceneTable.LaunchScene);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null)
        {
            foreach (var l in host.Execute(line)) Console.WriteLine(l);
        }
        return 0;
    }
}
