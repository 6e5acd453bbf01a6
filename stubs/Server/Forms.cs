// Stand-in for the game's servers: reads the fields of a request (query string, then an
// application/x-www-form-urlencoded or multipart/form-data body) the way PHP/ASP would. Not the real services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

static class Forms
{
    /// <summary>Query fields, overridden by body fields of the same name.</summary>
    public static Dictionary<string, string> Read(HttpListenerRequest request)
    {
        var fields = new Dictionary<string, string>(StringComparer.Ordinal);
        ParseUrlEncoded(request.Url.Query.TrimStart('?'), fields);
        if (!request.HasEntityBody) return fields;
        byte[] body;
        using (var ms = new MemoryStream())
        {
            request.InputStream.CopyTo(ms);
            body = ms.ToArray();
        }
        string type = request.ContentType ?? "";
        if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
            ParseMultipart(body, type, fields);
        else
            ParseUrlEncoded(Encoding.UTF8.GetString(body), fields);
        return fields;
    }

    static void ParseUrlEncoded(string text, Dictionary<string, string> fields)
    {
        foreach (string pair in text.Split('&'))
        {
            if (pair.Length == 0) continue;
            int eq = pair.IndexOf('=');
            string key = eq < 0 ? pair : pair.Substring(0, eq);
            string value = eq < 0 ? "" : pair.Substring(eq + 1);
            fields[Decode(key)] = Decode(value);
        }
    }

    static string Decode(string s)
    {
        return WebUtility.UrlDecode(s);
    }

    /// <summary>Splits the body on the boundary; each part's name comes from Content-Disposition.</summary>
    static void ParseMultipart(byte[] body, string contentType, Dictionary<string, string> fields)
    {
        string boundary = null;
        foreach (string p in contentType.Split(';'))
        {
            string t = p.Trim();
            if (t.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))
                boundary = t.Substring(9).Trim('"');
        }
        if (string.IsNullOrEmpty(boundary)) return;
        // Latin-1 keeps one char per byte, so the values can be turned back into UTF-8 bytes.
        string text = Encoding.Latin1.GetString(body);
        foreach (string part in text.Split("--" + boundary))
        {
            int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            if (split < 0) continue;
            string headers = part.Substring(0, split);
            int n = headers.IndexOf("name=\"", StringComparison.OrdinalIgnoreCase);
            if (n < 0) continue;
            int end = headers.IndexOf('"', n + 6);
            if (end < 0) continue;
            string name = headers.Substring(n + 6, end - n - 6);
            string value = part.Substring(split + 4);
            if (value.EndsWith("\r\n", StringComparison.Ordinal)) value = value.Substring(0, value.Length - 2);
            fields[name] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
        }
    }
}
