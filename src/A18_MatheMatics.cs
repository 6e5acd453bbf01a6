/*
 * Runs a lesson picker for one subject. On start it loads saved data and lays out grade buttons
 * for the configured range. It then picks a grade and textbook type, either from the saved
 * class-year id or from static fields kept across a video, and shows that group's course ids four
 * to a page. ChooseGrade and ChangeType both rebuild animationCode, so TurnPage must run
 * afterwards to refill the slots. Update fades a curtain out at start, and on exit fades it back
 * in before changing scene or starting the chosen video.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class A18_MatheMatics : MonoBehaviour
{
    private string classCode;
    /// <summary>
    /// Static, so it outlives the scene. PlayVideo sets it and LeaveScene clears it. While it is
    /// true, ResetScenes reuses the static grade, type and page instead of the saved class-year id.
    /// </summary>
    public static bool rememberData;
    private string subjectString = "";

    [Header("[Audio]")]
    public AudioSource BGM;
    public AudioClip BGM_Class;
    [Space(5)]
    public AudioSource OS;
    public AudioClip OS_Introduce;

    [Header("[Curtain]")]
    public float fadeTime = 0.5f;
    public Image Curtain;

    [Header("[Class]")]
    public GameObject ClassBoard;
    [Space(5)]
    public GameObject[] TypeBtn;
    public Sprite[] TypeBtnSpr, TypeBtnSpr_Lock;
    public static int typeIndex;
    /// <summary>
    /// Index of the last four-item page; it is 0 when the list holds zero to four ids.
    /// </summary>
    private int maxPage;
    public static int currentPage;
    [HideInInspector]
    public List<string> animationCode = new List<string>();
    [Space(5)]
    public GameObject[] ClassBtn;
    public TMPro.TMP_Text[] ClassText;
    [Space(5)]
    public GameObject[] HomeworkBtn;
    public Sprite[] HomeworkBtnSpr;

    [Header("[Grade]")]
    public GameObject GradeBoard;
    /// <summary>
    /// Semester value from 1 to 12: grade g covers g*2-1 and g*2, so grade 3 is 5 and 6.
    /// </summary>
    public static int gradeIndex;
    public GameObject[] GradeBtn;
    public GameObject GradeText;
    public Sprite[] GradeTextSpr;

    [Space(5), Range(1, 6)] public int maxGrade = 6;
    [Range(1, 6)] public int minGrade = 1;

    private enum GameStatus { LOADING, START, EXIT, END };
    private bool isQuit;
    public int subject = 2;
    private PlayVideo playVideo;

    /// <summary>
    /// Starts as LOADING, the enum's first member, so the opening frames fade the curtain out.
    /// </summary>
    private GameStatus status;

    // Start is called before the first frame update
    void Start()
    {
        ResetScenes();
    }

    void ResetScenes()
    {
        MainData.LoadAll();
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
            default:
                break;
        }
        if (maxGrade < minGrade)
        {
            maxGrade = minGrade;
        }
        ResetGradeBtn(minGrade, maxGrade);

        if (!rememberData)
        {
            classCode = MainData.GetClassYearID(subject);
            // The class-year id carries the type at index 2 and a two-digit grade at its end, the
            // same layout UpdateAnimationCode builds: "p2103" gives gradeIndex 3 and typeIndex 1.
            gradeIndex = Convert.ToInt32(classCode.Substring(classCode.Length - 2, 2));

            // A saved grade outside the range falls back to minGrade's first semester with type 1.
            // With minGrade 2 and maxGrade 4 the valid values are 3 to 8, so 10 becomes 3.
            if (gradeIndex < minGrade*2-1 || gradeIndex > maxGrade*2)
            {
                gradeIndex = minGrade * 2 - 1;
                typeIndex = 1;
            }
            else
            {
                typeIndex = Convert.ToInt32(classCode.Substring(2, 1));
            }

            // Each call rebuilds animationCode and the second call sees the final pair; TurnPage
            // then fills the slots.
            ChooseGrade(gradeIndex);
            ChangeType(typeIndex);
            TurnPage("FrontPage");


        }
        else
        {
            ChooseGrade(gradeIndex);
            ChangeType(typeIndex);
            // OnlyUpdate keeps the static currentPage, clamped to the new maxPage, so the page
            // left for the video comes back.
            TurnPage("OnlyUpdate");
        }

        BGM.clip = BGM_Class;
        BGM.Play();
        OS.clip = OS_Introduce;
        OS.Play();
    }

    // Update is called once per frame
    void Update()
    {
        GameLoop();
    }

    void GameLoop()
    {
        switch (status)
        {        
            case GameStatus.LOADING:

                Curtain.enabled = true;
                // Alpha falls by Time.deltaTime / fadeTime per frame, so with fadeTime 0.5 the
                // fade lasts about half a second.
                if (Curtain.color.a > 0)
                    Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                else
                {
                    Curtain.enabled = false;
                    status = GameStatus.START;
                }
                break;

            case GameStatus.EXIT:
                Curtain.enabled = true;
                if (Curtain.color.a < 1)
                    Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                else
                {
                    // LeaveScene sets isQuit to change scene, and PlayVideo clears it to start the
                    // stored video.
                    if (isQuit)
                    {
                        GetComponent<ChangeScenes>().GoScene();
                    }
                    else
                    {
                        playVideo.GoVideo();
                    }
                    // END has no case, so the exit action runs once.
                    status = GameStatus.END;
                }

                BGM.Stop();
                OS.Stop();
                break;
        }
    }

    public void LeaveScene()
    {
        rememberData = false;
        isQuit = true;
        status = GameStatus.EXIT;
    }

    /// <summary>
    /// PV is the clicked slot, whose videoID TurnPage set. Setting rememberData brings back this
    /// grade, type and page after the video.
    /// </summary>
    public void PlayVideo(PlayVideo PV)
    {
        rememberData = true;
        playVideo = PV;

        var data = MainData.GetCourseContent(PV.videoID);
        string[] gradeName = new string[]
        { "一年級上", "一年級下", "二年級上", "二年級下", "三年級上", "三年級下",
            "四年級上", "四年級下", "五年級上", "五年級下", "六年級上", "六年級下" };
        string[] typeName = new string[] { "翰林", "南一", "康軒" };

        // The labels are read at gradeIndex - 1 and typeIndex - 1, so gradeIndex 3 picks the third
        // of the twelve grade labels.
        UpdateUsageHistory.UpdateData(new string[]
        {
            "小學館" , subjectString ,
            data.title, gradeName[gradeIndex-1], typeName[typeIndex-1]
        });
        isQuit = false;
        status = GameStatus.EXIT;
    }

    /// <summary>
    /// index is 1-based. Every type button gets its locked sprite, then only the chosen one gets
    /// its active sprite.
    /// </summary>
    public void ChangeType(int index)
    {
        typeIndex = index;
        for (var i = 0; i < TypeBtn.Length; i++)
        {
            TypeBtn[i].GetComponent<Image>().sprite = TypeBtnSpr_Lock[i];
        }

        TypeBtn[typeIndex - 1].GetComponent<Image>().sprite = TypeBtnSpr[typeIndex - 1];
        UpdateAnimationCode();
    }
    public void TurnPage(string command)
    {
        switch (command)
        {
            case "FrontPage":
                currentPage = 0;
                break;
            case "TurnLeft":
                currentPage--;
                break;
            case "TurnRight":
                currentPage++;
                break;
            case "LastPage":
                currentPage = maxPage;
                break;
            case "OnlyUpdate":
                break;
            default:
                break;
        }

        // Clamps to 0..maxPage, so TurnLeft on page 0 or TurnRight on the last page leaves the
        // page unchanged.
        if (currentPage <= 0)
        {
            currentPage = 0;
        }
        else if (currentPage >= maxPage)
        {
            currentPage = maxPage;
        }

        for (int i = 0; i < 4; i++)
        {
            // Four slots per page, so page 2 shows items 8 to 11.
            int item = currentPage * 4 + i;
            // Titles are read at the same index as the course ids, so both lists must share one
            // order.
            var classTitleList = MainData.GetTitleList(subject, typeIndex, gradeIndex);
            if (item < animationCode.Count)
            {
                ClassBtn[i].SetActive(true);
                ClassBtn[i].GetComponent<Button>().enabled = true;
                ClassText[i].text = classTitleList[item];
                ClassBtn[i].GetComponent<PlayVideo>().videoID = animationCode[item];


                // Sprite 0 marks a lesson already set as homework; sprite 1 marks one that is not.
                var homeworkState = MainData.SearchHomework(animationCode[item]) ? 0 : 1;

                HomeworkBtn[i].GetComponent<Image>().sprite = HomeworkBtnSpr[homeworkState];
            }
            else
            {
                // Slots past the end are hidden, with their id cleared and the button disabled, so
                // no id from an earlier page stays.
                ClassBtn[i].SetActive(false);
                ClassText[i].text = null;
                ClassBtn[i].GetComponent<PlayVideo>().videoID = null;

                HomeworkBtn[i].GetComponent<Image>().sprite = HomeworkBtnSpr[1];

                ClassBtn[i].GetComponent<Button>().enabled = false;
            }
        }
    }
    public void ClickHomeworkBtn(int index)
    {
        // Maps slot 0 to 3 onto the list as TurnPage does: slot 1 on page 2 is item 9.
        int indexInAroA = currentPage * 4 + index;

        // Lessons flagged noContent can't be set as homework.
        if (MainData.GetCourseContent(animationCode[indexInAroA]).noContent)
        {
            return;
        }

        // An existing entry for the current player is deleted; otherwise one is created with the
        // subject label and title. The sprite follows the new state, and SaveAll stores it.
        if (MainData.SearchHomework(animationCode[indexInAroA]))
        {
            MainData.DeleteHomework(MainData.usePlayer, animationCode[indexInAroA]);
            HomeworkBtn[index].GetComponent<Image>().sprite = HomeworkBtnSpr[1];
        }
        else
        {
            MainData.CreateHomework(animationCode[indexInAroA],
                "小學館", subjectString,
                MainData.GetCourseContent(animationCode[indexInAroA]).title);
            HomeworkBtn[index].GetComponent<Image>().sprite = HomeworkBtnSpr[0];
        }



        MainData.SaveAll();
    }

    public void GradeBoardBtn(bool index)
    {
        GradeBoard.SetActive(index);
    }

    /// <summary>
    /// The parameters shadow the fields of the same names. All twelve buttons are hidden, then two
    /// per grade in range are shown.
    /// </summary>
    void ResetGradeBtn(int minGrade, int maxGrade)
    {
        float height_pos_init;
        float width_pos_init;
        float offsetHeight;

        for (int i = 0; i < 12; i++)
        {
            GradeBtn[i].SetActive(false);
        }

        height_pos_init = 235.0f;
        width_pos_init = 150.0f;
        offsetHeight = 110.0f;

        for (int i = minGrade - 1; i < maxGrade; i++)
        {
            // Rows start at y 235 and step down 110 per grade, so with minGrade 2 to 4 the rows
            // are at 235, 125 and 15.
            var pos_height = height_pos_init - ((i - (minGrade - 1)) * offsetHeight);

            for (int j = 0; j < 2; j++)
            {
                var pos_width = (j == 0) ? (-width_pos_init) : width_pos_init;

                // Semester buttons sit at x -150 and +150 and are numbered i*2+j, so grade 3 uses
                // buttons 4 and 5.
                GradeBtn[i * 2 + j].SetActive(true);
                GradeBtn[i * 2 + j].transform.localPosition = new Vector3(pos_width, pos_height, 0);
            }

        }

    }
    /// <summary>
    /// index is the 1-based semester value. It picks the grade text sprite, closes the grade board
    /// and rebuilds the list.
    /// </summary>
    public void ChooseGrade(int index)
    {
        gradeIndex = index;
        GradeText.GetComponent<Image>().sprite = GradeTextSpr[gradeIndex - 1];
        GradeBoardBtn(false);
        UpdateAnimationCode();
    }

    void UpdateAnimationCode()
    {
        string p = "p";
        string s = subject.ToString();
        string gt = typeIndex.ToString();
        string grade = gradeIndex.ToString().PadLeft(2, '0');

        // Subject 2, type 1 and grade 3 give "p2103"; padding keeps the grade two digits, so grade
        // 12 gives "p2112".
        classCode = p + s + gt + grade;

        List<string> animation = MainData.GetCourseGroup(classCode);

        // With no course group the list is emptied, so no lesson of the previous group stays.
        if (animation == null)
        {
            Debug.Log("查無資料");
            animationCode.Clear();
            maxPage = 0;
            return;
        }
        //clear buffer
        animationCode.Clear();
        //copy data from lesson
        foreach (string temp in animation)
        {
            animationCode.Add(temp);
        }
        // Nine ids give (9 - 1) / 4 = 2 and eight give 1; an empty list gives 0, because integer
        // division truncates toward zero.
        maxPage = (animationCode.Count - 1) / 4;
    }
}
