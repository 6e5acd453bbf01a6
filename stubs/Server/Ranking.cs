// Stand-in for the game's ranking server (http://ranking.example/UKEG2403, set.asp and get.asp):
// not the real service. Ranks are kept in memory per product and unit.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>Rank store; GameServer calls it under its lock. Replies follow KP_MainData.postRankData.</summary>
class Ranking
{
    class Entry
    {
        public int Role;
        public string Name;
        public int Count;
        public int Score;
    }

    readonly Dictionary<string, List<Entry>> boards = new Dictionary<string, List<Entry>>(StringComparer.Ordinal);

    /// <summary>set.asp: naproduct, unit, role, na, no, score (DataUpdateDownload.Upload). Returns an error text or null.</summary>
    public string Add(Dictionary<string, string> f)
    {
        if (!f.TryGetValue("na", out string name)) return "error: missing na";
        if (!TryInt(f, "role", out int role) || !TryInt(f, "no", out int count) || !TryInt(f, "score", out int score))
            return "error: role, no and score must be integers";
        // postRankData splits on ',' and '\n', so a name holding either would break every later read.
        name = new string(name.Where(c => c != ',' && c != '\n' && c != '\r').ToArray());
        string key = Key(Value(f, "naproduct"), Value(f, "unit"));
        if (!boards.TryGetValue(key, out var board)) boards[key] = board = new List<Entry>();
        board.Add(new Entry { Role = role, Name = name, Count = count, Score = score });
        return null;
    }

    /// <summary>get.asp: lines "role,name,count,score" joined by '\n', highest score first (ties keep
    /// upload order), no header and no trailing newline.</summary>
    public string List(string product, string unit)
    {
        if (!boards.TryGetValue(Key(product, unit), out var board)) return "";
        var text = new StringBuilder();
        foreach (var e in board.OrderByDescending(e => e.Score))
        {
            if (text.Length > 0) text.Append('\n');
            text.Append(e.Role).Append(',').Append(e.Name).Append(',').Append(e.Count).Append(',').Append(e.Score);
        }
        return text.ToString();
    }

    static string Key(string product, string unit)
    {
        return product.ToLowerInvariant() + "/" + unit;
    }

    static string Value(Dictionary<string, string> f, string key)
    {
        return f.TryGetValue(key, out string v) ? v : "";
    }

    static bool TryInt(Dictionary<string, string> f, string key, out int value)
    {
        value = 0;
        return f.TryGetValue(key, out string v) && int.TryParse(v.Trim(), out value);
    }
}
