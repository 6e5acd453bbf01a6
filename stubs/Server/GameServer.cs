// Stand-in for the game's servers on *.example hosts (portal, ranking, media downloads): one small
// HTTP server on 127.0.0.1 that routes by path only. Not the real services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

/// <summary>
/// The server stand-in. State (registered devices, issued codes, ranks) lives in memory for the
/// life of the object. Requests are handled on background threads, one at a time under a lock.
/// </summary>
public class GameServer
{
    const string PortalApp = "/TORDEVEL/CEO/app/";
    const string RankingBase = "/UKEG2403/";

    readonly object gate = new object();
    readonly Portal portal = new Portal();
    readonly Ranking ranking = new Ranking();
    HttpListener listener;
    Thread acceptThread;

    public GameServer(int port)
    {
        Port = port;
    }

    public int Port { get; }

    /// <summary>Binds http://127.0.0.1:Port/ and starts answering; throws if the port is taken.</summary>
    public void Start()
    {
        if (listener != null) return;
        listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        listener.Start();
        var l = listener;
        acceptThread = new Thread(() => AcceptLoop(l)) { IsBackground = true, Name = "GameServer" };
        acceptThread.Start();
    }

    /// <summary>Stops answering and releases the port.</summary>
    public void Stop()
    {
        var l = listener;
        if (l == null) return;
        listener = null;
        try { l.Stop(); l.Close(); } catch (Exception) { }
        acceptThread?.Join(2000);
        acceptThread = null;
    }

    /// <summary>The last SMS code issued for this phone by phone.php, or null if none.</summary>
    public string IssuedCode(string phone)
    {
        lock (gate) return portal.IssuedCode(phone);
    }

    void AcceptLoop(HttpListener l)
    {
        while (l.IsListening)
        {
            HttpListenerContext context;
            try { context = l.GetContext(); }
            catch (Exception) { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(context));
        }
    }

    void Handle(HttpListenerContext context)
    {
        try
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath;
            Dictionary<string, string> fields = Forms.Read(request);
            Reply reply;
            lock (gate) reply = Route(request.HttpMethod, path, fields);
            var response = context.Response;
            response.StatusCode = reply.Status;
            response.ContentType = reply.ContentType;
            response.ContentLength64 = reply.Body.Length;
            response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
            response.Close();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("request failed: " + e.Message);
            try { context.Response.Abort(); } catch (Exception) { }
        }
    }

    Reply Route(string method, string path, Dictionary<string, string> f)
    {
        if (path.StartsWith(PortalApp, StringComparison.OrdinalIgnoreCase))
        {
            switch (path.Substring(PortalApp.Length).ToLowerInvariant())
            {
                case "login3.php": return Reply.Text(portal.Login(Get(f, "device")));
                case "active.php": return Reply.Text(portal.Activate());
                case "phone.php": return Reply.Text(portal.Phone(Get(f, "phone")));
                case "info.php": return Reply.Text(portal.Info(f));
                case "getpost.php": return Reply.Text(portal.Announcement());
            }
        }
        else if (path.StartsWith(RankingBase, StringComparison.OrdinalIgnoreCase))
        {
            switch (path.Substring(RankingBase.Length).ToLowerInvariant())
            {
                case "set.asp":
                    string error = ranking.Add(f);
                    return error == null ? Reply.Text("OK") : Reply.Text(error, 400);
                case "get.asp":
                    return Reply.Text(ranking.List(Get(f, "naproduct"), Get(f, "unit")));
            }
        }
        if ((method == "GET" || method == "HEAD") && IsAudio(path))
            return new Reply { Status = 200, ContentType = "audio/wav", Body = BlankClip.Wav };
        return Reply.Text("not found", 404);
    }

    static bool IsAudio(string path)
    {
        string ext = Path.GetExtension(path).ToLowerInvariant();
        return ext == ".mp3" || ext == ".wav" || ext == ".ogg";
    }

    static string Get(Dictionary<string, string> f, string key)
    {
        return f.TryGetValue(key, out string v) ? v : "";
    }

    class Reply
    {
        public int Status;
        public string ContentType;
        public byte[] Body;

        public static Reply Text(string text, int status = 200)
        {
            return new Reply { Status = status, ContentType = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
        }
    }
}
