/*
 * Runs the lobby scene as a state machine. Each frame, Update refreshes the clock and the usage
 * label and then calls MainLoop, which acts on Stage; UI button handlers and the loop's own cases
 * set that value. A first launch waits out a loading overlay, shows the announcement, may download
 * Addressables groups one by one through a coroutine, and then opens the role chooser. A return
 * from a topic scene instead fades back in and goes straight to the theme intro or the homework
 * panel. Windows open and close through MessageWindows, while theme buttons rotate six islands in
 * a ring kept in IslandNo; GoToTopic fades out and hands the chosen theme's scene name to
 * ChangeScenes. Player slots, grades, names and textbook versions are read from and saved to
 * MainData, and system flags go to SystemData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using UnityEngine.AddressableAssets;

public class MainLobby : MonoBehaviour
{   
    /// <summary>
    /// Static, so the value survives a scene reload. GoToTopic and ChooseHomeWork set it false,
    /// which makes the next Start take the short return path instead of the full startup.
    /// </summary>
    public static bool FirstFlag = true;
    /// <summary>
    /// Read when the RETURN_LOBBY countdown ends, to reopen the homework panel instead of the theme
    /// intro; CloseHomeWork clears it.
    /// </summary>
    public static bool HomeWorkFlag = false;
    /// <summary>
    /// GoToTopic sets this when theme 5 is entered. The next Start then spawns a loading overlay,
    /// which RETURN_LOBBY destroys before clearing the flag.
    /// </summary>
    public static bool A14Flag = false;
    /// <summary>
    /// Set true on every path that leads into LOBBY_START after startup; nothing in this class sets
    /// it back to false.
    /// </summary>
    public static bool MainGameStart = false;
    /// <summary>
    /// Indexed by ThemeNo in GoToTopic, one scene per theme button and island.
    /// </summary>
    private readonly string[] ScenesName = { "Scenes_A09", "Scenes_A10", "Scenes_A11", "Scenes_A12", "Scenes_A13", "Scenes_A14" };
    /// <summary>
    /// Addressables keys downloaded strictly in this order. LoagStage holds one progress entry per
    /// key, and the key count is the denominator of the overall percentage.
    /// </summary>
    private readonly string[] GroupsName = { "S01", "S02", "S03", "Sound", "A30", "A31", "A32", "A29", "A28","A12", "A33", "G01", "G02", "A44a", "A45a" };
    /// <summary>
    /// Animator state names for the island move. TurnIsland indexes them through IslandNo, not
    /// directly by island.
    /// </summary>
    private readonly string[] IslandTrigger = {"move1", "move6", "move5", "move4", "move3", "move2"};

    //狀態
    private enum MainStatus { READY, LOBBY_START,CHECK_EYES, OPEN_FESTIVAL, CLOSE_FESTIVAL, OPEN_ACCOUNCE, CLOSE_ACCOUNCE, CHECK_UPDATE, CHOOSE_ROLE, CLOSE_ROLE, CHOOSE_ROLESETING, CLOSE_ROLESETING, CHOOSE_HOMEWORK, CLOSE_HOMEWORK, RETURN_LOBBY, SYSTEM_SETTING, SETTING_RETURN, INPUT_PASSWORD, PASSWORD_ERROR, LOAGING_RESOURCE, NONE, EXIT }
    [Header("身分確認")]
    //A01 版權頁
    [Header("A01 版權頁")]
    public GameObject Copyright;
    public GameObject VerSionObj;

    //A02 系統公告
    [Header("A02 系統公告")]
    public GameObject Announce;
    public TextMeshPro AnnounceText;
    public GameObject Festival;

    //A03 更新提示
    [Header("A03 更新通知")]
    public GameObject UpdateNotify;

    //A03a 資源更新
    public GameObject ResourceUpdate;
    public GameObject ResourceLoading;
    /// <summary>
    /// Element 0 marks the byte progress of the current group and element 1 marks the overall
    /// progress through the groups; each marker's x position follows its percentage.
    /// </summary>
    public Transform[] LoadingMovePos;
    /// <summary>
    /// Same indexing as LoadingMovePos: 0 for bytes within a group, 1 for groups done.
    /// </summary>
    public ImageNumber[] Percentage;
    

    //A05 人物選擇
    [Header("A05 人物選擇")]
    public GameObject RoleChoose;     //人物選擇
    public GameObject RoleChooseExit;  //人物選擇退出按鈕
    /// <summary>
    /// Roles, Works, Names and C_myText are all indexed by player slot, and SetUserData walks them
    /// to Roles.Length, so the other arrays need at least that many entries.
    /// </summary>
    public GameObject[] Roles;        //五個選擇人物面板
    public GameObject[] Works;        //是否為新使用者
    public GameObject[] Names;        //呼喚新或舊使用者的名字
    public TextMeshProUGUI[] C_myText;//呼喚舊使用者的名字
    public TextMeshProUGUI Board_Names;//人物面板角色名稱



    //A06 人物設定
    [Header("A06 人物設定")]
    public GameObject RoleSetting;       //A06 == 人物設定
    public GameObject S_Role;            //取得顯示Role資料
    public GameObject SetVerBoard;       //設定教材版本面板
   
    
    /// <summary>
    /// GetGradeVerSion drives the first five buttons, one per subject; child 0 of each is shown
    /// only when that subject has a version.
    /// </summary>
    public GameObject[] BookVerBtn;         //教材版本選擇按鈕
    /// <summary>
    /// Indexed by GradeNo, the grade saved for the slot; child 0 of a button is its highlight.
    /// </summary>
    public GameObject[] GradeBtn;        //年級選擇按鈕
    public RuntimeAnimatorController[] S_ManCon;   //角色換裝人物素材
    public TMP_InputField S_Names;             //輸入修正名稱
    public Image[] VerSionImage;         //教材版本圖片
    /// <summary>
    /// Indexed by the digit that useTeachingType stores for a subject.
    /// </summary>
    public Sprite[] BookVerSr;           //教材版本素材

    //A07 我的功課表
    [Header("A07 我的功課表")]
    public GameObject HomeWorkObj;       //A07 == 我的功課表
    public HomeWork myHomeWork;
    
    //A08 主場景
    [Header("A08 主場景")]
    public GameObject BaseBoard;
    public GameObject ButtonPage;
    public GameObject MainBg;
    public GameObject IslandBg;
    public GameObject MainMask;   //主畫面Mask
    public GameObject UIMask;      //UI畫面Mask
    public GameObject IntoTheme;   //切换题材
    public GameObject DanceMan;   //登場人物跳舞
    public GameObject Head;         //人物頭像

    public GameObject SystemSetBtn;    //物件 - 設定按鈕
    public GameObject SystemSeting;       //物件 - 系統設定
    public GameObject InputPassObj;
    public GameObject PassError;
    public TMP_InputField PasswordText;

    /// <summary>
    /// Child 0 of each button is its highlight. Child 1 of entries 4 and 5 is the overlay shown
    /// when that theme can't be entered.
    /// </summary>
    public GameObject[] ThemeBtn;    //主題按鈕
    /// <summary>
    /// Island[0]'s animator timing decides when one rotation step has finished for all islands.
    /// </summary>
    public GameObject[] Island;      //島嶼
    
    public Sprite[] HeadImage;      //五個登場人物素材
    public Sprite[] RoleSr;          //五個選角人物素材
    public Sprite[] RoleGreySr;     //灰階的五個選角人物素材
    public RuntimeAnimatorController[] IntoCon;   //登場人物素材
    public RuntimeAnimatorController[] ManCon;   //角色換裝人物素材

    public RuntimeAnimatorController Move;        //Island移動動畫

    public TextMeshProUGUI DateTimeText;

    public Image LobbyFadeOut;
    public TextMeshProUGUI DownVersion;
    public GameObject SpecialVer;

    //A37 確認離開
    [Header("A37 確認離開")]
    public GameObject ExitAppObj;  

    public GameObject LoadingResourceObj;  
    public TextMeshProUGUI PercentText;

    public ChangeScenes MyScenes;
    public A36_RestEyes RestEyes;
    public GameObject TimeLimitObj;
    public TextMeshProUGUI TimeLimit;
    GameObject A14_prefab;
    GameObject A14_LoadObj;
    GameObject First_prefab;
    GameObject First_LoadObj;

    AnimatorStateInfo AnimatorInfo;

    float BgmVolume = 1.0f;


    /// <summary>
    /// NONE means idle: the loop waits until a button handler sets a new stage.
    /// </summary>
    MainStatus Stage = MainStatus.READY;
    /// <summary>
    /// Seconds that READY waits before it removes the first loading overlay and the mask.
    /// </summary>
    readonly float WaitStartDelay = 3f;
    /// <summary>
    /// 0 means MessageWindows is ready to start an animation and 1 means one is running. Every
    /// window shares this field and DelayTime, so only one window may animate at a time.
    /// </summary>
    int WindowsStage = 0;
    
    /// <summary>
    /// A ring permutation rotated right once per island step; IslandNo[i] picks the state that
    /// island i plays. It starts as the identity, which is the rest position for theme 0.
    /// </summary>
    int[] IslandNo = { 0, 1, 2, 3, 4, 5 };
    /// <summary>
    /// The value IslandNo[0] holds when the islands rest on each theme. From the start
    /// {0,1,2,3,4,5}, one right rotation gives IslandNo[0] = 5, which is the entry for theme 1.
    /// </summary>
    int[] StopIslandNo = { 0, 5, 4, 3, 2, 1 };
    /// <summary>
    /// Indexed by OffsetPos - 1. A move covers 1 to 5 steps around the six islands, so a one-step
    /// move plays at speed 5 and a five-step move at speed 9.
    /// </summary>
    float[] MoveSpeed = { 5f, 6f, 7f, 8f, 9f };
    bool FestivalFlag = false;

    /// <summary>
    /// Replaced by MainData.usePlayer whenever SetUserData runs.
    /// </summary>
    private int RoleNo = 2;
    private int ThemeNo = 0;
    private int GradeNo = 0;
    private int SubjectNo = 0;
    /// <summary>
    /// True until the announcement has been opened once; on the READY pass after it closes, the
    /// else branch is taken.
    /// </summary>
    bool S_Announce = true;

    /// <summary>
    /// The RETURN_LOBBY countdown and the MessageWindows scaling timer both use this field, one at
    /// a time.
    /// </summary>
    float DelayTime = 0f;
    /// <summary>
    /// Counts the startup wait in READY, then is reset for each download group so that every group
    /// gets its own 180-second cap.
    /// </summary>
    float LoadingTime = 0f;
    float DelaySpeed = 0f;
    /// <summary>
    /// Hidden taps must reach five before this 2-second window, which starts at the first tap, runs
    /// out.
    /// </summary>
    float Hide_O_Time = 2.0f;

    /// <summary>
    /// Read by CLOSE_ROLE: 1 opens role settings, 2 opens homework, and any other value returns to
    /// the lobby.
    /// </summary>
    int RoleChooseType = 0;

    /// <summary>
    /// The rotation steps still to play in the current island move.
    /// </summary>
    int OffsetPos = 0;
    int Hide_O_Count = 0;

    /// <summary>
    /// While true, Update calls TurnIsland every frame; TrunStage is its phase, 0 to start a step
    /// and 1 to wait for the step to end.
    /// </summary>
    bool TurnFlag = false;
    int TrunStage = 0;
    /// <summary>
    /// While true, Update watches IntoTheme's animation so it can bring in DanceMan near the end.
    /// </summary>
    bool Intomessage = false;
    /// <summary>
    /// Set by LOBBY_START. While it is true, ChooseRole does not enable the chooser's exit button;
    /// the first ChooseRolePlay clears it.
    /// </summary>
    bool FirstRCFalg = false;
    bool IgnoreUpdates = false;

    /// <summary>
    /// FadeOut counts this down to zero, so GoToTopic resets it to 0.5 before each fade.
    /// </summary>
    float fadeDuration = 0.5f;
    string m_deadline;
    AsyncOperationHandle<long> sizeHandle;
    IList<IResourceLocation> resourceLocations;
    /// <summary>
    /// One entry per group in GroupsName: 0 means not started, 1 means downloading and 2 means
    /// finished.
    /// </summary>
    List<int> LoagStage = new List<int>();
    int M_GroupsIndex = 0;


    private void Awake()
    {
        // Saved data is loaded in Awake so that Start and the first Update can read it.
        MainData.LoadAll();
        SystemData.LoadSystem();
        EditData.LoadAll();
    }

    // Start is called before the first frame update
    void Start()
    { 
        // Loads the play time, which then goes to the usage history and is later used by the
        // trial-minutes label.
        SystemData.LoadTime();
        UpdateUsageHistory.UpdateTime(SystemData.playtime);

        // Any device state other than -1 quits at once, before any UI is set up.
        if (SystemData.deviceCheckState != -1)
        {
            ExitApp();
            return;
        }

        // Both progress numbers start at 0 before a download can begin.
        for (int i = 0; i < Percentage.Length; i++)
        {
            Percentage[i].ValueOverride(0);
        }
        
        // Highlights only the button of the current theme.
        for (int i = 0; i < ThemeBtn.Length; i++)
        {
            if (i == ThemeNo) ThemeBtn[i].transform.GetChild(0).gameObject.SetActive(true);
        }

        SpecialVer.SetActive(true);

        VerSionObj.GetComponent<TextMeshProUGUI>().text = SystemData.version;

        // First launch: a loading overlay from Resources stays on screen until READY's delay has
        // passed.
        if (FirstFlag == true)
        {
            First_prefab = Resources.Load<GameObject>("A00_loading");
            First_LoadObj = Instantiate(First_prefab);
            Stage = MainStatus.READY;
        }
        else
        {
            // Return path: the lobby objects are shown at once. The screen starts fully dark, and
            // RETURN_LOBBY takes over after 0.5 seconds.
            if (A14Flag == true)
            {
                A14_prefab = Resources.Load<GameObject>("A00_loading");
                A14_LoadObj = Instantiate(A14_prefab);
            }

            Copyright.SetActive(false);
            MainMask.SetActive(false);
            BaseBoard.SetActive(true);
            ButtonPage.SetActive(true);
            MainBg.SetActive(true);
            IslandBg.SetActive(true);
            VerSionObj.SetActive(false);
            DateTimeText.gameObject.SetActive(true);

            // Color is a struct, so the copy is changed and assigned back to take effect.
            Color newColor = LobbyFadeOut.color;    //表示画面暗色用
            newColor.a = 1.0f;
            LobbyFadeOut.color = newColor;
            LobbyFadeOut.gameObject.SetActive(true);
            
            TimeLimitObj.SetActive(true);

            DelayTime = 0.5f;
            Stage = MainStatus.RETURN_LOBBY;
        }
        // Starts an Addressables size query for the key "all" and keeps its handle.
        sizeHandle = Addressables.GetDownloadSizeAsync("all");
    }

    void GameSrtatTiming()
    {
        // An empty useLimit means a trial counted in minutes: the remaining time is 600 minus
        // playtime, so a playtime of 125 shows 475.
        if (SystemData.useLimit == "")
        {
            TimeLimit.text = "體驗時間 " + (600 - SystemData.playtime).ToString() + " 分鐘";
        }
        else
        {
            // Otherwise the first eight characters are split 4-2-2 with slashes; a shorter string
            // leaves the label as it was.
            if(SystemData.useLimit.Length >=8)
               TimeLimit.text = "體驗期限 " + SystemData.useLimit.Substring(0, 4) + "/" + SystemData.useLimit.Substring(4, 2) + "/" + SystemData.useLimit.Substring(6, 2);
        }
    }

    // Update is called once per frame
    void Update()
    {
                
        int now = DateTime.Now.Minute;
        string min;
        
        // Pads minutes to two digits, so 7 becomes "07"; the hour is not padded.
        if (now < 10)
            min = "0" + now.ToString();
        else
            min = now.ToString();

        DateTimeText.text = DateTime.Now.Hour + ":" + min;

        GameSrtatTiming();

        MainLoop();

        // Each step of the island move runs through here, one frame at a time.
        if (TurnFlag == true) TurnIsland();

        
        // Hidden taps come from HideReturnPass. Five taps before the 2-second window runs out
        // reset the saved password to a fixed value and save it; when the window runs out first,
        // the count is dropped.
        if (Hide_O_Count > 0)
        {
            Hide_O_Time -= Time.deltaTime;
            if (Hide_O_Count >= 5)
            {
                Hide_O_Time = 2.0f;
                Hide_O_Count = 0;
                SystemData.savedata.password = "0000";
                SystemData.SaveSystem();
            }
            if (Hide_O_Time < 0)
            {
                Hide_O_Time = 2.0f;
                Hide_O_Count = 0;
            }
        }

        if (Intomessage == true)
        {
            // At 90% of the intro animation, DanceMan gets the current role's controller and is
            // shown once. At 100%, watching stops.
            AnimatorInfo = IntoTheme.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
            if (AnimatorInfo.normalizedTime >= 0.9f)
            {
                if (DanceMan.activeSelf == false)
                {
                    DanceMan.GetComponent<Animator>().runtimeAnimatorController = ManCon[RoleNo];
                    DanceMan.SetActive(true);
                }
            }
            if (AnimatorInfo.normalizedTime >= 1f)
            {
                Intomessage = false;
            }
        }
    }

    //Check 下一個要做的事情
    void MainLoop()
    {
        // Each case does one frame's worth of work. Cases that end in NONE wait for a button
        // handler to pick the next stage.
        switch (Stage)
        {
            case MainStatus.READY:

                // During the first three seconds the loop only counts time. The frame that crosses
                // the delay removes the mask and the loading overlay.
                if (LoadingTime < WaitStartDelay)//等待
                {
                    LoadingTime += Time.deltaTime;
                    if (LoadingTime >= WaitStartDelay)
                    {
                        MainMask.SetActive(false);
                        Destroy(First_LoadObj);
                    }
                    break;
                }

                // Checks the device state again, now that the delay is over.
                if (SystemData.deviceCheckState != -1)
                {
                    ExitApp();
                    break;
                }

                // The first pass after the delay either parks in NONE when the demo has timed out,
                // or gives slot 0 a grade and a default name if it is new and then opens the
                // announcement. CLOSE_ACCOUNCE brings the loop back here, and the else branch runs
                // then.
                if (S_Announce == true)
                {
                    if (SystemData.demo_timeout == true)
                    {
                        Stage = MainStatus.NONE;
                        break;
                    }
                    if(MainData.savedata.useYearsType[0] == -1)
                    {
                        MainData.savedata.useYearsType[0] = 0;
                        MainData.savedata.usePlayerName[0] = "A-Bao";
                        MainData.SaveAll();
                    }
                    AnnounceText.text = SystemData.server_post;
                    Audio.MyAudio.PlayBGM("BGM_A02", BgmVolume);
                    S_Announce = false;
                    MainMask.SetActive(true);
                    Stage = MainStatus.OPEN_ACCOUNCE;

                }
                else
                {
                    // Downloads are started only when there is no date limit and playtime is at
                    // most 1. Every group's entry is reset to 0, and the loop starts again from
                    // the first group.
                    if (SystemData.useLimit == "" && SystemData.playtime <= 1)
                    {
                        UIMask.SetActive(false);
                        LoagStage.Clear();
                        for (int i = 0; i < GroupsName.Length; i++)
                            LoagStage.Add(0);

                        M_GroupsIndex = 0;
                        Loading_Resource();
                    }
                    else
                    {
                        // Otherwise the download is skipped, with the same effect as
                        // No_Load_Resource.
                        MainGameStart = true;
                        TimeLimitObj.SetActive(true);
                        Stage = MainStatus.LOBBY_START;
                    }
                                    
                }

                break;

            case MainStatus.LOBBY_START:

                // Rebuilds the role panels from saved data, then shows the lobby and opens the
                // role chooser.
                SetUserData();

                UIMask.SetActive(true);
                Copyright.SetActive(false);
                BaseBoard.SetActive(true);
                ButtonPage.SetActive(true);
                MainBg.SetActive(true);
                IslandBg.SetActive(true);
                VerSionObj.SetActive(false);

                FirstRCFalg = true;
                DateTimeText.gameObject.SetActive(true);
                Audio.MyAudio.PlayVoice("A05OS01");
                Stage = MainStatus.CHOOSE_ROLE;
                break;

            // Holds here for as long as SystemData.eyeSystem stays true.
            case MainStatus.CHECK_EYES:                
                if (SystemData.eyeSystem == true)
                {                   
                    break;
                }
                else
                {
                    Stage = MainStatus.READY;
                }
                break;
            
            case MainStatus.OPEN_FESTIVAL:                
                // MessageWindows returns true on the frame its animation ends. NONE then waits for
                // the close button.
                if (MessageWindows(Festival, 0.3f, 0) == true)
                {
                    Stage = MainStatus.NONE;
                }
                break;
            case MainStatus.CLOSE_FESTIVAL:
                
                if (MessageWindows(Festival, 0.3f, 1) == true)
                {
                    MainMask.SetActive(false);
                    Stage = MainStatus.READY;
                }
                break;

            case MainStatus.OPEN_ACCOUNCE:               
                if (MessageWindows(Announce, 0.3f, 0) == true)
                {
                    Stage = MainStatus.NONE;
                }
                break;
            case MainStatus.CLOSE_ACCOUNCE:
                
                if (MessageWindows(Announce, 0.3f, 1) == true)
                {
                    UIMask.SetActive(true);
                    MainMask.SetActive(false);
                    Stage = MainStatus.READY;
                }
                break;

            case MainStatus.CHOOSE_ROLE:
                               
                if (MessageWindows(RoleChoose, 0.3f, 0) == true)
                {
                    Audio.MyAudio.PlayBGM("BGM_A05", BgmVolume);
                    Stage = MainStatus.NONE;
                }
                break;
            case MainStatus.CLOSE_ROLE:
                
                // After the chooser has shrunk away, RoleChooseType decides what comes next.
                if (MessageWindows(RoleChoose, 0.3f, 1) == true)
                {

                    if (RoleChooseType == 1)
                    {
                        Stage = MainStatus.CHOOSE_ROLESETING;
                    }
                    else if (RoleChooseType == 2)
                    {
                        Audio.MyAudio.PlayBGM("BGM_A07", 1.0f);
                        Stage = MainStatus.CHOOSE_HOMEWORK;
                    } 
                    else
                    {
                        Audio.MyAudio.PlayBGM("BGM_A08", BgmVolume);
                        UIMask.SetActive(false);
                        Stage = MainStatus.NONE;
                    }

                }                
                break;

            case MainStatus.CHOOSE_ROLESETING:
                
                if (MessageWindows(RoleSetting, 0.3f, 0) == true)
                {
                    Stage = MainStatus.NONE;
                }                
                break;
            case MainStatus.CLOSE_ROLESETING:
                
                if (MessageWindows(RoleSetting, 0.3f, 1) == true)
                {                   
                    Audio.MyAudio.PlayVoice("A05OS01");
                    Stage = MainStatus.CHOOSE_ROLE;
                }
                break;

            case MainStatus.CHOOSE_HOMEWORK:
                
                if (MessageWindows(HomeWorkObj, 0.3f, 0) == true)
                {                    
                    // HWReStart is raised once the homework panel is fully open and lowered after
                    // it closes.
                    myHomeWork.HWReStart = true;
                    Stage = MainStatus.NONE;
                }
                break;
            case MainStatus.CLOSE_HOMEWORK:
                
                if (MessageWindows(HomeWorkObj, 0.3f, 1) == true)
                {                    
                    UIMask.SetActive(false);
                    myHomeWork.HWReStart = false;
                    Stage = MainStatus.NONE;
                }
                break;

            case MainStatus.RETURN_LOBBY:
                // Counts down the 0.5 seconds set in Start, then rebuilds the UI, opens either
                // homework or the theme intro, hides the dark screen and removes the overlay left
                // for theme 5.
                DelayTime -= Time.deltaTime;
                if (DelayTime < 0.0f)
                {
                    
                    SetUserData();

                    if (HomeWorkFlag == true)
                    {
                        HomeWorkObj.SetActive(true);
                        UIMask.SetActive(true);
                        Audio.MyAudio.PlayBGM("BGM_A07", 1.0f);
                        myHomeWork.HWReStart = true;
                    }
                    else
                    {
                        IntoTheme.SetActive(true);
                        Intomessage = true;
                        Audio.MyAudio.PlayBGM("BGM_A05", 1.0f);
                        Audio.MyAudio.PlayVoice("A08OS0" + (ThemeNo + 1));
                    }

                    Color newColor = LobbyFadeOut.color;         
                    newColor.a = 0.0f;
                    LobbyFadeOut.gameObject.SetActive(false);
                    if (A14Flag == true)
                    {
                        Destroy(A14_LoadObj);
                        A14Flag = false;
                    }
                    Stage = MainStatus.NONE;
                }
                break;

            case MainStatus.SYSTEM_SETTING:
                // Settings take the place of the lobby buttons, the intro and the dancer for as
                // long as they are open.
                SystemSeting.SetActive(true);
                ButtonPage.SetActive(false);
                IntoTheme.SetActive(false);
                DanceMan.SetActive(false);
                SystemSetBtn.SetActive(false);
                Audio.MyAudio.PlayBGM("BGM_A15", 1.0f);
                Stage = MainStatus.NONE;
                break;

            case MainStatus.SETTING_RETURN:
                // Reverses SYSTEM_SETTING and restarts the theme intro.
                SystemSeting.SetActive(false);
                ButtonPage.SetActive(true);
                IntoTheme.SetActive(true);
                SystemSetBtn.SetActive(true);
                Intomessage = true;
                Audio.MyAudio.PlayBGM("BGM_A08", 1.0f);
                Audio.MyAudio.PlayVoice("A08OS0" + (ThemeNo + 1));
                Stage = MainStatus.NONE;
                break;

            case MainStatus.INPUT_PASSWORD:
                // Reached after EnterPassword finds a match; the input panel is hidden and
                // settings open on the next frame.
                InputPassObj.SetActive(false);
                Stage = MainStatus.SYSTEM_SETTING;
                break;

            case MainStatus.PASSWORD_ERROR:
                // Shows the error and clears the field for another try.
                PassError.SetActive(true);
                PasswordText.text = "";
                Stage = MainStatus.NONE;
                break;

            case MainStatus.LOAGING_RESOURCE:
                // The groups advance one poll per frame.
                ReSource_Loading_Sub();                
                break;

            default:
                break;

        }
    }

    /// <summary>
    /// Button handler that skips the download and enters the lobby, the same as READY's else
    /// branch.
    /// </summary>
    public void No_Load_Resource()
    {
        TimeLimitObj.SetActive(true);
        MainGameStart = true;
        Stage = MainStatus.LOBBY_START;
    }

    private void ReSource_Loading_Sub()
    {
        // 0 starts the group's coroutine and marks it 1. While it is 1, polls do nothing. At 2 the
        // index moves on, and the last group (index 14 of 15) ends the loading and starts the
        // lobby, so the groups download one after another.
        switch (LoagStage[M_GroupsIndex])
        {
            case 0:
                // Restarts the 180-second cap for this group.
                LoadingTime = 0;
                LoagStage[M_GroupsIndex] = 1;
                StartCoroutine(LoadingAllResource(M_GroupsIndex));
                break;
            case 2:
                if (M_GroupsIndex == GroupsName.Length - 1)
                {
                    ResourceLoading.SetActive(false);
                    MainGameStart = true;
                    TimeLimitObj.SetActive(true);
                    Stage = MainStatus.LOBBY_START;
                }
                else
                    M_GroupsIndex += 1;
               
                break;

            default:
                break;
        }
    }

    public void Loading_Resource()
    {
        ResourceLoading.SetActive(true);
        Stage = MainStatus.LOAGING_RESOURCE;
    }

    // Progress the dependency downloads with the chosen label key.
    IEnumerator LoadingAllResource(int index)
    {
        string Gname= GroupsName[index];
        Debug.Log("Gname ==" + Gname);
        float tx, ty;
        // The overall percentage is index / 15 * 100, truncated, so index 3 gives 20, and the
        // marker's x is 20 / 4 * 0.30 = 1.5.
        tx = (float)index;
        ty = (float)GroupsName.Length;
        float pval = (int)(((tx / ty) * 100));
        Percentage[1].ValueOverride((int)pval);
        LoadingMovePos[1].position = new Vector3(pval / 4 * 0.30f, LoadingMovePos[1].position.y, 0);
        AsyncOperationHandle<IList<IResourceLocation>> handle = Addressables.LoadResourceLocationsAsync(Gname);
        yield return handle;
        // A failed lookup has no locations to hand on, so the group then downloads nothing.
        resourceLocations = (handle.Status == AsyncOperationStatus.Succeeded) ? handle.Result : new List<IResourceLocation>();

        AsyncOperationHandle downloadHandle = Addressables.DownloadDependenciesAsync(resourceLocations, false);
        // The total is read once, right after the download starts.
        long totM = downloadHandle.GetDownloadStatus().TotalBytes;
        Debug.Log("nowM ==" + (downloadHandle.GetDownloadStatus().DownloadedBytes / 1048576).ToString());
        Debug.Log("totM ==" + (totM / 1048576).ToString());
        do
        {
            // The byte counts are longs divided as integers before they become floats, so progress
            // moves in whole megabytes: 30 of 120 MB gives 25. A total of 0 is treated as 1 to
            // avoid dividing by zero.
            float nM = (downloadHandle.GetDownloadStatus().DownloadedBytes / 1048576);
            float tM = (totM / 1048576);
            if (tM == 0) tM = 1;
            LoadingTime += Time.deltaTime; //If it take more than 180 second then cut.
            float nval = (int)((nM / tM) * 100);
            Percentage[0].ValueOverride((int)nval);
            LoadingMovePos[0].position = new Vector3(nval / 4 * 0.30f, LoadingMovePos[0].position.y, 0);
            yield return null;                        
        }
        while (!downloadHandle.IsDone && LoadingTime < 180f);
        
        Debug.Log("index ==" + index);
        Debug.Log("M_GroupsIndex ==" + M_GroupsIndex);
        // The downloaded bundles stay in the cache once the handles are let go; a download cut at
        // the cap is still under way and is not released.
        if (downloadHandle.IsDone) Addressables.Release(downloadHandle);
        Addressables.Release(handle);
        // Marks the group finished whether it completed, failed or was cut, so the poll moves on
        // to the next group.
        LoagStage[index] = 2;
    }

    //設定用戶資料
    void SetUserData()
    {
        // A slot whose grade is -1 counts as new: it gets the grey sprite, the new-user marker and
        // the second name child. Any other slot gets its colored sprite and saved name.
        for (int i = 0; i < Roles.Length; i++)
        {
            if(MainData.savedata.useYearsType[i] == -1)  //新使用者
            {
                Roles[i].GetComponent<Image>().sprite = RoleGreySr[i];
                Works[i].transform.GetChild(0).gameObject.SetActive(true);
                Names[i].transform.GetChild(0).gameObject.SetActive(false);
                Names[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else //舊使用者
            {
                Roles[i].GetComponent<Image>().sprite = RoleSr[i];
                Works[i].transform.GetChild(0).gameObject.SetActive(false);
                Names[i].transform.GetChild(0).gameObject.SetActive(true);
                C_myText[i].text = MainData.savedata.usePlayerName[i];
                Names[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }

        //遊戲開關設定
        if (SystemData.savedata.canPlayGames)
        {
            ThemeBtn[4].transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            ThemeBtn[4].transform.GetChild(1).gameObject.SetActive(true);
        }

        ThemeBtn[5].transform.GetChild(1).gameObject.SetActive(true);

        // The grade highlight and the head image follow the saved current player, not the slot
        // last touched in settings.
        RoleNo = MainData.usePlayer;
        GradeNo = MainData.savedata.useYearsType[RoleNo];
        ClearGradeHigh();
        GradeBtn[GradeNo].transform.GetChild(0).gameObject.SetActive(true);
        Head.GetComponent<Image>().sprite = HeadImage[RoleNo];

        //角色設定
        S_Names.text = MainData.savedata.usePlayerName[RoleNo];
        Board_Names.text = MainData.savedata.usePlayerName[RoleNo];

        //顯示目前開發版版本號
        DownVersion.text = SystemData.version;

    }
    
    //等待開啟公告
    IEnumerator WaitOpenAccounce()
    {
        // Parks in NONE for one second and then opens the announcement.
        S_Announce = false;
        Stage = MainStatus.NONE;
        yield return new WaitForSeconds(1f);
        MainMask.SetActive(true);
        Stage = MainStatus.OPEN_ACCOUNCE;
    }
    
    //視窗開啟控制
    bool MessageWindows(GameObject obj, float speed, int type)
    {
        // Call this once per frame with the same arguments until it returns true. The first call
        // sets the timer and the starting scale; later calls scale the window linearly. With speed
        // 0.3 and 0.1 seconds gone, an opening window is at 0.33 and a closing one at 0.67.
        switch (WindowsStage)
        {
            case 0:
                
                DelayTime = speed;
                DelaySpeed = DelayTime;
                if (type == 0)
                {
                    obj.transform.localScale = new Vector3(0, 0, 0);
                    obj.SetActive(true);
                }
                else
                {
                    obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
                WindowsStage = 1;
                break;
            case 1:
                DelayTime -= Time.deltaTime;

                if (type == 0)
                {
                    obj.transform.localScale = new Vector3((DelaySpeed - DelayTime) / DelaySpeed, (DelaySpeed - DelayTime) / DelaySpeed, 1.0f);
                }
                else
                {
                    obj.transform.localScale = new Vector3((DelayTime) / DelaySpeed, (DelayTime) / DelaySpeed, 1.0f);
                }

                if (DelayTime < 0.0f)
                {
                    // The scale ends at 1 in both directions, so a closed window is already full
                    // size the next time it opens; only closing deactivates it.
                    obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                    if (type == 1)
                    {
                        obj.SetActive(false);
                    }
                    WindowsStage = 0;
                    return true;
                }
                break;
            default:
                break;
        }
        return false;
    }

    //切換到最新版本
    public void ChangeNewVersion()
    {
        Debug.Log("切換去更新網頁");
        // Works only on Android through the Java bridge. It builds a custom-scheme URI from
        // SystemData.md5, takes the launch intent of an installed app package, points it at an
        // explicit activity in another package with the VIEW action, and starts it.
        string uriString = ("ceoupdate://" + SystemData.md5);
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        AndroidJavaClass uriclass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uri = uriclass.CallStatic<AndroidJavaObject>("parse", uriString);
        AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.mivoro.CeoSchool");
        intent.Call<AndroidJavaObject>("setClassName", "com.mivoro.ceos.ceoupdate", "com.mivoro.ceos.ceoupdate.MainActivity");
        intent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
        intent.Call<AndroidJavaObject>("setData", uri);
        currentActivity.Call("startActivity", intent);
        

    }

    //略過更新
    public void No_ChangeNewVersion()
    {
        Audio.MyAudio.PlaySE("SE_Click");
        IgnoreUpdates = true;
        // Skipping the update sends the loop back to READY.
        Stage = MainStatus.READY;
    }

    //清除島嶼高亮
    void ClearThemeHigh()
    {
        for (var i = 0; i < ThemeBtn.Length; i++)
        {     
            ThemeBtn[i].transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    void TurnIsland()
    {
        // Phase 0 restarts every island's state chosen through IslandNo and then rotates the ring.
        // Phase 1 waits until Island[0] finishes, then either counts OffsetPos down and plays
        // another step, or ends the move. A move from theme 0 to theme 3 has OffsetPos 3 and plays
        // three steps.
        switch (TrunStage)
        {
            case 0:
                for (var i = 0; i < Island.Length; i++)
                {
                    Island[i].GetComponent<Animator>().runtimeAnimatorController = Move;
                    Island[i].GetComponent<Animator>().Play(IslandTrigger[IslandNo[i]], 0, 0);
                }
                IslandNo_right_move();
                TrunStage = 1;
                break;
            case 1:
                AnimatorInfo = Island[0].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
                if (AnimatorInfo.normalizedTime >= 1f)
                {
                    if (OffsetPos > 1)
                    {
                        OffsetPos -= 1;
                    }
                    else
                    {
                        TurnFlag = false;
                        // The intro is not shown while settings are open, but its controller is
                        // still switched to the new theme.
                        if (SystemSeting.activeSelf == false)
                        {
                            IntoTheme.SetActive(true);
                            Audio.MyAudio.PlayVoice("A08OS0" + (ThemeNo + 1));
                        }
                        IntoTheme.GetComponent<Animator>().runtimeAnimatorController = IntoCon[ThemeNo];                        
                        Intomessage = true;
                    }
                    TrunStage = 0;
                }
                break;
            default:
                break;
        }
    }

    void IslandNo_right_move()
    {
        // Rotates right by one, so {0,1,2,3,4,5} becomes {5,0,1,2,3,4}.
        int end = IslandNo.Length-1;
        int temp = IslandNo[end];
        for (int i = end; i > 0; i--)
        {
            IslandNo[i] = IslandNo[i - 1];
        }
        IslandNo[0] = temp;
    }


    //關閉公告或慶典
    public void CloseAnnounce()
    {
        Audio.MyAudio.PlaySE("SE_Click");
        Stage = MainStatus.CLOSE_ACCOUNCE;
    }

    public void CloseFestival()
    {
        Audio.MyAudio.PlaySE("SE_Click");
        Stage = MainStatus.CLOSE_FESTIVAL;
    }

    //題材選擇
    public void ChooseTheme(int index)
    {
        // Choosing the current theme, the games theme while games are off, or theme 5 does
        // nothing.
        if (ThemeNo == index)
        {
            return;
        }

        //如果選擇5遊戲就顯示到維護中 又來又走
        if (index == 4 && SystemData.savedata.canPlayGames == false)
        {
            return;
        }     

        if (index == 5 )
        {
            return;
        }

        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopVoice();
        if (TurnFlag == true)
        {
            // When a move is still running, the ring is rotated at once to its rest position for
            // the target already in ThemeNo, so the new offset counts from there.
            do
            {
                IslandNo_right_move();
            } while (IslandNo[0] != StopIslandNo[ThemeNo]);
        }

        // OffsetPos counts the forward steps around six themes: going from 4 to 1 passes 5, 0 and
        // 1, which is 3 steps.
        OffsetPos = 0;
        int que = ThemeNo;
        do
        {
            que = (que + 1) % IslandNo.Length;
            OffsetPos += 1;
        } while (que != index);

        ThemeNo = index;

        //高亮方向
        ClearThemeHigh();
        ThemeBtn[index].transform.GetChild(0).gameObject.SetActive(true);

        for (int i = 0; i < Island.Length; i++)
        {
            Island[i].GetComponent<Animator>().speed = MoveSpeed[OffsetPos - 1];
        }

        // Hides the intro and the dancer, then restarts TurnIsland from phase 0.
        IntoTheme.SetActive(false);
        DanceMan.SetActive(false);
        Intomessage = false;
        TurnFlag = true;
        TrunStage = 0;
    }

    //清除年級高亮
    void ClearGradeHigh()
    {

        for (int i = 0; i < GradeBtn.Length; i++)
        {
            GradeBtn[i].transform.GetChild(0).gameObject.SetActive(false);
        }
        
    }

    //選擇角色
    public void ChooseRole()
    {
        // Ignored while islands are turning or settings are open.
        if (TurnFlag == true) return;
        if (SystemSeting.activeSelf == true) return;
        Audio.MyAudio.PlaySE("SE_Click");

        UIMask.SetActive(true);
        IntoTheme.SetActive(false);
        DanceMan.SetActive(false);
        Intomessage = false;
        // Type 0 makes closing the chooser return to the lobby.
        RoleChooseType = 0;
        if (FirstRCFalg == false)
        {
            RoleChooseExit.SetActive(true);
        }

        Audio.MyAudio.PlayVoice("A05OS01");
        Stage = MainStatus.CHOOSE_ROLE;
    }

   

    //選擇角色出擊遊戲
    public void ChooseRolePlay(int index)
    {
        // New slots can't be played. The chosen slot becomes the saved current player before the
        // chooser closes.
        if (MainData.savedata.useYearsType[index] == -1) return;
        Audio.MyAudio.PlaySE("SE_Click");
        FirstRCFalg = false;
        MainData.usePlayer = index;
        RoleNo = MainData.usePlayer;
        MainData.SaveAll();
        Head.GetComponent<Image>().sprite = HeadImage[RoleNo];

        IntoTheme.SetActive(true);
        Intomessage = true;
        Audio.MyAudio.PlayVoice("A08OS0"+(ThemeNo+1));
        SetUserData();
        RoleChooseType = 0;
        Stage = MainStatus.CLOSE_ROLE;
    }

    public void SaveSetingName()
    {
        // Gives a new slot grade 0 so that it counts as an existing player from now on.
        MainData.savedata.usePlayerName[RoleNo] = S_Names.text;        
        MainData.usePlayer = RoleNo;

        if (MainData.savedata.useYearsType[RoleNo] == -1)
            MainData.savedata.useYearsType[RoleNo] = 0;
        
        MainData.SaveAll();
    }

    //角色設定
    public void ChooseRSeting(int index)
    {
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.PlayVoice("A06OS01");

        // Loads the slot into the settings panel. A grade of -1 is shown as 0, and type 1 makes
        // CLOSE_ROLE open the settings panel.
        RoleNo = index;
        S_Role.GetComponent<Animator>().runtimeAnimatorController = S_ManCon[index];

        RoleChooseType = 1;
        S_Names.text = MainData.savedata.usePlayerName[RoleNo];
        GradeNo = MainData.savedata.useYearsType[RoleNo];
        if (GradeNo == -1) GradeNo = 0;
        GetGradeVerSion(GradeNo);
        ClearGradeHigh();
        GradeBtn[GradeNo].transform.GetChild(0).gameObject.SetActive(true);

        Stage = MainStatus.CLOSE_ROLE;
    }

    //功課表
    public void ChooseHomeWork(int index)
    {
        // New slots are ignored. Type 2 makes CLOSE_ROLE open homework, and FirstFlag is cleared.
        if (MainData.savedata.useYearsType[index] == -1) return;

        MainData.usePlayer = index;
        myHomeWork.HomeWorkInit();

        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.PlayVoice("A07OS01");
        RoleChooseType = 2;
        FirstFlag = false;
        MainData.SaveAll();
        Stage = MainStatus.CLOSE_ROLE;
    }

    //關閉角色名冊
    public void CloseRole()
    {        
        IntoTheme.SetActive(true);
        Intomessage = true;
        Audio.MyAudio.PlayVoice("A08OS0" + (ThemeNo + 1));
        RoleChooseType = 0;
        SetUserData();
        Stage = MainStatus.CLOSE_ROLE;
    }

    public void CloseRoleSeting()
    {
        Audio.MyAudio.PlaySE("SE_Click");
        // Restores RoleNo to the saved current player, undoing the slot picked for editing, before
        // the panels are rebuilt.
        RoleNo = MainData.usePlayer;
        Stage = MainStatus.CLOSE_ROLESETING;
        SetUserData();
    }

    //我的課程表
    public void CloseHomeWork()
    {
        // H_NowPage is reset so that homework opens at its first page next time.
        HomeWorkFlag = false;
        HomeWork.H_NowPage = 0;
        IntoTheme.SetActive(true);
        MainMask.SetActive(false);
        Intomessage = true;
        Audio.MyAudio.PlayVoice("A08OS0" + (ThemeNo + 1));
        SetUserData();
        Audio.MyAudio.PlayBGM("BGM_A08", 1.0f);

        Stage = MainStatus.CLOSE_HOMEWORK;
    }

    void GetGradeVerSion(int index)
    {
        // The slot's string holds one character per subject in its first five places: 'N' means
        // none, and a digit indexes BookVerSr. Grades 0–3 clear all five; grades 4–7 default
        // subjects 0–2 to '0' and clear 3–4; higher grades clear subject 2 and default the rest.
        // At grade 5, "N1NNN" becomes "010NN".
        char[] arry = MainData.savedata.useTeachingType[RoleNo].ToCharArray();

        //版本類型 - 無
        if (index < 4) //國小
        {
            for (int i = 0; i < 5; i++)
            {
                arry[i] = 'N';
            }
        }
        else if (index >= 4 && index <= 7) //國中
        {
            for (int i = 0; i < 5; i++)
            {
                if (i < 3)
                {
                    if (arry[i] == 'N')
                        arry[i] = '0';
                }
                else
                    arry[i] = 'N';
            }
        }
        else//高中
        {
            for (int i = 0; i < 5; i++)
            {
                if (i == 2)
                {
                    arry[i] = 'N';
                }
                else
                {
                    if (arry[i] == 'N') arry[i] = '0';
                }
            }
        }

        for (int i = 0; i < 5; i++)
        {
            if (arry[i] == 'N')
            {
                BookVerBtn[i].transform.GetChild(0).gameObject.SetActive(false);
            }
            else
            {
                BookVerBtn[i].transform.GetChild(0).gameObject.SetActive(true);
                int Tindex = (int)Char.GetNumericValue(arry[i]);
                VerSionImage[i].sprite = BookVerSr[Tindex];
            }
        }
        
        // Written back into savedata, but not saved here; the callers save it.
        MainData.savedata.useTeachingType[RoleNo] = new string(arry);
    }



    public void ChooseGrade(int index)
    {
        Audio.MyAudio.PlaySE("SE_Click");
        GradeNo = index;
        ClearGradeHigh();
        GradeBtn[index].transform.GetChild(0).gameObject.SetActive(true);
        GetGradeVerSion(GradeNo);

        MainData.usePlayer = RoleNo;

        // The grade is stored and saved along with the versions GetGradeVerSion set up.
        MainData.savedata.useYearsType[RoleNo] = GradeNo;
        MainData.SaveAll();
    }

    public void PressChangVersion(int index)
    {
        Audio.MyAudio.PlaySE("SE_Click");
        // Remembers which subject the version board will change.
        SubjectNo = index;
        SetVerBoard.SetActive(true);
    }
    public void SetSubject(int index)
    {
        Audio.MyAudio.PlaySE("SE_Click");
        char[] arry = MainData.savedata.useTeachingType[RoleNo].ToCharArray();
        // Adding 48 turns 0–9 into the characters '0'–'9', so index 2 is stored as '2'.
        arry[SubjectNo] = (char)(index + 48);
        VerSionImage[SubjectNo].sprite = BookVerSr[index];
        MainData.savedata.useTeachingType[RoleNo] = new string(arry);
        MainData.SaveAll();
        SetVerBoard.SetActive(false);
    }


    //System Setting
    public void GoSetting()
    {
        Audio.MyAudio.PlaySE("SE_Click");
        // With the lock on, the password panel opens and settings wait for EnterPassword.
        if (SystemData.savedata.passwordLock == true)
        {
            InputPassObj.SetActive(true);
            PasswordText.text = "";
            Audio.MyAudio.PlayBGM("BGM_A35", 1.0f);
            return;
        }
        Audio.MyAudio.PlayVoice("A15OS01");
        Stage = MainStatus.SYSTEM_SETTING;
    }

    //輸入密碼
    public void EnterPassword()
    {
        Audio.MyAudio.PlaySE("SE_Click");
        // The typed text must match the saved password exactly.
        if (PasswordText.text == SystemData.savedata.password)
        {
            Stage = MainStatus.INPUT_PASSWORD;
        }
        else
        {
            Stage = MainStatus.PASSWORD_ERROR;
        }
    }

    public void ExitPassword()
    {
        Audio.MyAudio.PlaySE("SE_Click");
        InputPassObj.SetActive(false);
        PassError.SetActive(false);
        Audio.MyAudio.PlayBGM("BGM_A08", 1.0f);
    }

    public void Setting_Return()
    {
        Stage = MainStatus.SETTING_RETURN;
    }

    //進入題材
    public void GoToTopic()
    {
       
        //如果選擇5遊戲就顯示到維護中 又來又走
        if (ThemeNo == 4 && SystemData.savedata.canPlayGames == false)
        {
            return;
        }
        
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        FirstFlag = false;
        fadeDuration = 0.5f;
        MyScenes.ScenesID = ScenesName[ThemeNo];

        // Theme 5 sets A14Flag so that the next Start shows the loading overlay until
        // RETURN_LOBBY.
        if(ThemeNo == 5)
        {
            A14Flag = true;
        }


        LobbyFadeOut.gameObject.SetActive(true);
        // The scene change happens at the end of FadeOut, not here.
        StartCoroutine(FadeOut());
    }


    private IEnumerator FadeIn()
    {
        float setFadeTime = fadeDuration;
        Color newColor = LobbyFadeOut.color;
        while (fadeDuration > 0.0f)
        {
            fadeDuration -= 1 * Time.deltaTime;
            // Alpha falls from 1 toward 0 over fadeDuration.
            float tx = (fadeDuration) / setFadeTime;
            newColor.a = tx;
            LobbyFadeOut.color = newColor;
            yield return null;
        }
        newColor.a = 0f;
        LobbyFadeOut.gameObject.SetActive(false);
    }

    private IEnumerator FadeOut()
    {
        float setFadeTime = fadeDuration;
        Color newColor = LobbyFadeOut.color;
        while (fadeDuration > 0.0f)
        {
            fadeDuration -= 1 * Time.deltaTime;
            // Alpha is elapsed / total, so with 0.5 seconds set and 0.2 left it is 0.6; after the
            // loop the next scene is loaded.
            float tx = (setFadeTime - fadeDuration) / setFadeTime;
            newColor.a = tx;
            LobbyFadeOut.color = newColor;
            yield return null;
        }
        newColor.a = 1f;
        MyScenes.GoScene();
    }

    public void HideReturnPass()
    {
        // Update counts these taps and resets them after two seconds.
        Hide_O_Count += 1;
    }


    /// <summary>
    /// Refreshes the games-theme overlay alone, by the same rule as SetUserData.
    /// </summary>
    public void CheckGameOnOff()
    {
        //遊戲開關設定
        if (SystemData.savedata.canPlayGames)
        {
            ThemeBtn[4].transform.GetChild(1).gameObject.SetActive(false);           
        }
        else
        {
            ThemeBtn[4].transform.GetChild(1).gameObject.SetActive(true);            
        }
    }

    //確認離開視窗
    public void CheckExit()
    {
        // Ignored while settings are open.
        if (SystemSeting.activeSelf == true) return;

        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.PlayVoice("A37OS01");
        ExitAppObj.SetActive(true);
        
    }

    public void ExitApp()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }


    //救難系統進入
    public void Rescue_EnterBtn()
    {
     
    }

}
