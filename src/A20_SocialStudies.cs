/*
 * Drives a lesson-selection menu for one subject hall. On Start it loads saved data, maps subject
 * to a hall name and lays out the grade buttons. It then either takes grade and type from a class
 * code or restores the static values kept from the last visit. ChooseGrade and ChangeType each
 * rebuild animationCode from a code made of subject, type and grade. TurnPage then fills four
 * lesson buttons per page from that list. Update runs a small state machine that fades the curtain
 * in, and fades it out after LeaveScene or PlayVideo before switching scene or starting the chosen
 * video.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//元件一關
public class A20_SocialStudies : MonoBehaviour
{
    /// <summary>
    /// LOADING is listed first, so status starts as LOADING and the first frames fade the curtain
    /// away; START and END have no case in GameLoop, so no per-frame work runs in them.
    /// </summary>
    enum GameStatus { LOADING, START, EXIT, END };
    string classCode;
    /// <summary>
    /// Static so it outlives a scene reload: PlayVideo sets it true and LeaveScene sets it false,
    /// and ResetScenes reads it to choose between a fresh start and restoring the saved grade, type
    /// and page.
    /// </summary>
    public static bool rememberData;
    //------------------------------------
    public int subject = 5;//依data將subject設定為2（數學館）時不會出現，此處的值會決定主題館
    string subjectString = "";//會在"數學館"、"生活館"、"自然館"、"社會館"擇一作為分類值
    //------------------------------------
    public float fadeTime = 0.50f;//畫面轉換的速度
    //-----------
    [Header("[Audio]")]
    public AudioSource BGM;
    public AudioClip BGM_Class;//課程簡介專用
    [Space(5)]
    public AudioSource OS;
    public AudioClip OS_Introduce;
    //-----------
    [Header("[Curtain]")]
    public Image Curtain;
    //-----------
    [Header("[Class]")]
    public GameObject ClassBoard;//影片題目單元
    [HideInInspector]
    public List<string> animationCode = new List<string>();
    [Space(5)]
    public GameObject[] TypeBtn;
    public Sprite[] TypeBtnSpr;
    public Sprite[] TypeBtnSpr_Lock;
    /// <summary>
    /// 1-based and static; indexes TypeBtn, both type sprite arrays and the history type names
    /// after subtracting one.
    /// </summary>
    public static int typeIndex;
    /// <summary>
    /// Zero-based index of the last page of four lessons, set by UpdateAnimationCode.
    /// </summary>
    int maxPage;
    public static int currentPage;//供動畫連動被啟用
    [Space(5)]
    public GameObject[] ClassBtn;
    public TMPro.TMP_Text[] ClassText;
    [Space(5)]
    public GameObject[] HomeworkBtn;
    public Sprite[] HomeworkBtnSpr;
    //-----------
    [Header("[Grade]")]
    public GameObject GradeBoard;//年級選單
    [Range(1, 6), Space(5)]
    public int maxGrade = 6;
    [Range(1, 6)]
    public int minGrade = 1;
    /// <summary>
    /// 1-based semester index, two per grade, so grades minGrade to maxGrade span minGrade*2-1 to
    /// maxGrade*2; used with -1 on GradeTextSpr and the history grade names.
    /// </summary>
    public static int gradeIndex;
    public GameObject[] GradeBtn;
    public GameObject GradeText;//第？學習週期
    public Sprite[] GradeTextSpr;
    //-----------
    GameStatus status;
    bool isQuit;
    PlayVideo playVideo;
    void Start()
    {
        ResetScenes();
    }
    //---------------------------------------自訂方法區

    //重置場景
    void ResetScenes()
    {
        //-----設定細節-----
        MainData.LoadAll();//讀取回家作業，毋可省略
        //-----主題區域-----
        switch (subject)
        {
            case 2:
                subjectString = "數學館";
                break;
            case 3:
                subjectString = "生活館";
                break;
            case 4:
                subjectString = "自然館";
                break;
            case 5:
                subjectString = "社會館";
                break;
        }
        //-----重置年級按鈕區-----
        if (maxGrade < minGrade) { maxGrade = minGrade; }//防呆
        // Only the rows from minGrade to maxGrade are shown and placed; the other grade buttons
        // stay hidden.
        ResetGradeBtn(minGrade, maxGrade);
        //-----初始區-----
        if (rememberData == false)
        {
            //StreamingAssets/AnimationData/Courses_AnimationData.xlsx的代號可參考
            classCode = MainData.GetClassYearID(subject);//用於玩影片之前以作記錄
            // The parse expects the layout UpdateAnimationCode builds: for a code "p5207", the
            // last two characters give gradeIndex 7 and the character at index 2 gives typeIndex
            // 2.
            gradeIndex = System.Convert.ToInt32(classCode.Substring(classCode.Length - 2, 2));
            //----限制選單內容的初始值範圍----
            if (gradeIndex < minGrade * 2 - 1 || gradeIndex > maxGrade * 2)
            {
                gradeIndex = minGrade * 2 - 1;
                typeIndex = 1;
            }
            else { typeIndex = System.Convert.ToInt32(classCode.Substring(2, 1)); }
            //----呼叫相關函示----
            ChooseGrade(gradeIndex);
            ChangeType(typeIndex);
            TurnPage("FrontPage");
        }
        else//當使用者有嘗試玩課程時，不須隨機初始區
        {
            ChooseGrade(gradeIndex);
            ChangeType(typeIndex);
            // OnlyUpdate leaves the static currentPage as it was, so returning from a video shows
            // the same page of lessons.
            TurnPage("OnlyUpdate");
        }
        //-----其他-----
        BGM.clip = BGM_Class;
        BGM.Play();
        OS.clip = OS_Introduce;
        OS.Play();
    }

    void Update()
    {
        GameLoop();
    }

    //遊戲迴圈
    void GameLoop()
    {
        switch(status)
        {
            case GameStatus.LOADING:
                Curtain.enabled = true;
                if(Curtain.color.a > 0)
                {
                    // Alpha falls by deltaTime/fadeTime each frame, so with fadeTime 0.5 at 60
                    // frames per second it drops about 0.033 a frame and clears in roughly half a
                    // second.
                    Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    Curtain.enabled = false;
                    status = GameStatus.START;
                }
                break;
            case GameStatus.EXIT:
                Curtain.enabled = true;
                if (Curtain.color.a < 1)
                {
                    Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    // Once the curtain is fully opaque, isQuit picks the target: LeaveScene leads
                    // to the scene change, PlayVideo to the stored PlayVideo's video.
                    if (isQuit) { this.GetComponent<ChangeScenes>().GoScene(); }
                    else { playVideo.GoVideo(); }
                    // END has no case, so the switch is not repeated on later frames.
                    status = GameStatus.END;
                }
                //-----audioController-----
                BGM.Stop();
                OS.Stop();
                break;
        }
    }

    //離開
    public void LeaveScene()
    {
        rememberData = false;
        isQuit = true;
        // Setting EXIT is all that is needed; GameLoop performs the fade and the scene change on
        // later frames.
        status = GameStatus.EXIT;
    }

    //播放影片
    public void PlayVideo(PlayVideo PV)
    {
        rememberData = true;
        // Kept so GameLoop can call GoVideo on it once the fade-out completes.
        playVideo = PV;
        Data_ClassContent content = MainData.GetCourseContent(PV.videoID);
        //分類文字的資訊
        string[] grade = new string[] { "一年級上", "一年級下", "二年級上", "二年級下", "三年級上", "三年級下", "四年級上", "四年級下", "五年級上", "五年級下", "六年級上", "六年級下" };
        string[] type = new string[] { "翰林", "南一", "康軒" };
        // gradeIndex and typeIndex are 1-based, hence the -1; the hall name is the one subject
        // picks.
        UpdateUsageHistory.UpdateData(new string[] { "小學館", subjectString, content.title, grade[gradeIndex - 1], type[typeIndex - 1] });
        isQuit = false;
        // Switching to EXIT starts the fade-out; the video itself starts only when the curtain is
        // opaque.
        status = GameStatus.EXIT;
    }

    //改變題目類別
    public void ChangeType(int index)
    {
        typeIndex = index;
        //清除選到的選項
        for (int i = 0; i < TypeBtn.Length; i++)
        {
            // Every type button is first reset to its locked sprite, so exactly one button shows
            // the unlocked sprite afterwards.
            TypeBtn[i].GetComponent<UnityEngine.UI.Image>().sprite = TypeBtnSpr_Lock[i];
        }
        //完成動作(圖示改成解鎖)
        TypeBtn[typeIndex - 1].GetComponent<UnityEngine.UI.Image>().sprite = TypeBtnSpr[typeIndex - 1];
        //-----更新 animationCode-----
        UpdateAnimationCode();
    }

    //換頁
    public void TurnPage(string command)
    {
        switch (command)
        {
            case "FrontPage":
                currentPage = 0;
                break;
            case "TurnLeft":
                currentPage -= 1;
                break;
            case "TurnRight":
                currentPage += 1;
                break;
            case "LastPage":
                currentPage = maxPage;
                break;
            //用於即時更新課程按鈕
            case "OnlyUpdate":
                break;
        }
        //-----設限-----
        if (currentPage <= 0) { currentPage = 0; }
        else if (currentPage >= maxPage) { currentPage = maxPage; }
        //-----新增按鈕功能區-----
        for (int i = 0; i < 4; i++)
        {
            // Four buttons per page: page 2 reads entries 8 to 11, and with 10 lessons slots 2 and
            // 3 are hidden.
            int key = currentPage * 4 + i;//資料索引值
            // The title list is indexed with the same key as animationCode, so the two lists must
            // hold lessons in the same order.
            List<string> temp = MainData.GetTitleList(subject, typeIndex, gradeIndex);//用於顯示影片名稱之用
            //當按鈕要開啟時
            if (key < animationCode.Count)
            {
                ClassBtn[i].SetActive(true);
                ClassBtn[i].GetComponent<Button>().enabled = true;
                ClassText[i].text = temp[key];
                ClassBtn[i].GetComponent<PlayVideo>().videoID = animationCode[key];
                var loadCondition = MainData.SearchHomework(animationCode[key]);
                // Sprite 0 marks a lesson already saved as homework, sprite 1 one that is not.
                var spriteIndex = (loadCondition == true) ? 0 : 1;
                HomeworkBtn[i].GetComponent<UnityEngine.UI.Image>().sprite = HomeworkBtnSpr[spriteIndex];
            }
            else
            {
                ClassBtn[i].SetActive(false);
                ClassText[i].text = null;
                ClassBtn[i].GetComponent<PlayVideo>().videoID = null;
                HomeworkBtn[i].GetComponent<UnityEngine.UI.Image>().sprite = HomeworkBtnSpr[1];
                ClassBtn[i].GetComponent<Button>().enabled = false;
            }
        }
    }

    //點擊回家作業按鈕
    public void ClickHomeworkBtn(int index)
    {
        // Same key formula as TurnPage, so index is the button slot 0 to 3 on the current page.
        int key = currentPage * 4 + index;
        //過濾影片內容完全空白不能存取者
        if (MainData.GetCourseContent(animationCode[key]).noContent == true) { return; }
        //搜尋資料表有沒有作業名單，有的話刪除紅字、沒有就加入不含有紅字原標題
        if (MainData.SearchHomework(animationCode[key]) == true)
        {
            MainData.DeleteHomework(MainData.usePlayer, animationCode[key]);
            HomeworkBtn[index].GetComponent<UnityEngine.UI.Image>().sprite = HomeworkBtnSpr[1];
        }
        else
        {
            MainData.CreateHomework(animationCode[key], "小學館", subjectString, MainData.GetCourseContent(animationCode[key]).title);
            HomeworkBtn[index].GetComponent<UnityEngine.UI.Image>().sprite = HomeworkBtnSpr[0];
        }
        // Persists the change right away, so the homework list survives leaving the scene.
        MainData.SaveAll();
    }

    //開關年級選單
    public void GradeBoardBtn(bool index)
    {
        GradeBoard.SetActive(index);
    }

    //重置年級選單內容
    void ResetGradeBtn(int minGrade, int maxGrade)
    {
        //-----有上限作用-----
        for (int i = 0; i < 12; i++)
        {
            // All 12 semester buttons are hidden before the chosen range is turned back on.
            GradeBtn[i].SetActive(false);//計量（每主題不一定12）
        }
        float x, y1, y2;
        x = 235.0f;
        y1 = 150.0f;//X的絕對值（原點是(0,0))
        y2 = 110.0f;//一級與下一級的間隔
        //-----設定位置-----
        for (int j = minGrade - 1; j < maxGrade; j++)
        {
            // Row height is 110 down from 235 starting at minGrade: with minGrade 3, grade 3 sits
            // at y 235, grade 4 at 125 and grade 6 at -95.
            float posY = x - (j - (minGrade - 1)) * y2;
            for (int k = 0; k < 2; k++)
            {
                float posX = (k == 0) ? -y1 : y1;
                // Button j*2+k is the first (k 0, x -150) or second (k 1, x +150) semester of
                // grade j+1, so grade 3 uses buttons 4 and 5.
                GradeBtn[j * 2 + k].SetActive(true);
                GradeBtn[j * 2 + k].transform.localPosition = new Vector3(posX, posY, 0);
            }
        }
    }

    //選擇年級
    public void ChooseGrade(int index)
    {
        gradeIndex = index;
        // gradeIndex runs 1 to 12, so GradeTextSpr needs one sprite per semester.
        GradeText.GetComponent<UnityEngine.UI.Image>().sprite = GradeTextSpr[gradeIndex - 1];
        //-----關閉年級選單-----
        GradeBoardBtn(false);
        //-----更新animationCode-----
        UpdateAnimationCode();
    }

    //更新animationCode（年級、主題等）
    void UpdateAnimationCode()
    {
        // Builds "p", subject, type, and the grade padded to two digits: subject 5, type 2,
        // gradeIndex 7 gives "p5207".
        classCode = "p" + subject.ToString() + typeIndex.ToString() + gradeIndex.ToString().PadLeft(2, '0');
        List<string> temp = MainData.GetCourseGroup(classCode);
        // When no group is found the list is emptied, so no lesson of the previous group stays.
        if (temp == null)
        {
            Debug.Log("查無資料");
            animationCode.Clear();
            maxPage = 0;
            return;
        }
        animationCode.Clear();
        foreach (string c in temp) { animationCode.Add(c); }
        // Integer division gives the last page index: 10 lessons give (10-1)/4 = 2; an empty list
        // gives (0-1)/4 = 0, since C# truncates toward zero.
        maxPage = (animationCode.Count - 1) / 4;
    }
}
