/*
 * Holds the six player save slots and the course catalog as static state shared by every scene.
 * LoadAll reads the slots once through SaveGame and pads any missing parts. Each player and
 * homework accessor calls LoadAll first, so the first use anywhere triggers loading. The homework
 * helpers act on the slot named by usePlayer, except DeleteHomework, which takes the slot as an
 * argument, and none of them writes to disk. Catalog lookups scan the lists DemoRegister assigns
 * and return null while those lists are unset.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGameFree;

/// <summary>
/// 主要資料：六個玩家的存檔(名字、年級、課本版本、功課表)與課程目錄。
/// 存檔只在第一次 LoadAll 時從檔案讀入，之後各場景共用同一份資料，
/// 所以 HomeWork 手上的功課項目和這裡改的是同一批物件；每次修改後都要 SaveAll。
/// </summary>
public static class MainData
{
    const int MaxPlayer = 6;   //玩家數

    [Serializable]
    public class HomeworkList
    {
        public List<Data_HomeworkItem> items = new List<Data_HomeworkItem>();   //舊的在前
    }

    [Serializable]
    public class SaveData
    {
        public List<string> usePlayerName = new List<string>();
        /// <summary>
        /// GetClassYearID subtracts 3 to get the semester, so 4 maps to 1 and 15 maps to 12.
        /// </summary>
        public List<int> useYearsType = new List<int>();            //-1 空位；0~3 學齡前；4~15 一上~六下
        /// <summary>
        /// GetNowUserTeachingType reads the character at index subject-1; for example, "01200"
        /// gives version 1 for math.
        /// </summary>
        public List<string> useTeachingType = new List<string>();   //五碼，依序 國語 數學 生活 自然 社會；'N' 無，'0'~'2' 版本
        public List<HomeworkList> homeworkLists = new List<HomeworkList>();
    }

    /// <summary>
    /// Not range-checked here; each accessor indexes the slot lists with it directly.
    /// </summary>
    public static int usePlayer;        //目前使用的玩家 0~5
    public static SaveData savedata;    //null 表示尚未載入

    //課程目錄，DemoRegister 登入時從 BuildData 資料檔設定
    public static List<Data_ClassContent> data_class;
    /// <summary>
    /// Unlike the save data, these stay null until assigned, and each lookup below returns null
    /// while they are.
    /// </summary>
    public static List<BuildData_CourseGroup.CourseGroup> data_groups;
    public static List<BuildData_ListTitle.TitleList> data_titlelist;
    public static List<BuildData_GameList.GameList> data_gamelist;

    #region 存讀檔
    /// <summary>
    /// 讀入玩家存檔；已經讀過就沿用記憶體裡的那份(把 savedata 設成 null 可重讀)。
    /// 課程目錄不在這裡載入，由 DemoRegister 設定。
    /// </summary>
    public static void LoadAll()
    {
        // Returning early stops the file from replacing the in-memory slots, which scenes edit
        // directly.
        if (savedata != null) return;
        // A missing key yields a fresh SaveData, which FillSlots then pads.
        savedata = SaveGame.Load<SaveData>("MainData_savedata", new SaveData());
        usePlayer = SaveGame.Load<int>("MainData_usePlayer", 0);
        FillSlots();
    }

    public static void SaveAll()
    {
        // Loading first ensures a null savedata is never written.
        if (savedata == null) LoadAll();
        SaveGame.Save<SaveData>("MainData_savedata", savedata);
        SaveGame.Save<int>("MainData_usePlayer", usePlayer);
    }

    //新存檔(或缺欄位的舊存檔)補滿六個空位：年級 -1、名字空白、版本 "00000"、功課表空
    static void FillSlots()
    {
        // An older save may lack a list entirely, so each list is created before padding.
        if (savedata.usePlayerName == null) savedata.usePlayerName = new List<string>();
        if (savedata.useYearsType == null) savedata.useYearsType = new List<int>();
        if (savedata.useTeachingType == null) savedata.useTeachingType = new List<string>();
        if (savedata.homeworkLists == null) savedata.homeworkLists = new List<HomeworkList>();
        while (savedata.usePlayerName.Count < MaxPlayer) savedata.usePlayerName.Add("");
        while (savedata.useYearsType.Count < MaxPlayer) savedata.useYearsType.Add(-1);
        while (savedata.useTeachingType.Count < MaxPlayer) savedata.useTeachingType.Add("00000");
        while (savedata.homeworkLists.Count < MaxPlayer) savedata.homeworkLists.Add(new HomeworkList());
        // Padding only appends, so null entries already inside the list are replaced here.
        for (int i = 0; i < MaxPlayer; i++)
        {
            if (savedata.homeworkLists[i] == null) savedata.homeworkLists[i] = new HomeworkList();
            if (savedata.homeworkLists[i].items == null) savedata.homeworkLists[i].items = new List<Data_HomeworkItem>();
        }
    }
    #endregion

    #region 功課表
    static List<Data_HomeworkItem> NowItems()
    {
        LoadAll();
        // Throws if usePlayer is outside the slots the list holds.
        return savedata.homeworkLists[usePlayer].items;
    }

    //目前玩家是否有這個功課
    public static bool SearchHomework(string id)
    {
        // Exact, case-sensitive match, so an id with a suffix such as video counts as a different
        // homework.
        foreach (Data_HomeworkItem item in NowItems())
        {
            if (item.id == id) return true;
        }
        return false;
    }

    /// <summary>
    /// 幫目前玩家加一筆功課(加在最後)。沒給標題時用課程目錄裡的標題；已經有了就不重複加。
    /// </summary>
    public static void CreateHomework(string id, string firstname, string lastname, string title = null)
    {
        // A duplicate id is silently ignored, which keeps each id at most once per player.
        if (SearchHomework(id)) return;
        // Only null triggers the catalog lookup, and an empty string is stored as given. For
        // example, passing no title for a course missing from data_class stores an empty title.
        if (title == null)
        {
            Data_ClassContent content = GetCourseContent(id);
            title = (content != null) ? content.title : "";
        }
        Data_HomeworkItem item = new Data_HomeworkItem();
        item.id = id;
        item.firstname = firstname;
        item.lastname = lastname;
        item.title = title;
        // Appended last so the list stays oldest first; nothing is saved until SaveAll.
        NowItems().Add(item);
    }

    public static void DeleteHomework(int player, string id)
    {
        LoadAll();
        // Works on the given player rather than usePlayer and removes every item with that id; an
        // unknown id changes nothing.
        savedata.homeworkLists[player].items.RemoveAll(item => item.id == id);
    }

    //完成功課：等回到功課表時蓋章
    public static void SetHomeworkDone(string id)
    {
        // Both flags are set so the homework counts as done and the stamp still plays; an id that
        // is not in the list is ignored.
        foreach (Data_HomeworkItem item in NowItems())
        {
            if (item.id == id)
            {
                item.finish = true;
                item.finishAnimation = true;
            }
        }
    }

    //蓋章動畫已播
    public static void SetHomeworkAnimationDone(string id)
    {
        foreach (Data_HomeworkItem item in NowItems())
        {
            // Only the pending-stamp flag is cleared; finish stays true.
            if (item.id == id) item.finishAnimation = false;
        }
    }
    #endregion

    #region 課程目錄
    //課程群組的課程代號，查無此群組回傳 null
    public static List<string> GetCourseGroup(string code)
    {
        if (data_groups == null) return null;
        foreach (BuildData_CourseGroup.CourseGroup group in data_groups)
        {
            // The first group with an equal ID wins, and the catalog's own list is returned.
            if (group.ID == code) return group.courses;
        }
        return null;
    }

    //課程內容，查無此課程回傳 null
    public static Data_ClassContent GetCourseContent(string courseId)
    {
        if (data_class == null) return null;
        foreach (Data_ClassContent content in data_class)
        {
            if (content.Id == courseId) return content;
        }
        return null;
    }

    //群組的標題列表，查無回傳 null
    public static List<string> GetTitleList(string groupCode)
    {
        if (data_titlelist == null) return null;
        foreach (BuildData_ListTitle.TitleList list in data_titlelist)
        {
            if (list.ID == groupCode) return list.titles;
        }
        return null;
    }

    /// <summary>
    /// 科目(1國語 2數學 3生活 4自然 5社會)、版本(1~3)、學期(1~12)的標題列表，
    /// 和群組 "p"+科目+版本+學期兩碼 對齊。呼叫端直接取 Count，所以查無時回傳空列表。
    /// </summary>
    public static List<string> GetTitleList(int subject, int type, int halfYear)
    {
        // For example, subject 1, type 2 and halfYear 3 build "p1203".
        List<string> titles = GetTitleList("p" + subject + type + halfYear.ToString().PadLeft(2, '0'));
        return (titles != null) ? titles : new List<string>();
    }

    /// <summary>
    /// 目前玩家這個科目的班級代號 "p"+科目+版本(1~3)+學期兩碼，例如 "p2103"。
    /// 學齡前(學期 ≤ 0)比照 A17 用一上、第一版。科目不在 1~5 回傳 null。
    /// </summary>
    public static string GetClassYearID(int subject)
    {
        if (subject < 1 || subject > 5) return null;
        LoadAll();
        // Grade 4 gives 1 and grade 15 gives 12; grades 0 to 3, and the empty-slot value -1, give
        // 0 or less.
        int halfYear = GetNowUserYear() - 3;
        int type;
        // Preschool grades and empty slots both land here and use version 1, semester 1.
        if (halfYear <= 0)
        {
            halfYear = 1;
            type = 1;
        }
        else
        {
            // Stored versions 0 to 2 become 1 to 3; for example, grade 6 with "01200" and subject
            // 2 gives "p2203".
            type = GetNowUserTeachingType(subject - 1) + 1;
        }
        return "p" + subject + type + halfYear.ToString().PadLeft(2, '0');
    }
    #endregion

    #region 目前玩家
    //目前玩家這個科目(0國語~4社會)的版本 0~2；'N' 或其他字元當作 0
    public static int GetNowUserTeachingType(int subjectIdx)
    {
        LoadAll();
        // Throws when the player's string is shorter than subjectIdx + 1.
        char c = savedata.useTeachingType[usePlayer][subjectIdx];
        return (c >= '0' && c <= '2') ? c - '0' : 0;
    }

    public static int GetNowUserYear()
    {
        LoadAll();
        return savedata.useYearsType[usePlayer];
    }

    public static string GetNowUserName()
    {
        LoadAll();
        return savedata.usePlayerName[usePlayer];
    }
    #endregion
}
