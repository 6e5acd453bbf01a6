/*
 * Builds a paged menu of course buttons for three modes and starts the chosen course. Start loads
 * saved data, shows the curtain and a loading object, and begins async Addressables sprite loads
 * for the IDs in three course groups. A coroutine waits until every load has either given a sprite
 * or failed, drops the failed IDs, puts the sprites in ID order, then applies the mode and page
 * and fades the curtain out. Four course buttons show per page. In mode 0 a video plays and
 * homework can be toggled, while modes 1 and 2 hand an ID and step count to A33_VideoScene statics
 * before changing scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;

public class A33_ArtCoffeeCup : MonoBehaviour
{
    /// <summary>
    /// Set true by EnterVideoScene and false by LeaveScene; when false, the loading coroutine
    /// resets the static mod and currentPage, so only a return from a course keeps the previous
    /// mode and page.
    /// </summary>
    public static bool rememberData = false;
    //
    [Header("布幕")]
    public Image Curtain;
    public float fadeInTime = 0.5f;
    public float fadeOutTime = 0.5f;
    //
    private GameObject LoadingObject;
    //
    [Header("模式")]
    public GameObject[] ModBtn;
    public Sprite[] ModBtnSpr, ModBtnSpr_Lock;
    /// <summary>
    /// Indexes ClassBtnSpr directly; modes 1 and 2 also index the stepCount and gameName rows as
    /// mod - 1.
    /// </summary>
    public static int mod = 0;
    //
    [Header("功課表")]
    public GameObject[] HomeworkBtn;
    public Sprite[] HomeworkBtnSpr;
    //
    [Header("課程按鈕")]
    public GameObject[] ClassBtn;
    public GameObject[] ClassMask;
    private int classIndex;
    /// <summary>
    /// One list per course group, filled in whatever order the async loads complete, until
    /// SortClassBtnSpr reorders each list to match clsaaStringList.
    /// </summary>
    private List<List<Sprite>> ClassBtnSpr = new List<List<Sprite>> 
    {
        new List<Sprite>(),
        new List<Sprite>(),
        new List<Sprite>()
    };
    /// <summary>
    /// Rows serve modes 1 and 2 and are indexed by classIndex = currentPage * 4 + button slot, so
    /// position in the loaded list selects the entry.
    /// </summary>
    private int[][] stepCount = new int[][]
    {
        new int[] { 9, 7, 5, 10, 9, 7, 9, 7, 7, 6, 6, 8, 7, 6, 7, 7, 8 },
        new int[] { 8, 6, 6, 5, 6, 6, 8, 7 },
    };
    //
    [Header("換頁按鈕")]
    public TMP_Text PageText;
    /// <summary>
    /// Zero-based last page, from (count - 1) / 4: 17 sprites give 4 (five pages), 8 give 1, and 0
    /// sprites give 0 because integer division truncates toward zero.
    /// </summary>
    private int maxPage;
    public static int currentPage;
    //
    private List<List<string>> clsaaStringList = new List<List<string>>();
    /// <summary>
    /// Per-group count of loads whose result was null, so the wait loop can finish even when images
    /// are missing.
    /// </summary>
    private int[] failedCount = new int[3];
    //--------------------
    void Start()
    {
        MainData.LoadAll();
        //
        Curtain.gameObject.SetActive(true);
        //
        LoadResource();
        // Must follow LoadResource, since the coroutine compares against the lists and counters
        // that LoadResource fills.
        StartCoroutine(CheckResourceWasLoaded());
    }
    void Update()
    {

    }
    //
    private void LoadResource()
    {
        GameObject x = Resources.Load<GameObject>("A00_loading");
        LoadingObject = Instantiate(x);
        // Group order fixes the indices 0, 1 and 2 used by ClassBtnSpr, failedCount and the mode
        // number.
        clsaaStringList.Add(MainData.GetCourseGroup("A33a"));
        clsaaStringList.Add(MainData.GetCourseGroup("A33b"));
        clsaaStringList.Add(MainData.GetCourseGroup("A33c"));
        //
        for (int i = 0; i < clsaaStringList[0].Count; i++)
        {
            // The address is built from the course ID, and later code matches sprite.name against
            // that ID, so each asset's name must equal its ID.
            Addressables.LoadAssetAsync<Sprite>("Assets/Images/A33_ArtCoffeeCup/ClassImage/" + clsaaStringList[0][i] + ".png").Completed += (Sprite) =>
            {
                // A missing image is logged and counted, so the wait loop in CheckResourceWasLoaded
                // still ends; that course is then left out of the menu.
                if(Sprite.Result != null)
                {
                    ClassBtnSpr[0].Add(Sprite.Result);
                }
                else
                {
                    Debug.Log("無對應ID之圖片");
                    failedCount[0]++;
                }
            };
        }
        for (int i = 0; i < clsaaStringList[1].Count; i++)
        {
            Addressables.LoadAssetAsync<Sprite>("Assets/Images/A33_ArtCoffeeCup/ClassImage/" + clsaaStringList[1][i] + ".png").Completed += (Sprite) =>
            {
                if (Sprite.Result != null)
                {
                    ClassBtnSpr[1].Add(Sprite.Result);
                }
                else
                {
                    Debug.Log("無對應ID之圖片");
                    failedCount[1]++;
                }
            };
        }
        for (int i = 0; i < clsaaStringList[2].Count; i++)
        {
            Addressables.LoadAssetAsync<Sprite>("Assets/Images/A33_ArtCoffeeCup/ClassImage/" + clsaaStringList[2][i] + ".png").Completed += (Sprite) =>
            {
                if (Sprite.Result != null)
                {
                    ClassBtnSpr[2].Add(Sprite.Result);
                }
                else
                {
                    Debug.Log("無對應ID之圖片");
                    failedCount[2]++;
                }
            };
        }
    }
    private IEnumerator CheckResourceWasLoaded()
    {
        int count;
        //檢查是否所有圖片資源已載入
        do
        {
            // Reset on every pass, so a list counts as ready only on a pass where its total
            // matches.
            count = 0;
            // Each list counts as ready only when its sprites and failed loads add up to its ID
            // count. The loop yields a frame for every list still short and repeats until all
            // three are done.
            for(int i = 0; i < ClassBtnSpr.Count; i++)
            {
                if(ClassBtnSpr[i].Count + failedCount[i] == clsaaStringList[i].Count)
                {
                    count++;
                }
                else
                {
                    yield return null;
                }
            }
        } while (count!= ClassBtnSpr.Count);
        // IDs whose image failed are dropped, so the sort and the pages see only loaded courses.
        for (int i = 0; i < clsaaStringList.Count; i++)
        {
            // FindAll keeps the ID order, which SortClassBtnSpr then uses as the target order.
            clsaaStringList[i] = clsaaStringList[i].FindAll(id => ClassBtnSpr[i].Exists(spr => spr.name == id));
        }
        //
        SortClassBtnSpr();
        // The loading object goes only after the lists are filtered and sorted.
        Destroy(LoadingObject);
        if (!rememberData)
        {
            mod = 0;
            currentPage = 0;
        }
        
        // ChooseMod must run before PageTextDisplay and UpdateAnimationCode, because it sets
        // maxPage for the chosen mode.
        ChooseMod(mod);
        PageTextDisplay();
        UpdateAnimationCode();
        StartCoroutine(FadeIn());
    }
    //
    public void ChooseMod(int index)
    {
        // An index outside 0–2 leaves mod unchanged but still refreshes the buttons and maxPage.
        switch(index)
        {
            case 0:
                mod = 0;
                break;
            case 1:
                mod = 1;
                break;
            case 2:
                mod = 2;
                break;
        }
        // Every mode button first gets its locked sprite, then only the active one gets its normal
        // sprite.
        for(int i = 0; i < ModBtn.Length; i++)
        {
            ModBtn[i].GetComponent<Image>().sprite = ModBtnSpr_Lock[i];
        }
        ModBtn[mod].GetComponent<Image>().sprite = ModBtnSpr[mod];
        //
        for(int j = 0; j < HomeworkBtn.Length; j++)
        {
            // The homework toggles' parent objects show only in mode 0.
            if (mod == 0)
            {
                HomeworkBtn[j].transform.parent.gameObject.SetActive(true);
            }
            else
            {
                HomeworkBtn[j].transform.parent.gameObject.SetActive(false);
            }
        }
        //
        maxPage = (ClassBtnSpr[mod].Count - 1) / 4;
    }
    //
    public void TurnPage(string command)
    {
        // An unrecognised command changes nothing but still clamps the page and refreshes.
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
        }
        //
        if (currentPage <= 0)
        {
            currentPage = 0;
        }
        else if (currentPage >= maxPage)
        {
            currentPage = maxPage;
        }
        //
        PageTextDisplay();
        UpdateAnimationCode();
    }
    //
    private void UpdateAnimationCode()
    {
        // Fills four slots; on page 1, slot 2 shows sprite index 6, and slots past the end of the
        // list are hidden along with their masks.
        for(int i = 0; i < 4; i++)
        {
            int index = currentPage * 4 + i;
            //
            if (index < ClassBtnSpr[mod].Count)
            {
                ClassBtn[i].SetActive(true);
                ClassBtn[i].GetComponent<Image>().sprite = ClassBtnSpr[mod][index];
                //
                if (MainData.SearchHomework(ClassBtn[i].GetComponent<Image>().sprite.name))
                {
                    HomeworkBtn[i].GetComponent<Image>().sprite = HomeworkBtnSpr[0];
                }
                else
                {
                    HomeworkBtn[i].GetComponent<Image>().sprite = HomeworkBtnSpr[1];
                }
                //
                if (currentPage == 0)
                {
                    ClassMask[i].SetActive(false);
                    ClassBtn[i].GetComponent<Button>().enabled = true;
                }
                else
                {
                    ClassMask[i].SetActive(true);
                    ClassBtn[i].GetComponent<Button>().enabled = false;
                }
            }
            else
            {
                ClassBtn[i].SetActive(false);
                ClassMask[i].SetActive(false);
            }
        }
    }
    //
    public void ClickHomeworkBtn(int index)
    {
        // Toggles homework for the course shown in that slot, saves, then redraws so the toggle
        // sprite updates.
        if (MainData.SearchHomework(ClassBtn[index].GetComponent<Image>().sprite.name))
        {
            MainData.DeleteHomework(MainData.usePlayer, ClassBtn[index].GetComponent<Image>().sprite.name);
        }
        else
        {
            MainData.CreateHomework(ClassBtn[index].GetComponent<Image>().sprite.name, "幼兒園", "藝術咖啡杯");
        }
        //
        MainData.SaveAll();
        UpdateAnimationCode();
    }
    //-------------------
    IEnumerator FadeIn()
    {
        // Alpha falls by deltaTime / fadeInTime each frame, so a full fade from 1 takes about
        // fadeInTime seconds; the Image is then disabled.
        while (Curtain.color.a > 0)
        {
            Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeInTime);
            yield return null;
        }
        Curtain.enabled = false;
    }
    /// <summary>
    /// Fades the curtain to opaque, then hands over to the button's PlayVideo; the overload below
    /// does the same for ChangeScenes.
    /// </summary>
    IEnumerator FadeOut(PlayVideo playVideo)
    {
        Curtain.enabled = true;
        Debug.Log("a");
        while (Curtain.color.a < 1)
        {
            Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            yield return null;
        }
        playVideo.GoVideo();
    }
    IEnumerator FadeOut(ChangeScenes changeScenes)
    {
        Curtain.enabled = true;
        while (Curtain.color.a < 1)
        {
            Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            yield return null;
        }
        changeScenes.GoScene();
    }
    //-------------------
    public void EnterVideoScene(int index)
    {
        // Keeps mod and currentPage for when the menu scene loads again.
        rememberData = true;

        if (mod == 0)
        {
            // Mode 0 logs the course title from MainData and plays through PlayVideo on the
            // clicked button.
            Data_ClassContent newData = MainData.GetCourseContent(ClassBtn[index].GetComponent<Image>().sprite.name);
            UpdateUsageHistory.UpdateData(new string[] { "幼兒園", "藝術咖啡杯", newData.title });
            StartCoroutine(FadeOut(ClassBtn[index].GetComponent<PlayVideo>()));
        }
        else
        {
            // Turns the slot into a list position, e.g. page 1 slot 3 gives 7, which indexes
            // stepCount and gameName.
            classIndex = currentPage * 4 + index;
            Debug.Log(classIndex);
            // These statics are read by A33_VideoScene after the scene change, so they are set
            // before the fade starts.
            A33_VideoScene.playVideoID = ClassBtn[index].GetComponent<Image>().sprite.name;
            A33_VideoScene.stepCount = stepCount[mod - 1][classIndex];
            Data_ClassContent newData = MainData.GetCourseContent(ClassBtn[index].GetComponent<Image>().sprite.name);

            // Rows and positions parallel stepCount: one name per course of modes 1 and 2.
            string[][] gameName = new string[][]
            {
                new string[] { "茄子", "小狗", "小鳥", "紙炮", "紙船", "水滴", "鯊魚", "小丑", "小提包", "大頭娃娃", "西瓜", "蝌蚪", "小貓", "狐狸", "馬", "企鵝", "小蛇" },
                new string[] { "優游的小魚", "小瓢蟲", "向日葵", "翱翔的飛機", "漂亮的小兔子", "快樂的小公主", "美麗的孔雀", "可愛的小野花" },
            };

            UpdateUsageHistory.UpdateData(new string[] { "幼兒園", "藝術咖啡杯", gameName[mod-1][classIndex] });
            StartCoroutine(FadeOut(ClassBtn[index].GetComponent<ChangeScenes>()));
        }
    }
    public void LeaveScene(ChangeScenes changeScenes)
    {
        // Clears the flag so the next visit starts at mode 0, page 0.
        rememberData = false;
        StartCoroutine(FadeOut(changeScenes));
    }
    /// <summary>
    /// Moves each out-of-place sprite to the end of its list until position j matches ID j. For IDs
    /// [a,b,c] and sprites [c,a,b], c moves to the end, giving [a,b,c], and j then advances through
    /// all three. It needs each list to hold exactly the sprites named by its ID list, which the
    /// filtering step arranges.
    /// </summary>
    private void SortClassBtnSpr()
    {
        for(int i = 0; i < ClassBtnSpr.Count; i++)
        {
            int j = 0;
            while (j < ClassBtnSpr[i].Count)
            {
                if(clsaaStringList[i][j] == ClassBtnSpr[i][j].name)
                {
                    j += 1;
                }
                else
                {
                    Sprite temp = ClassBtnSpr[i][j];
                    ClassBtnSpr[i].Remove(ClassBtnSpr[i][j]);
                    ClassBtnSpr[i].Add(temp);
                }
            }
        }
    }
    private void PageTextDisplay()
    {
        // Two-digit, one-based page display: page 0 of maxPage 4 shows "01/05".
        PageText.text = (currentPage + 1).ToString().PadLeft(2, '0') + "/" + (maxPage + 1).ToString().PadLeft(2, '0');
    }
}
