/*
 * Keeps a usage log under one SaveGame key. Every call reads the whole history from disk, changes
 * it and writes it back, with no copy kept in memory.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGameFree;

/// <summary>
/// 使用歷程：記下每次進入的課程或遊戲(館別/子館/標題…)與累計遊玩分鐘，存在 "UsageHistory"。
/// </summary>
public static class UpdateUsageHistory
{
    [Serializable]
    public class UsageHistory
    {
        public int playtime;                                //最後記錄的累計分鐘
        public List<string> records = new List<string>();   //"yyyy/MM/dd HH:mm:ss 館別/子館/標題"
    }

    static UsageHistory Load()
    {
        UsageHistory history = SaveGame.Load<UsageHistory>("UsageHistory", new UsageHistory());
        // Guards a save whose record list came back null, so the Add call in UpdateData cannot
        // fail.
        if (history.records == null) history.records = new List<string>();
        return history;
    }

    //記錄一次使用，path 例如 { "小學館", "數學館", 標題, 學期, 版本 }
    public static void UpdateData(string[] path)
    {
        UsageHistory history = Load();
        // Each record is a local time stamp, a space, then the path joined by slashes; for
        // example, { "A", "B", "C" } ends in "A/B/C".
        history.records.Add(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " " + string.Join("/", path));
        SaveGame.Save<UsageHistory>("UsageHistory", history);
    }

    //記錄累計遊玩分鐘
    public static void UpdateTime(int minutes)
    {
        UsageHistory history = Load();
        // Overwrites only the minutes; the records are written back unchanged.
        history.playtime = minutes;
        SaveGame.Save<UsageHistory>("UsageHistory", history);
    }
}
