/*
 * Shows one subject's lessons for a chosen grade and textbook type, four to a page, each with a
 * homework toggle. Start reads the grade and type from the saved class-year id on a fresh entry,
 * or from static fields when returning from a video. ChooseGrade and ChangeType each rebuild
 * animationCode through UpdateAnimationCode, and TurnPage then copies titles and ids into the four
 * slots. Each frame, GameLoop fades the curtain out after load; on exit it fades the curtain in,
 * then leaves the scene or plays the stored video.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

public class A19_LifeStudies : MonoBehaviour
{
    private string classCode;
    /// <summary>
    /// Kept static across scene loads. It is true after PlayVideo and false after LeaveScene; when
    /// true, ResetScenes restores the previous grade, type and page.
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
    /// Last page index, set by UpdateAnimationCode; an empty list or one of up to four ids gives 0.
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
    /// Ranges over 1 to 12, two values per grade: grade 4 is 7 and 8, and minGrade*2-1 is the first
    /// value of minGrade.
    /// </summary>
    public static int gradeIndex;
    public GameObject[] GradeBtn;
    public GameObject GradeText;
    public Sprite[] GradeTextSpr;

    [Space(5),Range(1,6)] public int maxGrade = 6;
    [Range(1, 6)] public int minGrade = 1;

    private enum GameStatus { LOADING, START, EXIT, END };
    private bool isQuit;
    public int subject = 3;
    private PlayVideo playVideo;

    /// <summary>
    /// The default is LOADING, being the first enum member, so the scene opens with the curtain
    /// fading away.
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
            // The last two characters give the grade and the character at index 2 gives the type,
            // as UpdateAnimationCode builds them: "p3207" gives grade 7, type 2.
            gradeIndex = Convert.ToInt32(classCode.Substring(classCode.Length-2, 2));

            // Out-of-range saved grades reset to minGrade's first semester and type 1; with
            // minGrade 1 and maxGrade 3, 8 is kept and 9 becomes 1.
            if (gradeIndex < minGrade*2-1 || gradeIndex > maxGrade*2)
            {
                gradeIndex = minGrade * 2 - 1;
                typeIndex = 1;
            }
            else
            {
                typeIndex = Convert.ToInt32(classCode.Substring(2, 1));
            }

            // Both calls rebuild the course list, the second with the final grade and type;
            // TurnPage must follow to fill the slots.
            ChooseGrade(gradeIndex);
            ChangeType(typeIndex);
            TurnPage("FrontPage");


        }
        else
        {
            ChooseGrade(gradeIndex);
            ChangeType(typeIndex);
            // The static currentPage is kept here, so returning from a video shows the same page,
            // clamped to maxPage.
            TurnPage("OnlyUpdate");
        }

        BGM.clip= BGM_Class;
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
                // Each frame removes Time.deltaTime / fadeTime of alpha; with fadeTime 0.5 that is
                // 2 per second, so about half a second in all.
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
                    // isQuit is true after LeaveScene, which changes scene, and false after
                    // PlayVideo, which starts the stored video.
                    if (isQuit)
                    {
                        GetComponent<ChangeScenes>().GoScene();
                    }
                    else
                    {
                        playVideo.GoVideo();
                    }
                    // With no END case the exit action fires once.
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
    /// Receives the clicked slot, whose videoID TurnPage filled, and sets rememberData so this
    /// grade, type and page return afterwards.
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

        // Grade and type labels come from gradeIndex - 1 and typeIndex - 1; typeIndex 2 picks the
        // second of the three type labels.
        UpdateUsageHistory.UpdateData( new string[]
        {
            "小學館" ,subjectString ,
            data.title, gradeName[gradeIndex-1], typeName[typeIndex-1]
        });
        isQuit = false;
        status = GameStatus.EXIT;
    }

    /// <summary>
    /// 1-based index. All type buttons get locked sprites, then the chosen one gets its unlocked
    /// sprite before the list is rebuilt.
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

        // The page stays within 0..maxPage, so paging past either end has no effect.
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
            // Slot i on page p shows item p*4 + i; page 1 covers items 4 to 7.
            int item = currentPage * 4 + i;
            // Titles are looked up by the same item index as the ids, so both lists must be in the
            // same order.
            var classTitleList = MainData.GetTitleList(subject, typeIndex, gradeIndex);
            if (item < animationCode.Count)
            {
                ClassBtn[i].SetActive(true);
                ClassBtn[i].GetComponent<Button>().enabled = true;
                ClassText[i].text = classTitleList[item];
                ClassBtn[i].GetComponent<PlayVideo>().videoID = animationCode[item];

                
                // Homework sprite 0 means set, sprite 1 means not set.
                var homeworkState = MainData.SearchHomework(animationCode[item]) ? 0 : 1;
                
                HomeworkBtn[i].GetComponent<Image>().sprite = HomeworkBtnSpr[homeworkState];
            }
            else
            {
                // An unused slot is hidden, its id is cleared and its button disabled, so no
                // earlier page's lesson can be started.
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
        // The slot maps to the list position the same way TurnPage does: slot 3 on page 1 is item
        // 7.
        int indexInAroA = currentPage * 4 + index;

        // Clicks on noContent lessons are ignored.
        if (MainData.GetCourseContent(animationCode[indexInAroA]).noContent)
        {
            return;
        }

        // The click toggles the entry: it deletes the current player's entry if one exists,
        // otherwise it creates one with the subject label and course title. The sprite is updated,
        // then the change is saved.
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
    /// The parameters hide the fields of the same names. The twelve buttons are hidden, then only
    /// those of grades in range are placed.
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
            // Top row at y 235, 110 lower per grade after minGrade; minGrade 1 and maxGrade 6 put
            // grade 6 at y -315.
            var pos_height = height_pos_init - ((i - (minGrade - 1)) * offsetHeight);

            for (int j = 0; j < 2; j++)
            {
                var pos_width = (j == 0) ? (-width_pos_init) : width_pos_init;

                // Button i*2+j: j 0 sits at x -150 and j 1 at x +150, so grade 1 uses buttons 0
                // and 1.
                GradeBtn[i * 2 + j].SetActive(true);
                GradeBtn[i * 2 + j].transform.localPosition = new Vector3(pos_width, pos_height, 0);
            }

        }

    }
    /// <summary>
    /// Takes the 1-based semester value, shows its grade text sprite, hides the grade board and
    /// rebuilds the list.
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

        // Subject 3, type 2 and grade 7 give "p3207"; the grade is padded to two digits.
        classCode = p + s + gt + grade;

        List<string> animation = MainData.GetCourseGroup(classCode);

        // A missing group empties the list, so no lesson of the previous group is shown.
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
        // Five ids give (5 - 1) / 4 = 1 and four give 0; zero ids also give 0, since -1 / 4
        // truncates to 0.
        maxPage = (animationCode.Count - 1) / 4;
    }
}
