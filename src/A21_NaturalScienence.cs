/*
 * Lesson-selection menu for the hall whose subject is fixed at 4, offering grades 3 to 6. Start
 * loads saved data, lays out the grade buttons, and either takes grade and type from a class code
 * or restores the static values from the last visit. ChooseGrade and ChangeType each rebuild
 * animationCode from a code of subject, type and grade, and TurnPage fills four lesson buttons per
 * page from it. Coroutines fade the curtain in on Start and fade it out before LeaveScene switches
 * scenes or PlayVideo starts a video. BoardManager toggles the lesson, encyclopedia and grade
 * boards.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//元件两关
public class A21_NaturalScienence : MonoBehaviour
{
    string classCode;
    /// <summary>
    /// Static so it survives a scene reload: PlayVideo sets it true and LeaveScene false, and Start
    /// reads it to decide whether to restore the previous grade, type and page.
    /// </summary>
    public static bool rememberData;
    //------------------------------------
    readonly int subject = 4;
    public float fadeInTime = 0.50f;
    public float fadeOutTime = 0.50f;
    //-----------
    [Header("布幕")]
    public Image Curtain;
    //-----------
    [Header("自然課程")]
    public GameObject NaturalClassBoard;//課程選單
    [Space(5)]
    public static int typeIndex;
    public GameObject TypeBtnGroup;
    public Sprite[] TypeBtnSpr;
    public Sprite[] TypeBtnSpr_Lock;
    public List<string> animationCode = new List<string>();
    /// <summary>
    /// Zero-based index of the last page of four lessons, set by UpdateAnimationCode.
    /// </summary>
    int maxPage;
    public static int currentPage;//供動畫連動被啟用
    [Space(5)]
    public GameObject[] ClassBtn;
    public TMPro.TMP_Text[] ClassText;
    //--
    [Space(5)]
    public GameObject[] HomeworkBtn;
    public Sprite[] HomeworkBtnSpr;
    //-----------
    [Header("百科知識")]
    public GameObject EncyclopediaBoard;//知識選單
    //-----------
    [Header("年級")]
    public GameObject GradeBoard;//年級選單
    /// <summary>
    /// 1-based semester index, two per grade, so grades 3 to 6 cover 5 to 12; GradeTextSpr is
    /// indexed with gradeIndex-1.
    /// </summary>
    public static int gradeIndex;
    public GameObject GradeBtnGroup;
    public GameObject GradeText;//第？學習週期
    public Sprite[] GradeTextSpr;
    //-----------
    void Start()
    {
        //-----設定細節-----
        MainData.LoadAll();//讀取回家作業，毋可省略
        //-----重置年級按鈕區-----
        ResetGradeBtn(3, 6);
        //-----初始區-----
        if (rememberData == false)
        {
            //StreamingAssets/AnimationData/Courses_AnimationData.xlsx的代號可參考
            classCode = MainData.GetClassYearID(subject);//用於玩影片之前以作記錄
            // The parse expects the layout UpdateAnimationCode builds: for "p4110" the last two
            // characters give gradeIndex 10 and the character at index 2 gives typeIndex 1.
            gradeIndex = System.Convert.ToInt32(classCode.Substring(classCode.Length - 2, 2));
            //----限制選單內容的初始值範圍----
            if (gradeIndex < 5)
            {
                gradeIndex = 5;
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
            // OnlyUpdate keeps the static currentPage, so returning from a video shows the same
            // page.
            TurnPage("OnlyUpdate");
        }
        //-----播放初始動畫-----
        StartCoroutine(FadeIn());
    }

    void Update()
    {
    }

    //開關課程、百科、年級選單
    public void BoardManager(string command)
    {
        switch (command)
        {
            // The lesson and encyclopedia boards are exclusive, while the grade board opens and
            // closes on its own.
            case "NaturalClass":
                NaturalClassBoard.SetActive(true);
                EncyclopediaBoard.SetActive(false);
                break;
            case "Encyclopedia":
                NaturalClassBoard.SetActive(false);
                EncyclopediaBoard.SetActive(true);
                break;
            case "Grade_Open":
                GradeBoard.SetActive(true);
                break;
            case "Grade_Close":
                GradeBoard.SetActive(false);
                break;
        }
    }

    //改變題目類別
    public void ChangeType(int index)
    {
        typeIndex = index;
        //清除選到的選項
        for (int i = 0; i < TypeBtnGroup.transform.childCount; i++)
        {
            // Buttons are the children of TypeBtnGroup in order, so child i uses sprite i and
            // child typeIndex-1 is the selected one.
            TypeBtnGroup.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>().sprite = TypeBtnSpr_Lock[i];
        }
        //完成動作(圖示改成解鎖)
        TypeBtnGroup.transform.GetChild(typeIndex - 1).GetComponent<UnityEngine.UI.Image>().sprite = TypeBtnSpr[typeIndex - 1];
        //-----更新animationCode-----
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
            // Page 1 reads lessons 4 to 7; slots with no lesson are hidden and their button
            // disabled.
            int key = currentPage * 4 + i;//資料索引值
            // Titles are read with the same key as animationCode, so both lists must be in the
            // same lesson order.
            List<string> temp = MainData.GetTitleList(subject, typeIndex, gradeIndex);//用於顯示影片名稱之用
            //當按鈕要開啟時
            if (key < animationCode.Count)
            {
                ClassBtn[i].SetActive(true);
                ClassBtn[i].GetComponent<Button>().enabled = true;
                ClassText[i].text = temp[key];
                ClassBtn[i].GetComponent<PlayVideo>().videoID = animationCode[key];
                var loadCondition = MainData.SearchHomework(animationCode[key]);
                // Sprite 0 marks a lesson saved as homework, sprite 1 one that is not.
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
        int key = currentPage * 4 + index;
        Debug.Log(animationCode[key]);
        //搜尋資料表有沒有作業名單，有的話刪除紅字、沒有就加入不含有紅字原標題
        if (MainData.SearchHomework(animationCode[key]) == true)
        {
            MainData.DeleteHomework(MainData.usePlayer, animationCode[key]);
            HomeworkBtn[index].GetComponent<UnityEngine.UI.Image>().sprite = HomeworkBtnSpr[1];
        }
        else
        {
            MainData.CreateHomework(animationCode[key], "小學館", "自然館", MainData.GetCourseContent(animationCode[key]).title);
            HomeworkBtn[index].GetComponent<UnityEngine.UI.Image>().sprite = HomeworkBtnSpr[0];
            Debug.Log(MainData.GetCourseContent(animationCode[key]).title);
        }
        MainData.SaveAll();
    }

    //重置年級選單內容
    void ResetGradeBtn(int minGrade, int maxGrade)
    {
        //-----有上限作用-----
        for (int i = 0; i < 12; i++)
        {
            // Grade buttons are the children of GradeBtnGroup, two per grade, and all 12 are
            // hidden before the shown range is enabled.
            GradeBtnGroup.transform.GetChild(i).gameObject.SetActive(false);//計量（每主題不一定12）
        }
        float x, y1, y2;
        x = 235.0f;
        y1 = 150.0f;//X的絕對值（原點是(0,0))
        y2 = 110.0f;//一級與下一級的間隔
        //-----設定位置-----
        for (int j = minGrade - 1; j < maxGrade; j++)
        {
            // Rows step down 110 from 235 starting at minGrade: grade 3 at y 235, grade 4 at 125,
            // grade 6 at -95.
            float posY = x - (j - (minGrade - 1)) * y2;
            for (int k = 0; k < 2; k++)
            {
                float posX = (k == 0) ? -y1 : y1;
                // Child j*2+k is semester k of grade j+1, placed at x -150 or +150, so grade 5
                // uses children 8 and 9.
                GradeBtnGroup.transform.GetChild(j * 2 + k).gameObject.SetActive(true);
                GradeBtnGroup.transform.GetChild(j * 2 + k).localPosition = new Vector3(posX, posY, 0);
            }
        }
    }

    //選擇年級
    public void ChooseGrade(int index)
    {
        gradeIndex = index;
        GradeText.GetComponent<UnityEngine.UI.Image>().sprite = GradeTextSpr[gradeIndex - 1];
        //-----關閉年級選單-----
        BoardManager("Grade_Close");
        //-----更新animationCode-----
        UpdateAnimationCode();
    }

    //開始初始動畫
    IEnumerator FadeIn()
    {
        Curtain.enabled = true;
        while (Curtain.color.a > 0)
        {
            // Alpha falls by deltaTime/fadeInTime each frame, so the fade lasts about fadeInTime
            // seconds; the loop yields once per frame.
            Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeInTime);
            yield return null;
        }
        Curtain.enabled = false;
    }

    //開始結尾動畫
    IEnumerator FadeOut(GameObject gameobject, string s)
    {
        Curtain.enabled = true;
        while (Curtain.color.a < 1)
        {
            Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            yield return null;
        }
        // The string picks which component of the passed object acts once the curtain is opaque;
        // other values do nothing.
        switch(s)
        {
            case "changeScenes":
                gameobject.GetComponent<ChangeScenes>().GoScene();
                break;
            case "playeVideo":
                gameobject.GetComponent<PlayVideo>().GoVideo();
                break;
        }
    }

    //按下按鈕以離開
    public void LeaveScene(GameObject gameobject)
    {
        //動畫
        rememberData = false;
        // The passed object must carry a ChangeScenes component, used after the fade.
        StartCoroutine(FadeOut(gameobject, "changeScenes"));
    }

    //按下按鈕以播放影片
    public void PlayVideo(GameObject gameobject)
    {
        //讀取影片指定編號，並且轉化為所需結果
        rememberData = true;
        // The clicked object must carry a PlayVideo component; its videoID gives the title written
        // to the usage history.
        Data_ClassContent content = MainData.GetCourseContent(gameobject.GetComponent<PlayVideo>().videoID);
        //分類文字的資訊
        string[] grade = new string[] { "一年級上", "一年級下", "二年級上", "二年級下", "三年級上", "三年級下", "四年級上", "四年級下", "五年級上", "五年級下", "六年級上", "六年級下" };
        string[] type = new string[] { "翰林", "南一", "康軒" };
        // gradeIndex and typeIndex are 1-based, so both are reduced by one to pick the names.
        UpdateUsageHistory.UpdateData(new string[] { "小學館", "自然館", content.title, grade[gradeIndex - 1], type[typeIndex - 1] });
        //動畫
        StartCoroutine(FadeOut(gameobject, "playeVideo"));
    }

    //更新animationCode（年級、主題等）
    void UpdateAnimationCode()
    {
        // Builds "p", subject, type and the grade padded to two digits: type 1 and gradeIndex 10
        // give "p4110".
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
        // Integer division gives the last page index: 9 lessons give 2, and an empty list gives
        // (0-1)/4 = 0.
        maxPage = (animationCode.Count - 1) / 4;
    }
}
