/*
 * Runs a paged lesson menu for the one course group named by MenuID. Start loads save data,
 * fetches the group's lesson IDs into CourseString and a matching sprite for each into
 * MenuSprList. The first Update draws the saved page and fades the Curtain out, after which the
 * menu voice and BGM play. ChangePage shows four lessons per page with masks, homework icons and a
 * page counter, and the page buttons move NowPage and redraw. EnterPlay hands the chosen lesson to
 * VideoScene and Exit_Menu targets Scenes_A11; both fade out, and ChangeS.GoScene runs once the
 * curtain is opaque.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class English_Menu : MonoBehaviour
{

    public Image Curtain;
    /// <summary>
    /// Fade-in takes about 0.3 seconds and fade-out about 0.5, because alpha moves by deltaTime
    /// divided by these times each frame.
    /// </summary>
    float fadeInTime = 0.3f;
    float fadeOutTime = 0.5f;

    public GameObject[] MenuFrame;//總共4格
    public GameObject[] MenuPic;//總共有4格

    public GameObject[] HomeWorkBtn; //作業按鈕

    public Sprite[] HomeWorkBtnSr;//作業按鈕圖片

    public ImageNumber[] CourseNum;

    /// <summary>
    /// Index i matches CourseString[i]; an entry is null when no image has that ID.
    /// </summary>
    List<Sprite> MenuSprList = new List<Sprite>();

    List<string> CourseString;

    GameObject LoadPrefab;
    bool EnterExitBtn;

    bool LoadFlag;
    bool FadeInFlag;
    bool FadeOutFlag;

    public GameObject[] ButMask;//遮罩
    /// <summary>
    /// Static, so returning from a video reopens the same page, and it is shared by every instance
    /// whatever its MenuID; Exit_Menu resets it to 0.
    /// </summary>
    static int SavePage;
    int NowPage;//現在頁面
    int TotalPage;//總共頁數

    public ChangeScenes ChangeS;
    public AudioSource BGM_Player;
    public AudioSource Voice;
    public AudioClip MenuOS;
    public string MenuID;
    public string MenuName;

    // Start is called before the first frame update
    void Start()
    {
        MainData.LoadAll();
        SystemData.LoadSystem();
        GameObject loading = (GameObject)Resources.Load("A00_loading");
        LoadPrefab = (GameObject)Instantiate(loading);
        CourseString = MainData.GetCourseGroup(MenuID);
        // BGM stays stopped until the fade-in ends.
        BGM_Player.Stop();

        for (int i = 0; i < CourseString.Count; i++)
        {
            MenuSprList.Add((SearchImage(CourseString[i])));
        }
        LoadFlag = true;
        NowPage = SavePage;
        Destroy(LoadPrefab.gameObject);
    }

    Sprite SearchImage( string Id)
    {
        for (int i = 0; i < MyImage.datas.Count; i++)
        {
            if(MyImage.datas[i].ID == Id)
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
            // Fills the slots that have a lesson; ChangePage then draws the saved page.
            for (int i = 0; i < MenuPic.Length && i < MenuSprList.Count; i++)
            {
                MenuPic[i].GetComponent<SpriteRenderer>().sprite = MenuSprList[i];
            }

            // Rounds up to pages of four: 10 lessons give 2 full pages plus one for the remainder,
            // so 3.
            TotalPage = ((MenuSprList.Count % 4) == 0) ? MenuSprList.Count / 4 : MenuSprList.Count / 4 + 1;

            ChangePage();

            LoadFlag = false;
            FadeInFlag = true;
        }

        if (FadeInFlag)
        {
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
                // Update keeps reaching full alpha, and this guard makes GoScene run once.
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
        // The slot is i - NowPage * 4, so page 1 shows lessons 4 to 7; slots past the list end get
        // their mask shown and frame hidden.
        for (int i = NowPage * 4; i < NowPage * 4 + 4; i++)
        {
            if (i < MenuSprList.Count)
            {
                // Filled slots are unmasked only on page 0, and on any later page every slot's
                // mask is active.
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
                // Homework here is keyed by the bare lesson ID.
                if (MainData.SearchHomework(CourseString[i]))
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
            NowPage ++;
        }
        else return;

        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void LastPage()
    {
        // An empty list gives TotalPage 0, which would otherwise set NowPage to -1.
        if (NowPage == TotalPage - 1 || TotalPage == 0)
            return;
        NowPage = TotalPage - 1;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }

    /// <summary>
    /// Ignored while the curtain is enabled. Toggles the record for lesson NowPage * 4 + index,
    /// creating it when absent or deleting it for MainData.usePlayer when present, then saves; the
    /// slot icon is set directly.
    /// </summary>
    public void EnterHomeWork(int index)
    {
        if (FadeOutFlag || Curtain.enabled)
            return;
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopVoice();
        if (!MainData.SearchHomework(CourseString[NowPage * 4 + index]))
        {
            HomeWorkBtn[index].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[1];
            MainData.CreateHomework(CourseString[NowPage * 4 + index], "英語館", MenuName);
        }
        else
        {
            HomeWorkBtn[index].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[0];
            MainData.DeleteHomework(MainData.usePlayer, CourseString[NowPage * 4 + index]);
        }
        MainData.SaveAll();
    }

    /// <summary>
    /// Records usage, then tells VideoScene which lesson to play and to return to Scenes_ plus
    /// MenuID; GoScene reads ScenesID only after the fade-out completes.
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
        Data_ClassContent temp = MainData.GetCourseContent(CourseString[NowPage * 4 + index]);
        UpdateUsageHistory.UpdateData(new string[] { "英語館", MenuName, temp.title });
        VideoScene.exitScenesID = "Scenes_" + MenuID;
        VideoScene.playVideoID = CourseString[NowPage * 4 + index];
        ChangeS.ScenesID = "VideoScene";
    }

    public Data_ImageList MyImage;

    /// <summary>
    /// Blocked during either fade; the page is reset to 0 so the next visit opens the first page.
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
        FadeOutFlag = true;
        Curtain.enabled = true;
    }
}
