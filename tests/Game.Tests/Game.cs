// Test helpers: a fresh player and the server stand-in for each test, driven as the host drives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A per-test fixture. Each instance resets the game's statics, gives the test its own save folder
/// and server port, and, on Dispose, fails the test if the runtime recorded any exception.
/// </summary>
public class Game : IDisposable
{
    /// <summary>
    /// A snapshot of the assembly's writable statics, taken by the first Game built in the process
    /// and written back by every later one. The assembly disables test parallelization, because all
    /// tests share these fields.
    /// </summary>
    static Dictionary<FieldInfo, object> initialStatics;
    public readonly Host Host = new Host();
    public GameServer Server;
    /// <summary>
    /// Each instance gets its own folder under the temp path, named with a 32-digit "N" Guid.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>A fresh start: the game's statics as at launch, an empty save folder, the server running.</summary>
    public Game(bool server = true)
    {
        // Statics are restored first, because the restore would otherwise overwrite the DataPath
        // and ServerAddress set just after.
        RestoreStatics();
        Settings.DataPath = data;
        int port = FreePort();
        Settings.ServerAddress = "http://127.0.0.1:" + port;
        Runtime.Output = null;
        // HallTests pass server: false, so Server stays null there. Dispose uses ?. for that case.
        if (server) { Server = new GameServer(port); Server.Start(); }
    }

    /// <summary>
    /// Port 0 lets the system pick a free loopback port. The listener is stopped so that GameServer
    /// can bind the same number.
    /// </summary>
    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// The scan covers every non-generic-definition type in DemoRegister's assembly and skips
    /// const, readonly, and names containing '&lt;'. Only the field values are put back: a restored
    /// reference is the same object, so changes made inside a list or object it points to stay.
    /// </summary>
    static void RestoreStatics()
    {
        var fields = typeof(DemoRegister).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.Name.Contains("<"));
        if (initialStatics == null) initialStatics = fields.ToDictionary(f => f, f => f.GetValue(null));
        else foreach (var kv in initialStatics) kv.Key.SetValue(null, kv.Value);
    }

    public Game Open(string scene) { Host.Start(scene); return this; }
    public void Do(string command) { Host.Execute(command); }
    public void Wait(float seconds) { Runtime.Run(seconds); }
    public bool Until(Func<bool> condition, float seconds = 10f) { return Runtime.RunUntil(condition, seconds); }
    /// <summary>
    /// Throws when no such component exists, so a test fails at once instead of on a null.
    /// </summary>
    public T Get<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault() ?? throw new InvalidOperationException("no " + typeof(T).Name); }
    public static GameObject Find(string name) { return Host.FindObject(name); }
    /// <summary>
    /// Uses activeInHierarchy, so an object under a hidden parent counts as not shown.
    /// </summary>
    public static bool Shown(string name) { var g = Find(name); return g != null && g.activeInHierarchy; }
    public static IReadOnlyList<string> Lines { get { return Runtime.Lines; } }

    /// <summary>
    /// The exception check runs in Dispose, so a test fails even when all its asserts passed.
    /// IOException on delete is ignored. A game from ExamTests' Restart deletes only its own unused
    /// folder, while the first game deletes the shared one.
    /// </summary>
    public void Dispose()
    {
        Assert.Empty(Runtime.Exceptions);
        Server?.Stop();
        try { Directory.Delete(data, true); } catch (IOException) { }
    }
}
