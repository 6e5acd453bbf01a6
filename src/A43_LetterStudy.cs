/*
 * Runs a paged menu of courses split into two groups, where each page shows four course pictures
 * with a homework toggle under each. Start loads the data, builds one sprite list per group by
 * matching course IDs against MyImage entries, and raises LoadFlag. The next Update fills the
 * pictures, draws the current page and starts fading the curtain out. The page buttons and
 * ChooseMenu change NowPage or MenuIndex and then call ChangePage to redraw. EnterPlay and
 * Exit_Menu set a target scene and fade the curtain in, and Update calls ChangeS.GoScene once the
 * curtain is opaque.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class A43_LetterStudy : MonoBehaviour
{
    public Image Curtain;
    public GameObject[] MenuFrame;
    public GameObject[] MenuPic;
    public GameObject[] HomeWorkBtn;
    public Sprite[] HomeWorkBtnSr;
    public ImageNumber[] CourseNum;
    public GameObject MenuId;
    public Sprite[] MenuIdSr;
    public SpriteRenderer[] ChooseBtn;
    public Sprite[] ChooseBtnSr;
    public GameObject[] ButMask;
    public ChangeScenes ChangeS;
    public AudioSource BGM_Player;
    public AudioSource Voice;
    public AudioClip MenuOS;
    public AudioClip[] SelectMenuOs;
    public string[] MenuName;
    public Data_ImageList MyImage;
    
    /// <summary>
    /// Holds one list of course IDs per group: index 0 comes from "A43a" and index 1 from "A43b".
    /// MenuIndex picks the list, and a visible slot maps to entry NowPage * 4 + slot.
    /// </summary>
    private List<List<string>> CourseString = new List<List<string>>();
    /// <summary>
    /// Runs parallel to CourseString, so entry i is the picture for course i. An entry is null when
    /// SearchImage finds no match.
    /// </summary>
    List<List<Sprite>> MenuSprList = new List<List<Sprite>>() { new List<Sprite>(), new List<Sprite>() };
    private GameObject LoadPrefab;
    /// <summary>
    /// Makes sure GoScene is called only once, because Update keeps seeing a fully opaque curtain
    /// on every later frame.
    /// </summary>
    private bool EnterExitBtn;
    private bool LoadFlag = false;
    private bool FadeInFlag = false;
    private bool FadeOutFlag = false;
    private float fadeInTime = 0.3f;
    private float fadeOutTime = 0.5f;
    /// <summary>
    /// Static, so the page survives leaving and reloading the scene. ChangePage writes it and
    /// Exit_Menu clears it.
    /// </summary>
    private static int SavePage;
    private int NowPage;
    private int TotalPage;
    /// <summary>
    /// Static group index, 0 or 1. Start reads it before any choice is made, so a returning player
    /// sees the last group chosen.
    /// </summary>
    private static int MenuIndex;

    void Start()
    {
        MainData.LoadAll();
        SystemData.LoadSystem();
        GameObject LoadObj = Resources.Load<GameObject>("A00_loading");
        LoadPrefab = Instantiate(LoadObj);

        CourseString.Add(MainData.GetCourseGroup("A43a"));
        CourseString.Add(MainData.GetCourseGroup("A43b"));

        // Each group shows its own pair of sprites: group 0 uses ChooseBtnSr 0 and 3, and group 1
        // uses 1 and 2.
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

        for (int i = 0; i < CourseString[0].Count; i++) 
        {
            MenuSprList[0].Add(SearchImage(CourseString[0][i]));
        }
        for (int i = 0; i < CourseString[1].Count; i++)
        {
            MenuSprList[1].Add(SearchImage(CourseString[1][i]));
        }

        // Drawing waits for the first Update. FadeInFlag stays false until that frame has drawn
        // the page.
        LoadFlag = true;
        FadeInFlag = false;
        NowPage = SavePage;
        Destroy(LoadPrefab.gameObject);
    }
    /// <summary>
    /// Searches linearly and returns the image of the first entry whose ID matches, or null when
    /// none does.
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
            // Fills the slots the current group has entries for; ChangePage then redraws only the
            // visible page.
            for (int i = 0; i < MenuPic.Length && i < MenuSprList[MenuIndex].Count; i++) 
            {
                MenuPic[i].GetComponent<SpriteRenderer>().sprite = MenuSprList[MenuIndex][i];
            }
            // Divides by 4 and rounds up: 9 courses give 9 / 4 + 1 = 3 pages, 8 give 2 pages and 0
            // give 0 pages.
            TotalPage = MenuSprList[MenuIndex].Count % 4 == 0 ? MenuSprList[MenuIndex].Count / 4 : (MenuSprList[MenuIndex].Count / 4) + 1;
            // NowPage was restored from SavePage in Start, so this reopens the page the player
            // left.
            ChangePage();
            LoadFlag = false;
            FadeInFlag = true;
        }

        if (FadeInFlag)
        {
            // Alpha drops by deltaTime / 0.3 each frame, so a fade from 1 takes about 0.3 s. Input
            // stays blocked until the curtain is disabled here.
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
            // Alpha rises by deltaTime / 0.5 each frame, so the fade takes about half a second
            // before the scene changes.
            if (Curtain.color.a < 1)
            {
                Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            }
            else
            {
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
        // Recomputed here because ChooseMenu switches groups without passing through Update.
        TotalPage = MenuSprList[MenuIndex].Count % 4 == 0 ? MenuSprList[MenuIndex].Count / 4 : (MenuSprList[MenuIndex].Count / 4) + 1;
        // Page 2 covers entries 8 to 11, which go to slots i - 8 = 0 to 3.
        for (int i = NowPage * 4; i < NowPage * 4 + 4; i++) 
        {
            if (i < MenuSprList[MenuIndex].Count)
            {
                if (NowPage == 0)
                {  ButMask[i - NowPage * 4].SetActive(false); }
                else { ButMask[i - NowPage * 4].SetActive(true); }

                MenuFrame[i - NowPage * 4].SetActive(true);
                MenuPic[i - NowPage * 4].GetComponent<SpriteRenderer>().sprite = MenuSprList[MenuIndex][i];
                // Uses homework sprite 1 when the course already has homework and sprite 0 when it
                // does not.
                if (MainData.SearchHomework(CourseString[MenuIndex][i]))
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
                // A slot past the end of the list hides its frame and shows its mask. With 9
                // courses on page 2, slot 0 is filled and slots 1 to 3 are hidden.
                ButMask[i - NowPage * 4].SetActive(true);
                MenuFrame[i - NowPage * 4].SetActive(false);
            }
        }
        // Shows a 1-based page number next to the page total.
        CourseNum[0].ValueOverride(NowPage + 1);
        CourseNum[1].ValueOverride(TotalPage);
        SavePage = NowPage;
    }
    public void FirstPage() {
        if (NowPage == 0) { return; }
        NowPage = 0;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void PreviousPage() {
        if (NowPage > 0) { NowPage--; }
        else { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void NextPage() {
        // With 0 pages the test becomes NowPage < -1, which is false, so nothing happens.
        if (NowPage < TotalPage - 1) { NowPage++; }
        else { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void LastPage() {
        // The TotalPage == 0 test stops NowPage from becoming -1.
        if (NowPage == TotalPage - 1 || TotalPage == 0) { return; }
        NowPage = TotalPage - 1;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    public void EnterHomeWork(int index) {
        if (FadeOutFlag || Curtain.enabled) { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopVoice();
        // Toggles homework for course NowPage * 4 + index: it creates the entry when there is
        // none, and otherwise deletes it for MainData.usePlayer. The sprite is set directly rather
        // than by redrawing the page, and every toggle is saved.
        if (!MainData.SearchHomework(CourseString[MenuIndex][NowPage * 4 + index]))
        {
            HomeWorkBtn[index].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[1];
            MainData.CreateHomework(CourseString[MenuIndex][NowPage * 4 + index],"英語館", MenuName[MenuIndex]);
        }
        else
        {
            HomeWorkBtn[index].GetComponent<SpriteRenderer>().sprite = HomeWorkBtnSr[0];
            MainData.DeleteHomework(MainData.usePlayer, CourseString[MenuIndex][NowPage * 4 + index]);
        }
        MainData.SaveAll();
    }
    public void ChooseMenu(int index) 
    {
        if (FadeOutFlag || Curtain.enabled) { return; }
        // Stores the group in the static field, so the choice persists. The page is then reset to
        // 0 and redrawn.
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

        NowPage = 0;
        ChangePage();
    }
    public void EnterPlay(int index) 
    {
        if (FadeOutFlag || Curtain.enabled) { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        Audio.MyAudio.StopVoice();
        Curtain.enabled = true;
        FadeOutFlag = true;

        // Records the course title in the usage history under the label and the group's MenuName.
        Data_ClassContent SaveData = MainData.GetCourseContent(CourseString[MenuIndex][NowPage * 4 + index]);
        UpdateUsageHistory.UpdateData(new string[] { "英語館", MenuName[MenuIndex], SaveData.title });

        // These static VideoScene fields carry the chosen course ID and the return scene
        // "Scenes_A43" into the next scene.
        VideoScene.exitScenesID = "Scenes_A43";
        VideoScene.playVideoID = CourseString[MenuIndex][NowPage * 4 + index];
        ChangeS.ScenesID = "VideoScene";
    }
    public void Exit_Menu() {
        // Unlike the other handlers, this one is also blocked during the fade-in. It clears both
        // statics, so the next visit starts on group 0, page 0.
        if (FadeInFlag || FadeOutFlag) { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        Audio.MyAudio.StopVoice();
        ChangeS.ScenesID = "Scenes_A11";
        SavePage = 0;
        MenuIndex = 0;
        FadeOutFlag = true;
        Curtain.enabled = true;
    }
}
