/*
 * Runs a paged lesson menu for several lesson groups. Start loads save and system data, shows a
 * loading prefab, marks the current group's button and fills MenuSprList with one sprite per
 * lesson ID of that group. The first Update then draws the saved page, removes the loading prefab
 * and fades the Curtain out. Pages hold four lessons each, and ChangePage redraws the slots,
 * masks, homework icons and page counter from NowPage. The button handlers toggle homework
 * records, switch groups, or start a fade-out that ends in ChangeS.GoScene, while the static
 * fields keep the page and group and pass the picked lesson to the next scene.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class A45_natureMenu : MonoBehaviour
{

    public Image Curtain;
    /// <summary>
    /// Both fades move alpha by Time.deltaTime divided by these times each frame, so a full fade
    /// takes about half a second.
    /// </summary>
    float fadeInTime = 0.5f;
    float fadeOutTime = 0.5f;

    public GameObject[] MenuFrame;//總共4格
    public GameObject[] MenuPic;//總共有4格

    public GameObject[] HomeWorkBtn; //作業按鈕
    public GameObject[] MenuChooseBtn; //挑選課程

    public Sprite[] HomeWorkBtnSr;//作業按鈕圖片

    /// <summary>
    /// Index 0 shows NowPage + 1 and index 1 shows TotalPage.
    /// </summary>
    public ImageNumber[] CourseNum;

    public GameObject MenuId;//課程名稱
    public Sprite[] MenuIdSr; //課程名稱圖

    public string[] MenuName;

    /// <summary>
    /// Holds one sprite per lesson ID of the current group, in the same order as IdName, so index i
    /// of both refers to the same lesson; an entry is null when SearchImage finds no match.
    /// </summary>
    List<Sprite> MenuSprList = new List<Sprite>();

    GameObject LoadPrefab;
    /// <summary>
    /// Set once the fade-out reaches full alpha, so GoScene is called only once even though Update
    /// keeps running.
    /// </summary>
    bool EnterExitBtn;

    /// <summary>
    /// LoadFlag makes the first Update do the one-time layout; the two fade flags then drive the
    /// Curtain in Update.
    /// </summary>
    bool LoadFlag;
    bool FadeInFlag;
    bool FadeOutFlag;

    [System.Serializable]
    public class MenuId_Data
    {
        public string[] IdName;
    }
    /// <summary>
    /// Has one entry per lesson group, indexed by A45_MenuIndex, each listing that group's lesson
    /// IDs in display order.
    /// </summary>
    public List<MenuId_Data> MenuIdList;


    public GameObject[] ButMask;//遮罩
    /// <summary>
    /// Static, so the page survives leaving for a lesson scene and coming back; Exit_Menu resets it
    /// to 0.
    /// </summary>
    static int SavePage;
    int NowPage;//現在頁面
    int TotalPage;//總共頁數

    public ChangeScenes ChangeS;
    public AudioSource BGM_Player;
    public AudioSource Voice;
    public AudioSource SE_Player;
    public AudioClip MenuOS;

    public AudioClip[] SelectMenuOs;

    // Start is called before the first frame update
    void Start()
    {
        // Data must be loaded before ChangePage and the button handlers query homework or course
        // content.
        MainData.LoadAll();
        SystemData.LoadSystem();
        GameObject loading = (GameObject)Resources.Load("A00_loading");
        LoadPrefab = (GameObject)Instantiate(loading);

        MenuId.GetComponent<SpriteRenderer>().sprite = MenuIdSr[A45_MenuIndex];


        ChooseBtn_Sub();
        SetTitlePic(A45_MenuIndex);
        LoadFlag = true;
        // NowPage is first read in the first Update, so setting it after LoadFlag still takes
        // effect before the first draw.
        NowPage = SavePage;
    }

    /// <summary>
    /// Appends rather than replaces, so a caller switching groups clears MenuSprList first, as
    /// ChooseMenu does.
    /// </summary>
    void SetTitlePic(int index)
    {
        for (int i = 0; i < MenuIdList[index].IdName.Length; i++)
        {
            MenuSprList.Add((SearchImage(MenuIdList[index].IdName[i])));
        }
    }
    /// <summary>
    /// Linear search of MyImage.datas by exact ID that returns the first match, or null when none
    /// matches.
    /// </summary>
    Sprite SearchImage(string Id)
    {
        for (int i = 0; i < MyImage.datas.Count; i++)
        {
            if (MyImage.datas[i].ID == Id)
            {
                return MyImage.datas[i].image;
            }
        }
        return null;
    }
    // Update is called once per frame
    void Update()
    {
        if (LoadFlag)
        {
            // Puts the first lessons into the slots; ChangePage then overwrites them with those of
            // the saved page.
            for (int i = 0; i < MenuPic.Length; i++)
            {
                MenuPic[i].GetComponent<SpriteRenderer>().sprite = MenuSprList[i];
            }

            // Rounds the lesson count up to whole pages of four: 9 lessons give 9 / 4 = 2 with a
            // remainder, so 3 pages; 8 give exactly 2; 0 give 0.
            TotalPage = ((MenuIdList[A45_MenuIndex].IdName.Length % 4) == 0) ? MenuIdList[A45_MenuIndex].IdName.Length / 4 : MenuIdList[A45_MenuIndex].IdName.Length / 4 + 1;

            ChangePage();

            LoadFlag = false;
            FadeInFlag = true;
            // The loading prefab is removed only after the first page is drawn.
            Destroy(LoadPrefab.gameObject);
        }

        if (FadeInFlag)
        {
            // Once alpha reaches 0 the curtain is disabled, which unlocks EnterHomeWork and
            // EnterPlay, and the menu voice and BGM start.
            if (Curtain.color.a > 0)
            {
                Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeInTime);

            }
            else
            {
                Curtain.enabled = false;
                FadeInFlag = false;
                Voice.clip = MenuOS;
                Voice.Play();
                BGM_Player.Play();
            }
        }

        if (FadeOutFlag)
        {
            if (Curtain.color.a < 1)
            {
                Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            }
            else
            {
                // Update reaches this branch every frame at full alpha, and the EnterExitBtn guard
                // makes GoScene run once.
                if (!EnterExitBtn)
                {
                    EnterExitBtn = true;
                    ChangeS.GoScene();
                }
            }

        }
    }

    void ChangePage()
    {
        // Recomputed here because ChooseMenu can change the group without passing through the
        // first-Update path.
        TotalPage = ((MenuIdList[A45_MenuIndex].IdName.Length % 4) == 0) ? MenuIdList[A45_MenuIndex].IdName.Length / 4 : MenuIdList[A45_MenuIndex].IdName.Length / 4 + 1;
        // Walks the four list indices of the page, and the slot is i - NowPage * 4; for example,
        // page 2 covers lessons 8 to 11 in slots 0 to 3.
        for (int i = NowPage * 4; i < NowPage * 4 + 4; i++)
        {
            if (i < MenuIdList[A45_MenuIndex].IdName.Length)
            {
                // For filled slots the mask is hidden on page 0 and shown on every later page,
                // while empty slots always get their mask shown and frame hidden.
                if (NowPage == 0)
                {
                    ButMask[i - NowPage * 4].SetActive(false);

                }
                else
                {
                    ButMask[i - NowPage * 4].SetActive(true);

                }
                MenuFrame[i - NowPage * 4].SetActive(true);
                MenuPic[i - NowPage * 4].GetComponent<SpriteRenderer>().sprite = MenuSprList[i];
                // Homework is keyed by lesson ID plus the suffix A45, the same key EnterHomeWork
                // creates and deletes, so sprite 1 marks a lesson with homework and sprite 0 one
                // without.
                if (MainData.SearchHomework(MenuIdList[A45_MenuIndex].IdName[i] + "A45"))
                {
                    HomeWorkBtn[i - NowPage * 4].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[1];
                }
                else
                {
                    HomeWorkBtn[i - NowPage * 4].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[0];
                }
            }
            else
            {
                ButMask[i - NowPage * 4].SetActive(true);
                MenuFrame[i - NowPage * 4].SetActive(false);

            }
        }

        CourseNum[0].ValueOverride(NowPage + 1);
        CourseNum[1].ValueOverride(TotalPage);
        // Kept in the static field so a later return to this scene reopens this page.
        SavePage = NowPage;
    }

    public void FirstPage()
    {
        if (NowPage == 0)
            return;

        NowPage = 0;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void PreviousPage()
    {
        if (NowPage > 0)
        {
            NowPage--;
        }
        else return;//如果已經回到最前面頁，就不再執行
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void NextPage()
    {
        if (NowPage < TotalPage - 1)//如果已經是最後面1頁，就不再執行
        {
            NowPage++;
        }
        else return;

        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void LastPage()
    {
        // An empty group gives TotalPage 0, which would otherwise set NowPage to -1.
        if (NowPage == TotalPage - 1 || TotalPage == 0)
            return;
        NowPage = TotalPage - 1;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    void ChooseBtn_Sub()
    {
        // Activates the first child of only the current group's button, as its selected marker.
        for (int i = 0; i < MenuChooseBtn.Length; i++)
        {
            if (i == A45_MenuIndex)
            {

                MenuChooseBtn[i].transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                MenuChooseBtn[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }

        MenuId.GetComponent<SpriteRenderer>().sprite = MenuIdSr[A45_MenuIndex];
    }
    /// <summary>
    /// index is the slot 0 to 3 on the current page, and the lesson is NowPage * 4 + index. Calls
    /// are ignored while the curtain is enabled, that is during either fade.
    /// </summary>
    public void EnterHomeWork(int index)
    {
        if (FadeOutFlag || Curtain.enabled)
            return;
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopVoice();
        string courseID;
        courseID = MenuIdList[A45_MenuIndex].IdName[NowPage * 4 + index];
        string fix = "A45";
        // Toggles the record: it is created when absent and deleted for MainData.usePlayer when
        // present, then saved either way, and the slot icon is set directly rather than through
        // ChangePage.
        if (!MainData.SearchHomework(courseID + fix))
        {
            HomeWorkBtn[index].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[1];
            MainData.CreateHomework(courseID + fix, "英語館", MenuName[A45_MenuIndex], MainData.GetCourseContent(courseID).title);//創作業
        }
        else
        {
            HomeWorkBtn[index].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[0];
            MainData.DeleteHomework(MainData.usePlayer, courseID + fix);//刪作業
        }
        MainData.SaveAll();
    }

    /// <summary>
    /// Picking the current group does nothing; any other choice resets the marker, title, voice,
    /// sprite list and page, with the view on page 0.
    /// </summary>
    public void ChooseMenu(int index)
    {
        if (A45_MenuIndex == index)
        {
            return;
        }
        A45_MenuIndex = index;

        ChooseBtn_Sub();
        Audio.MyAudio.PlaySE("SE_Click");
        Voice.clip = SelectMenuOs[A45_MenuIndex];
        Voice.Play();

        // Cleared first because SetTitlePic appends.
        MenuSprList.Clear();
        SetTitlePic(A45_MenuIndex);

        NowPage = 0;
        ChangePage();
    }

    /// <summary>
    /// Static, so the chosen group outlives this scene; Exit_Menu sets it back to 0.
    /// </summary>
    public static int A45_MenuIndex = 0;
    public static int A45_TitleIndex;
    public static string A45_TitleName;

    /// <summary>
    /// Starts the fade-out toward the lesson scene. ScenesID is read by GoScene only when the
    /// curtain is opaque, so setting it after FadeOutFlag within this call is in time.
    /// </summary>
    public void EnterPlay(int index)
    {
        if (FadeOutFlag || Curtain.enabled)
            return;
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        Audio.MyAudio.StopVoice();
        Curtain.enabled = true;
        FadeOutFlag = true;
        // For example, slot 2 on page 1 gives title index 6.
        A45_TitleIndex = NowPage * 4 + index;
        A45_TitleName = MenuIdList[A45_MenuIndex].IdName[A45_TitleIndex];
        Data_ClassContent temp = MainData.GetCourseContent(A45_TitleName);
        UpdateUsageHistory.UpdateData(new string[] { "英語館", MenuName[A45_MenuIndex], temp.title });
        ChangeS.ScenesID = "Scenes_A45_Control";
    }

    public Data_ImageList MyImage;

    /// <summary>
    /// Blocked while either fade runs; it resets the saved page and group so the next visit opens
    /// group 0 at page 0.
    /// </summary>
    public void Exit_Menu()
    {
        if (FadeInFlag || FadeOutFlag)
            return;
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        Audio.MyAudio.StopVoice();
        ChangeS.ScenesID = "Scenes_A11";
        SavePage = 0;
        A45_MenuIndex = 0;
        FadeOutFlag = true;
        Curtain.enabled = true;
    }
}
