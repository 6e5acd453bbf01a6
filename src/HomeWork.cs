/*
 * Shows the current player's saved homework items four to a page, and lets the user page through
 * them, delete one or open one. HomeWorkInit reloads the saved data, copies the items newest-first
 * into HomeWorkList, works out the page count, clamps the static page number and fills the four
 * slots. ClickPlayVideo stores the chosen item's absolute index in the static H_PlayvideoIndex,
 * sets MainLobby.HomeWorkFlag, fades the curtain in and changes scene. While that flag is set,
 * Update finds a finished item with a pending animation, marks it done, shows its stamp after a
 * second, and ShowStamp swaps the stamp for the good mark when the clip ends. The static fields
 * keep the page and the played index across instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class HomeWork : MonoBehaviour
{
    /// <summary>
    /// Each slot array is indexed by slot 0–3 on the current page and needs at least four entries,
    /// because every page fill writes slots 0 to 3.
    /// </summary>
    public TextMeshProUGUI[] ThemePavilion;
    public TextMeshProUGUI[] Unit;
    public TextMeshProUGUI[] Course;
    public GameObject[] LessonObj;
    public GameObject[] GoodObj;
    public GameObject[] StampObj;
    public GameObject Curtain;
    public PlayVideo MyVideo;
    public ChangeScenes MyScenes;
    
    /// <summary>
    /// Filled in reverse save order, so index 0 is the newest item. An item's absolute index is
    /// page * 4 + slot.
    /// </summary>
    List<Data_HomeworkItem> HomeWorkList = new List<Data_HomeworkItem>();
    /// <summary>
    /// Static, so the page is kept when the component is created again; HomeWorkInit clamps it to
    /// the pages that exist.
    /// </summary>
    static public int H_NowPage = 0;
    /// <summary>
    /// ClickPlayVideo ignores clicks while this is false and clears it after a click; nothing in
    /// this class sets it back to true.
    /// </summary>
    public bool HWReStart = false;
    /// <summary>
    /// Seconds for the curtain fade: alpha rises by deltaTime / 0.5 each frame, so it goes from 0
    /// to 1 in about half a second.
    /// </summary>
    float fadeOutTime = 0.5f;
    /// <summary>
    /// Set by the first accepted click and not cleared in this class, so a second click cannot
    /// start another scene change.
    /// </summary>
    bool EnterBtn = false;
    int H_TotalPAge = 0;
    /// <summary>
    /// Absolute index into HomeWorkList of the item opened last. Its slot is index % 4, so index 6
    /// is slot 2.
    /// </summary>
    static int H_PlayvideoIndex;
    /// <summary>
    /// True from when the stamp appears until its clip has finished. It blocks clicks and turns on
    /// ShowStamp polling in Update.
    /// </summary>
    bool HStampFlag = false;
    AnimatorStateInfo AnimatorInfo;

    // Start is called before the first frame update
    void Start()
    {
        HomeWorkInit();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void HomeWorkInit()
    {
        // Reloads from saved data so that changes saved by other scenes are picked up before the
        // list is rebuilt.
        MainData.LoadAll();

        // Cleared first because DeleteList calls this again, and the items would otherwise be
        // appended twice.
        HomeWorkList.Clear();
        //改成新舊版預設A4
        for(int i = MainData.savedata.homeworkLists[MainData.usePlayer].items.Count-1; i >=0 ; i--)
        {
            HomeWorkList.Add(MainData.savedata.homeworkLists[MainData.usePlayer].items[i]);
        }

        //總頁數
        if (HomeWorkList.Count % 4 == 0)        
            H_TotalPAge = HomeWorkList.Count / 4;        
        else        
            H_TotalPAge = (HomeWorkList.Count / 4) + 1;        
        // Example: 9 items give 9 / 4 = 2 remainder 1, so 3 pages. A stored page of 3 becomes 2.
        // With 0 items there are 0 pages, and Max keeps the page at 0 instead of -1.
        if (H_NowPage > H_TotalPAge - 1) H_NowPage = Mathf.Max(H_TotalPAge - 1, 0);

        //開頭要顯示哪四個
        for (int i = H_NowPage * 4; i < (H_NowPage * 4) + 4; i++)
        {
            //列表內有東西
            if (i < HomeWorkList.Count)
            {                
                // The slot is i minus the page's first index. On page 2, items 8–11 go to slots
                // 0–3.
                LessonObj[i - (H_NowPage * 4)].SetActive(true);
                ThemePavilion[i - (H_NowPage * 4)].text = HomeWorkList[i].firstname;
                Unit[i - (H_NowPage * 4)].text = HomeWorkList[i].lastname;
                Course[i - (H_NowPage * 4)].text = HomeWorkList[i].title;
                if (HomeWorkList[i].finish == true)
                {
                    // A finished item whose animation is still pending keeps its good mark hidden,
                    // so the stamp sequence can reveal it.
                    GoodObj[i - (H_NowPage * 4)].SetActive(!HomeWorkList[i].finishAnimation);
                }
                else
                {
                    GoodObj[i - (H_NowPage * 4)].SetActive(false);
                }
            }
            //如果列表內沒東西
            else
            {
                // Slots past the end of the list are hidden and blanked so that a short last page
                // shows no leftover entries.
                LessonObj[i - (H_NowPage * 4)].SetActive(false);
                ThemePavilion[i - (H_NowPage * 4)].text = "";
                Unit[i - (H_NowPage * 4)].text = "";
                Course[i - (H_NowPage * 4)].text = "";
                GoodObj[i - (H_NowPage * 4)].SetActive(false);                
            }
        }
        // Hides every stamp and drops the stamp state, so a stamp that was playing does not stay
        // over a rebuilt page.
        CloseStamp();
        HStampFlag = false;
        // Cleared here; FadeOut sets it true just before it changes scene.
        SystemData.homeworkSystem = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Set by ClickPlayVideo before it leaves the scene, and cleared by ShowStamp once the
        // stamp has played. The stamp check runs only while it is set.
        if (MainLobby.HomeWorkFlag)
        {
            if (HomeWorkList.Count > 0)
            {
                // The index is bounds-checked because the list may have become shorter. Only an
                // item that is finished and still has a pending animation gets a stamp. Its
                // animation is marked done in the saved data.
                if (H_PlayvideoIndex < HomeWorkList.Count && HomeWorkList[H_PlayvideoIndex].finish == true && HomeWorkList[H_PlayvideoIndex].finishAnimation == true)
                {
                    MainData.SetHomeworkAnimationDone(HomeWorkList[H_PlayvideoIndex].id);
                    MainData.SaveAll();
                    
                    //show stamp effect to gurdian to view
                    if (!HStampFlag)
                    {                        
                        StartCoroutine(DelayShowStamp());                        
                    }
                }
            }
            else
            {
                Debug.LogError("HomeWorkList == null?");
            }
            // Polled every frame until ShowStamp sees that the stamp clip has finished.
            if(HStampFlag)
            {
                ShowStamp();
            }
        }
    }

    /// <summary>
    /// Waits one second, then shows the stamp in the played item's slot. Setting HStampFlag makes
    /// Update start polling ShowStamp.
    /// </summary>
    IEnumerator DelayShowStamp()
    {
        yield return new WaitForSeconds(1);
        StampObj[H_PlayvideoIndex % 4].SetActive(true);
        HStampFlag = true;
    }

    /// <summary>
    /// 蓋章
    /// </summary>
    void ShowStamp()
    {
        // Reads the state on animator layer 0. normalizedTime reaches 1.0 when one full pass of
        // that state has played.
        AnimatorInfo = StampObj[H_PlayvideoIndex % 4].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
        if (AnimatorInfo.normalizedTime < 1.0f)
        {
            return;
        }
        else
        {
            // Swaps the stamp for the good mark and clears HomeWorkFlag so Update stops the
            // sequence. It then saves.
            StampObj[H_PlayvideoIndex % 4].SetActive(false);
            GoodObj[H_PlayvideoIndex % 4].SetActive(true);
            MainLobby.HomeWorkFlag = false;
            MainData.SaveAll();
            HStampFlag = false;
        }
    }

    /// <summary>
    /// 關起章章
    /// </summary>
    void CloseStamp()
    {
        // Deactivates every stamp object. Page changes call this so that a stamp does not stay
        // over a different item.
        for (int i = 0; i < StampObj.Length; i++)
        {
            StampObj[i].SetActive(false);
        }
    }

    /// <summary>
    /// 轉場特效
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    IEnumerator FadeOut(int index)
    {
        Curtain.SetActive(true);
        // Adds alpha each frame until the curtain is opaque; only then does the scene change.
        while (Curtain.GetComponent<Image>().color.a < 1.0f)
        {
            Image CurObj = Curtain.GetComponent<Image>();
            CurObj.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            yield return null;
        }
        // Set just before leaving, and cleared again by HomeWorkInit.
        SystemData.homeworkSystem = true;
        MyScenes.GoScene();
    }

    /// <summary>
    /// 首頁
    /// </summary>
    public void FirstPage()
    {
        // Already on the first page, so nothing happens: no sound and no redraw.
        if (H_NowPage == 0)
            return;

        //音效
        Audio.MyAudio.PlaySE("SE_Click");

        CloseStamp();

        //從第一頁開始
        H_NowPage = 0;

        //開頭要顯示哪四個
        for (int i = 0; i < 4; i++)
        {
            //列表內有東西
            if (i < HomeWorkList.Count)
            {
                // The same fill as HomeWorkInit with page 0, so each slot number equals the item's
                // index.
                LessonObj[i].SetActive(true);
                ThemePavilion[i].text = HomeWorkList[i].firstname;
                Unit[i].text = HomeWorkList[i].lastname;
                Course[i].text = HomeWorkList[i].title;
                if (HomeWorkList[i].finish == true)
                {
                    GoodObj[i].SetActive(!HomeWorkList[i].finishAnimation);
                }
                else
                {
                    GoodObj[i - (H_NowPage * 4)].SetActive(false);
                }
            }
            //如果列表內沒東西
            else
            {
                LessonObj[i - (H_NowPage * 4)].SetActive(false);
                ThemePavilion[i - (H_NowPage * 4)].text = "";
                Unit[i - (H_NowPage * 4)].text = "";
                Course[i - (H_NowPage * 4)].text = "";
                GoodObj[i - (H_NowPage * 4)].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 點課程任務單
    /// </summary>
    public void ClickPlayVideo(int index)
    {
        //蓋章特效中防止點別的東西、防止按兩次，功能未重置防止點東西
        if (HStampFlag || EnterBtn || HWReStart == false)
            return;

        //音效
        Audio.MyAudio.PlaySE("SE_Click");

        //從哪個檔案，回到哪個檔案
        VideoScene.exitScenesID = "MainLobby";

        //抓到哪四個裡面的哪個
        H_PlayvideoIndex = H_NowPage * 4 + index;
        // index is the clicked slot, 0–3. Slot 1 on page 2 gives absolute item 9.
        string getID = HomeWorkList[H_NowPage * 4 + index].id;
        // Ids of four characters or fewer play in the general VideoScene. Longer ids are routed by
        // the three characters that start at position 4, except the A17 test, which reads from
        // position 5.
        Debug.Log(getID.Length);

        //判斷是否為特殊課程影片
        if(getID.Length > 4)
        {
            //判斷是否為 A44
            if (getID.Substring(4, 3) == "A44")
            {
                //課程如果是單一個章節，跳轉到對應的場景
                if(getID.Length == 8)
                {
                    //用 A44_ + id 前四個，進入對應的場景
                    MyScenes.ScenesID = "A44_" + getID.Remove(4);
                }
                else
                {
                    //id 單獨跳轉
                    A44_VideoScene.exitScenesID = "MainLobby";
                    // An A44 id whose length is not 8 is passed whole to the A44 video scene.
                    A44_VideoScene.playVideoID = getID;
                    MyScenes.ScenesID = "Scenes_A44_Video";
                }                
            }
            //判斷是否為 A45
            else if(getID.Substring(4, 3) == "A45")
            {
                // The A45 menu gets the id's first four characters as its title name.
                A45_natureMenu.A45_TitleName = getID.Substring(0, 4);
                MyScenes.ScenesID = "Scenes_A45_Control";
            }
            //新增自然概念
            else if(getID.Substring(4, 3) == "A28")
            {
                // The whole id goes to braranoPage2, and the scene name is the eight characters
                // starting at position 4. This requires an id of at least 12 characters.
                braranoPage2.braranoClassId = getID;
                MyScenes.ScenesID = getID.Substring(4, 8);
            }
            else if (getID.Substring(5, 3) == "A17")
            {
                // The whole id is passed on as the A17 homework name.
                A17_HomeWorkMode.name = getID;
                MyScenes.ScenesID = "Scenes_A17";
            }
            //新增A28影片清除紀錄時有出錯，判斷是否為 A28
            else
            {
                // Any other id longer than four characters falls back to the A28 video scene.
                A28_VideoScene.exitScenesID = "MainLobby";
                A28_VideoScene.playVideoID = getID;
                MyScenes.ScenesID = "Scenes_A28_Video";            
            }
        }
        else
        {
            VideoScene.playVideoID = getID;
            MyScenes.ScenesID = "VideoScene";
        }

        // Blocks further clicks, arms the stamp check for when the lobby is shown again, and
        // starts the fade that changes scene.
        EnterBtn = true;
        MainLobby.HomeWorkFlag = true;
        HWReStart = false;
        StartCoroutine(FadeOut(index));
    }

    /// <summary>
    /// 上一頁
    /// </summary>
    public void PreviousPage()
    {
        // Does nothing on the first page, so no sound plays and nothing is redrawn.
        if (H_NowPage > 0)
        {
            H_NowPage--;
        }
        else
        {
            return;
        }

        //音效
        Audio.MyAudio.PlaySE("SE_Click");

        CloseStamp();

        //開頭要顯示哪四個
        for (int i = (H_NowPage * 4); i < (H_NowPage * 4) + 4; i++)
        {
            //列表內有東西
            if (i < HomeWorkList.Count)
            {
                LessonObj[i - (H_NowPage * 4)].SetActive(true);
                ThemePavilion[i - (H_NowPage * 4)].text = HomeWorkList[i].firstname;
                Unit[i - (H_NowPage * 4)].text = HomeWorkList[i].lastname;
                Course[i - (H_NowPage * 4)].text = HomeWorkList[i].title;
                if (HomeWorkList[i].finish == true)
                {
                    GoodObj[i - (H_NowPage * 4)].SetActive(!HomeWorkList[i].finishAnimation);
                }
                else
                {
                    GoodObj[i - (H_NowPage * 4)].SetActive(false);
                }
            }
            //如果列表內沒東西
            else
            {
                LessonObj[i - (H_NowPage * 4)].SetActive(false);
                ThemePavilion[i - (H_NowPage * 4)].text = "";
                Unit[i - (H_NowPage * 4)].text = "";
                Course[i - (H_NowPage * 4)].text = "";
                GoodObj[i - (H_NowPage * 4)].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 下一頁
    /// </summary>
    public void NextPage()
    {
        // Stops at the last page. With 0 pages the limit is -1, so the call does nothing.
        if (H_NowPage < H_TotalPAge - 1)
        {
            H_NowPage++;
        }
        else
        {
            return;
        }

        //音效
        Audio.MyAudio.PlaySE("SE_Click");

        CloseStamp();

        //開頭要顯示哪四個
        for (int i = (H_NowPage * 4); i < (H_NowPage * 4) + 4; i++)
        {
            //列表內有東西
            if (i < HomeWorkList.Count)
            {
                LessonObj[i - (H_NowPage * 4)].SetActive(true);
                ThemePavilion[i - (H_NowPage * 4)].text = HomeWorkList[i].firstname;
                Unit[i - (H_NowPage * 4)].text = HomeWorkList[i].lastname;
                Course[i - (H_NowPage * 4)].text = HomeWorkList[i].title;
                if (HomeWorkList[i].finish == true)
                {
                    GoodObj[i - (H_NowPage * 4)].SetActive(!HomeWorkList[i].finishAnimation);
                }
                else
                {
                    GoodObj[i - (H_NowPage * 4)].SetActive(false);
                }
            }
            //如果列表內沒東西
            else
            {
                LessonObj[i - (H_NowPage * 4)].SetActive(false);
                ThemePavilion[i - (H_NowPage * 4)].text = "";
                Unit[i - (H_NowPage * 4)].text = "";
                Course[i - (H_NowPage * 4)].text = "";
                GoodObj[i - (H_NowPage * 4)].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 最後一頁
    /// </summary>
    public void LastPage()
    {
        // The check for 0 pages stops the page from being set to -1, which would make the loop
        // below read negative indices.
        if(H_NowPage == H_TotalPAge - 1 || H_TotalPAge == 0)
            return;

        //音效
        Audio.MyAudio.PlaySE("SE_Click");

        CloseStamp();

        //改到最後一頁
        H_NowPage = H_TotalPAge - 1;

        //開頭要顯示哪四個
        for (int i = (H_NowPage * 4); i < (H_NowPage * 4) + 4; i++)
        {
            //列表內有東西
            if (i < HomeWorkList.Count)
            {
                LessonObj[i - (H_NowPage * 4)].SetActive(true);
                ThemePavilion[i - (H_NowPage * 4)].text = HomeWorkList[i].firstname;
                Unit[i - (H_NowPage * 4)].text = HomeWorkList[i].lastname;
                Course[i - (H_NowPage * 4)].text = HomeWorkList[i].title;
                if (HomeWorkList[i].finish == true)
                {
                    GoodObj[i - (H_NowPage * 4)].SetActive(!HomeWorkList[i].finishAnimation);
                }
                else
                {
                    GoodObj[i - (H_NowPage * 4)].SetActive(false);
                }
            }
            //如果列表內沒東西
            else
            {
                LessonObj[i - (H_NowPage * 4)].SetActive(false);
                ThemePavilion[i - (H_NowPage * 4)].text = "";
                Unit[i - (H_NowPage * 4)].text = "";
                Course[i - (H_NowPage * 4)].text = "";
                GoodObj[i - (H_NowPage * 4)].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 刪除list
    /// </summary>
    /// <param name="index"></param>
    public void DeleteList(int index)
    {
        //音效
        Audio.MyAudio.PlaySE("SE_Click");

        // Delete by id rather than position, then save, then rebuild the list and pages from the
        // saved data. The current page number is kept while that page still exists.
        MainData.DeleteHomework(MainData.usePlayer, HomeWorkList[H_NowPage * 4 + index].id);
        MainData.SaveAll();
        // The lesson played last moves up one place when an item before it is deleted.
        if (H_NowPage * 4 + index < H_PlayvideoIndex) H_PlayvideoIndex--;

        // Example: 5 items, with page 1 holding only item 4. Deleting it leaves 4 items and 1
        // page, so HomeWorkInit clamps the page to 0.
        HomeWorkInit();
    }
}
