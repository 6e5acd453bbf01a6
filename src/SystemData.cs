/*
 * Process-wide system state. The licence and device fields set from server replies live only in
 * memory, while the settings object and the accumulated play minutes are saved under two separate
 * SaveGame keys. LoadSystem reads the settings once and SaveSystem writes them back. LoadTime and
 * SaveTime handle the minutes independently of the settings.
 */
using System;
using BayatGames.SaveGameFree;

/// <summary>
/// 系統資料：授權與裝置檢查的結果、體驗限制、設定(遊戲開關與密碼)。
/// 授權相關的欄位只由 DemoRegister 依伺服器回覆設定；deviceCheckState 要等伺服器通過才會是 -1。
/// </summary>
public static class SystemData
{
    [Serializable]
    public class SaveData
    {
        /// <summary>
        /// These defaults are what a first run gets, because a missing key loads a fresh SaveData.
        /// </summary>
        public bool canPlayGames = true;    //遊樂園開關
        public string password = "0000";    //設定頁密碼，隱藏重置也是回到 0000
        public bool passwordLock;           //進設定頁要先輸入密碼
    }

    public static string version = "1.0.0";                    //程式版本，登入檢查時送出
    public static string mainURL = "https://portal.example/";   //入口網站
    public static int deviceCheckState = 0;                     //-1 = 伺服器已通過這台裝置
    public static bool exhibitMode;                             //展示機
    public static string useLimit = "";                         //使用期限 yyyyMMdd，空白 = 體驗版
    public static int playtime;                                 //體驗版累計遊玩分鐘
    public static bool demo_timeout;                            //體驗已到期
    public static string demo_name = "";                        //經銷聯絡人
    public static string demo_phone = "";                       //經銷電話
    public static string md5 = "";                              //更新程式用的代碼
    public static string server_post = "";                      //公告內容
    public static bool demoplus;
    public static string server_version = "";
    public static bool forceUpdate;
    public static string deviceID = "";
    public static bool homeworkSystem;                          //從功課表進入課程
    public static bool eyeSystem;                               //護眼休息中
    public static SaveData savedata;                            //null 表示尚未載入

    /// <summary>
    /// 讀入設定；已經讀過就沿用記憶體裡的那份(把 savedata 設成 null 可重讀)。
    /// </summary>
    public static void LoadSystem()
    {
        // The early return keeps edits made after loading from being overwritten by the file.
        if (savedata != null) return;
        savedata = SaveGame.Load<SaveData>("SystemData_savedata", new SaveData());
    }

    public static void SaveSystem()
    {
        // Loading first avoids writing null; if nothing had been loaded, the file's own values are
        // written back.
        if (savedata == null) LoadSystem();
        SaveGame.Save<SaveData>("SystemData_savedata", savedata);
    }

    //讀入累計遊玩分鐘
    public static void LoadTime()
    {
        // Replaces playtime with the stored value, or 0 if there is none, discarding any unsaved
        // minutes in memory.
        playtime = SaveGame.Load<int>("SystemData_playtime", 0);
    }

    public static void SaveTime(int minutes)
    {
        // Memory and file are set together so that both agree.
        playtime = minutes;
        SaveGame.Save<int>("SystemData_playtime", minutes);
    }
}
