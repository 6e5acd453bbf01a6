// Stand-in for UnityEngine.Networking: UnityWebRequest as real HTTP. A request to any *.example host
// goes to the stand-in server at Settings.ServerAddress, path and query kept. The frame after a
// request is sent waits for its answer, so runs repeat. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public enum AudioType { UNKNOWN, MPEG, WAV, OGGVORBIS }
}

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection { }

    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public byte[] data { get { return bytes; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class DownloadHandlerAudioClip : DownloadHandler
    {
        internal string url;
        public static AudioClip GetContent(UnityWebRequest www)
        {
            var name = new Uri(www.url).Segments;
            // This gives an empty clip named after the last path segment without its extension,
            // for example "hit" from a URL ending in /sfx/hit.wav. Unity decodes the downloaded
            // audio.
            return new AudioClip { name = System.IO.Path.GetFileNameWithoutExtension(name[name.Length - 1]) };
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAudioClip { url = uri } };
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        static readonly HttpClient client = new HttpClient();

        public string url;
        public string method;
        public int timeout;
        public DownloadHandler downloadHandler = new DownloadHandler();
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone { get { return task != null && task.IsCompleted; } }
        WWWForm form;
        Task task;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Post(string uri, WWWForm form) { return new UnityWebRequest(uri, "POST") { form = form }; }

        /// <summary>The address the request really goes to: *.example hosts are the stand-in server.</summary>
        public static string Route(string url)
        {
            var u = new Uri(url);
            if (!u.Host.EndsWith(".example")) return url;
            return Settings.ServerAddress.TrimEnd('/') + u.PathAndQuery;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            task = Task.Run(Send);
            Runtime.Track(task);
            return new UnityWebRequestAsyncOperation { doneCheck = () => isDone };
        }

        async Task Send()
        {
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method), Route(url));
                if (form != null) msg.Content = new FormUrlEncodedContent(form.fields);
                // A timeout of 0 or less waits 30 seconds here. In Unity, a timeout of 0 means no
                // limit.
                using (var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30)))
                using (var resp = await client.SendAsync(msg, cts.Token))
                {
                    downloadHandler.bytes = await resp.Content.ReadAsByteArrayAsync();
                    if (resp.IsSuccessStatusCode) result = Result.Success;
                    else { result = Result.ProtocolError; error = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase; }
                }
            }
            catch (Exception e)
            {
                result = Result.ConnectionError;
                error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
            }
        }

        public void Dispose() { }
    }
}
