/*
 * Shows a paged menu of English word courses in two groups, four per page, where each slot can
 * start a course or toggle it as homework. Start reads both groups' course IDs, looks up a picture
 * for each and sets LoadFlag; the next Update fills the slots through ChangePage and fades the
 * curtain out. Button handlers change page or group and re-run ChangePage, or fade the curtain in
 * and then change scene. The chosen group and page are static, so coming back to this scene shows
 * the same page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class A44_WordLearning : MonoBehaviour
{
    /// <summary>
    /// Full-screen cover whose alpha fades down on entry and up before leaving. While it is
    /// enabled, the course buttons ignore presses.
    /// </summary>
    public Image Curtain;
    public GameObject[] MenuFrame;   //frame
    public GameObject[] MenuPic;    //menu
    public GameObject[] HomeWorkBtn;    //homework
    public Sprite[] HomeWorkBtnSr;
    public ImageNumber[] CourseNum;
    public GameObject MenuId;
    public Sprite[] MenuIdSr;
    public GameObject[] ButMask;
    public SpriteRenderer[] ChooseBtn;  
    public Sprite[] ChooseBtnSr;

    public  ChangeScenes ChangeS;
    public AudioSource BGM_Player;
    public AudioSource Voice;
    public AudioClip MenuOS;
    public AudioClip[] SelectMenuOs;
    public string[] MenuName;
    public Data_ImageList MyImage;
    /// <summary>
    /// Course IDs per group: index 0 holds the A44a group and index 1 the A44b group.
    /// </summary>
    List<List<string>> CourseString = new List<List<string>>();
    /// <summary>
    /// Pictures per group, in the same order as CourseString, so one index gives both an ID and its
    /// picture. A null entry means MyImage had no image for that ID.
    /// </summary>
    List<List<Sprite>> MenuSprList = new List<List<Sprite>>() { new List<Sprite>(),new List<Sprite>()};
    private GameObject LoadPrefab;

    /// <summary>
    /// Set on the first frame the fade-out completes. The branch keeps running every frame after
    /// that, so this flag lets GoScene run only once.
    /// </summary>
    private bool EnterExitBtn;
    private bool LoadFlag;
    private bool FadeInFlag;
    private bool FadeOutFlag;
    private float fadeInTime = 0.5f;
    private float fadeOutTime = 0.5f;

    /// <summary>
    /// Static, so the page survives leaving and reloading the scene. ChangePage writes it and Start
    /// copies it back into NowPage.
    /// </summary>
    static private int SavePage;
    private int NowPage;
    private int TotalPage;
    /// <summary>
    /// Static group selection (0 or 1) shared across reloads. Exit_Menu resets it to 0 together
    /// with SavePage.
    /// </summary>
    static private int MenuIndex;
    private void Start()
    {
        MainData.LoadAll();
        SystemData.LoadSystem();
        // The loading overlay stays up until Update has filled the first page and destroyed it.
        GameObject _Lod = Resources.Load<GameObject>("A00_loading");
        LoadPrefab = Instantiate(_Lod);
        CourseString.Add(MainData.GetCourseGroup("A44a"));
        CourseString.Add(MainData.GetCourseGroup("A44b"));
        // Group 0 uses button sprites 0 and 3 and group 1 uses 1 and 2. ChooseMenu repeats the
        // same choice.
        MenuId.GetComponent<SpriteRenderer>().sprite = MenuIdSr[MenuIndex];
        if (MenuIndex == 0)
        {
            ChooseBtn[0].sprite = ChooseBtnSr[0];
            ChooseBtn[1].sprite = ChooseBtnSr[3];
        }
        else
        {
            ChooseBtn[0].sprite = ChooseBtnSr[1];
            ChooseBtn[1].sprite = ChooseBtnSr[2];
        }

        BGM_Player.Stop();
        // Pictures for both groups are prepared now, so switching groups later needs no lookup.
        for (int i = 0; i < CourseString[0].Count; i++)
        {
            MenuSprList[0].Add(SearchImage(CourseString[0][i]));
        }
        for (int i = 0; i < CourseString[1].Count; i++)
        {
            MenuSprList[1].Add(SearchImage(CourseString[1][i]));
        }
        // Slot filling waits for the next Update. NowPage restores the page saved before the last
        // scene change.
        LoadFlag = true;
        NowPage = SavePage;
    }
    /// <summary>
    /// Linear search of MyImage that returns the first image whose ID matches, or null if none
    /// does. A null leaves that slot's sprite empty.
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
    void Update()
    {
        if (LoadFlag)
        {
            for (int i = 0; i < MenuPic.Length && i < MenuSprList[MenuIndex].Count; i++)
            {
                // Only slots the group has courses for; ChangePage then overwrites these per
                // page.
                MenuPic[i].GetComponent<SpriteRenderer>().sprite = MenuSprList[MenuIndex][i];
            }
            // The page count is the course count divided by four, rounded up: 10 courses give 10/4
            // + 1 = 3 pages, and 8 give 2.
            TotalPage = ((MenuSprList[MenuIndex].Count % 4 == 0) ? (MenuSprList[MenuIndex].Count / 4) : (MenuSprList[MenuIndex].Count / 4 + 1));
            ChangePage();
            // Clearing the flag makes this setup run once; the fade-in branch takes over from the
            // next frame.
            LoadFlag = false;
            FadeInFlag = true;
            Destroy(LoadPrefab.gameObject);
        }
        if (FadeInFlag)
        {
            // Alpha drops by deltaTime / 0.5 each frame, so the fade lasts about half a second. At
            // zero the curtain is disabled, which also unlocks the course buttons.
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
            if (Curtain.color.a < 1f)
            {
                Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            }
            else
            {
                if (EnterExitBtn == false)
                {
                    EnterExitBtn = true;
                    // ScenesID was set by EnterPlay or Exit_Menu before the fade started.
                    ChangeS.GoScene();
                }
                
            }
        }
    }
    /// <summary>
    /// Redraws the four slots for NowPage; slot s shows course NowPage*4 + s. On the last page of
    /// 10 courses (NowPage 2), courses 8 and 9 fill slots 0 and 1, while slots 2 and 3 hide their
    /// frame and turn their mask on.
    /// </summary>
    void ChangePage()
    {
        TotalPage = ((MenuSprList[MenuIndex].Count % 4 == 0) ? (MenuSprList[MenuIndex].Count / 4) : (MenuSprList[MenuIndex].Count / 4 + 1));
        for (int i =  NowPage *4; i <NowPage * 4 + 4; i++)
        {
            if (i < CourseString[MenuIndex].Count)
            {
                if(NowPage == 0)
                {
                    ButMask[i - NowPage * 4].SetActive(false);
                }
                else
                {
                    ButMask[i - NowPage * 4].SetActive(true);
                }
                MenuFrame[i - NowPage * 4].SetActive(true);
                MenuPic[i - NowPage * 4].GetComponent<SpriteRenderer>().sprite = MenuSprList[MenuIndex][i];
                // A homework key is the course ID plus a group suffix: A44a for group 0 and A44
                // for group 1. EnterHomeWork builds the same key.
                string SearchIdName = ((MenuIndex == 0) ? "A44a" : "A44");
                // The homework button shows sprite 1 if a homework entry exists for this course,
                // and sprite 0 if not.
                if (MainData.SearchHomework(CourseString[MenuIndex][i] + SearchIdName))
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
        // The page counter is shown 1-based. Saving NowPage here lets Start reopen this page after
        // a return.
        CourseNum[0].ValueOverride(NowPage + 1);
        CourseNum[1].ValueOverride(TotalPage);
        SavePage = NowPage;
    }
    #region -----Button event-----
    public void FirstPage()
    {
        if (NowPage == 0) { return; }
        NowPage = 0;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void PreviousPage()
    {
        if (NowPage > 0) { NowPage--; }
        else { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void NextPage()
    {
        // With zero pages, TotalPage - 1 is -1, so the page never advances.
        if (NowPage < TotalPage - 1) { NowPage++; }
        else { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void LastPage()
    {
        // The TotalPage == 0 check stops NowPage from being set to -1 when the group is empty.
        if (NowPage == TotalPage - 1 || TotalPage == 0) { return; }
        NowPage = TotalPage - 1;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    /// <summary>
    /// index is the slot 0–3 on the current page, so the course sits at NowPage*4 + index. Each
    /// press toggles the homework entry and its button sprite, then saves all data.
    /// </summary>
    public void EnterHomeWork(int index)
    {
        if (FadeOutFlag == true || Curtain.enabled == true) { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopVoice();
        string cName = CourseString[MenuIndex][NowPage * 4 + index];
        string SearchIdName = ((MenuIndex == 0) ? "A44a" : "A44");
        if (!MainData.SearchHomework(CourseString[MenuIndex][NowPage * 4 + index] + SearchIdName))
        {
            HomeWorkBtn[index].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[1];
            // The new entry stores the fixed hall label, the group's MenuName and the course
            // title.
            MainData.CreateHomework(cName + SearchIdName, "英語館", MenuName[MenuIndex], MainData.GetCourseContent(cName).title);
        }
        else//刪除作業
        {
            HomeWorkBtn[index].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[0];
            MainData.DeleteHomework(MainData.usePlayer, cName + SearchIdName);
        }
        MainData.SaveAll();
    }
    public void ChooseMenu(int index)
    {
        // Ignored during a fade-out, or while the curtain is still enabled because the fade-in has
        // not finished.
        if (FadeOutFlag == true || Curtain.enabled == true) { return; }
        MenuIndex = index;
        Audio.MyAudio.PlaySE("SE_Click");
        Voice.clip = SelectMenuOs[MenuIndex];
        Voice.Play();
        MenuId.GetComponent<SpriteRenderer>().sprite = MenuIdSr[MenuIndex];
        if (MenuIndex == 0)
        {
            ChooseBtn[0].sprite = ChooseBtnSr[0];
            ChooseBtn[1].sprite = ChooseBtnSr[3];
        }
        else
        {
            ChooseBtn[0].sprite = ChooseBtnSr[1];
            ChooseBtn[1].sprite = ChooseBtnSr[2];
        }
        // The page resets to 0 because the other group may have fewer pages.
        NowPage = 0;
        ChangePage();
    }
    /// <summary>
    /// Starts the fade-out; the scene change itself happens in Update once the curtain is opaque.
    /// Group 0 courses load a scene named after the course. Group 1 courses go to the shared video
    /// scene, which is first told which video to play and which scene to return to.
    /// </summary>
    public void EnterPlay(int index)
    {
        if (FadeOutFlag == true || Curtain.enabled == true) { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        Audio.MyAudio.StopVoice();

        var data = MainData.GetCourseContent(CourseString[MenuIndex][NowPage * 4 + index]);
        UpdateUsageHistory.UpdateData(new string[] { "英語館", MenuName[MenuIndex], data.title });
        Curtain.enabled = true;
        FadeOutFlag = true;

        if (MenuIndex == 0)
        {
            ChangeS.ScenesID = "A44_" + CourseString[MenuIndex][NowPage * 4 + index];
        }
        else
        {
            A44_VideoScene.exitScenesID = "Scenes_A44";
            A44_VideoScene.playVideoID = CourseString[MenuIndex][NowPage * 4 + index] + "A44";
            ChangeS.ScenesID = "Scenes_A44_Video";
        }
    }
    public void Exit_Menu()
    {
        if (FadeInFlag || FadeOutFlag) { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        Audio.MyAudio.StopVoice();
        ChangeS.ScenesID = "Scenes_A11";
        // Resetting the static fields makes the next visit start at group 0, page 0.
        SavePage = 0;
        MenuIndex = 0;
        FadeOutFlag = true;
        Curtain.enabled = true;
    }
    #endregion
}
