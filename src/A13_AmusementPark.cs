/*
 * Runs the lobby's game list. It shows the games of one list in pages of four slots, fades a
 * curtain in and out over them, and hands the chosen game's ID to the scene changer. Start builds
 * the ordered sprite list and sets LoadFlag. The first Update then fills the slots, works out the
 * page count and starts the fade-in. The page buttons redraw the slots through ChangePage.
 * Entering a game or leaving the lobby sets FadeOutFlag, and the scene changes once the curtain is
 * fully opaque. The static SavePage lets a later visit reopen on the last page shown.
 */
using UnityEngine;
using UnityEngine.UI;
using MainSpace;
using System.Collections.Generic;

public class A13_AmusementPark : MonoBehaviour //大廳的遊戲列表
{
    /*---執行檔參數區---*/
    #region 宣告參數
    public GameObject[] GameFrame;//要設定欄位數量
    public GameObject[] GamePic;//顯示的圖片
    public Image Curtain;//幕的畫布
    public AudioSource Voice;
    public AudioClip[] VideoOS;//讀不同videoOS檔案包
    public ChangeScenes ChangeS;
    private GameObject LoadPrefab;
    public Data_ImageList MyImage;
    private bool LoadFlag;
    private bool FadeInFlag;
    private bool FadeOutFlag;
    private bool EnterGameBtn;
    private string PlayGameID;
    private float fadeInTime = 0.5f;// 變暗需要的時間 
    private float fadeOutTime = 0.5f;// 變亮需要的時間

    private readonly string IdPicPath = "Assets/Images/A13_AmusementPark/"; // 读图路径
    private List<Sprite> GameSprList = new List<Sprite>();//存放該頁遊戲圖片順序的表格
    /// <summary>
    /// Static, so it outlives this component when the scene changes. Exit_GameLobby resets it to 0.
    /// </summary>
    private static int SavePage;//換場景後會記得回到哪一頁
    private int NowPage; //目前在第幾頁
    private int TotalPage; //總頁數
    private int GameType; //GameList文件類別
    #endregion

    /*---功能函數區---*/
    #region Start
    void Start()
    {
        MainData.LoadAll();

        // 加载预制件
        GameObject loadPrefab = Resources.Load<GameObject>("A00_loading");
        // 创建预制件
        LoadPrefab = Instantiate(loadPrefab);

        LoadFlag = false;
        FadeOutFlag = false;

        GameSprList.Clear();
        // When the list's first entry does not carry this ID, GameType keeps its previous value;
        // as a field it starts at 0.
        if (MainData.data_gamelist[0].ID == "gno")
        {
            GameType = 0;
        }
        for (int i = 0; i < MainData.data_gamelist[GameType].games.Count; i++)
        {
            // Sprites are added in list order, so the sprite at index i belongs to game i; a game
            // with no matching image adds null.
            GameSprList.Add(SearchImage(MainData.data_gamelist[GameType].games[i]));
        }
        Debug.Log("OK");
        // Lets the next Update do the one-time slot setup, after all the serialized references are
        // ready.
        LoadFlag = true;
        NowPage = SavePage;

        Destroy(LoadPrefab.gameObject);
        Audio.MyAudio.PlayBGM("BGM_A13", 1f);
    }
    #endregion

    //根據ID查找照片
    private Sprite SearchImage(string Id)
    {
        // Linear scan that returns the first entry whose ID matches, or null when none does.
        for (int i = 0; i < MyImage.datas.Count; i++)
        {
            if (MyImage.datas[i].ID == Id)
            {
                return MyImage.datas[i].image;
            }
        }
        return null;
    }

    #region Update
    void Update()
    {
        if (LoadFlag)
        {
            for (int i = 0; i < GamePic.Length && i < GameSprList.Count; i++)
            {
                // Fills the pictures from the start of the list before ChangePage sets the saved
                // page; a list shorter than the slots fills only its own games.
                GamePic[i].GetComponent<SpriteRenderer>().sprite = GameSprList[i];
            }
            // Ceiling of count / 4. For example, 9 games gives 9 % 4 = 1, so 9 / 4 + 1 = 3 pages,
            // and 8 games gives exactly 2.
            TotalPage = (GameSprList.Count % 4 == 0) ? GameSprList.Count / 4 : GameSprList.Count / 4 + 1;
            ChangePage();
            LoadFlag = false;
            FadeInFlag = true;
        }
        if (FadeInFlag)
        {
            // Alpha drops by deltaTime / 0.5 each frame, so a fully opaque curtain clears in about
            // half a second.
            if (Curtain.color.a > 0)
            {
                Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeInTime);
            }           
            else
            {
                Curtain.enabled = false;
                FadeInFlag = false;
                // The int overload of Random.Range excludes its upper bound, so this picks clip 0,
                // 1 or 2; VideoOS needs at least three entries.
                Voice.clip = VideoOS[Random.Range(0, 3)];
                Voice.Play();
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
                // The curtain stays opaque and this branch keeps running every frame, so the flag
                // makes GoScene fire only once.
                if (!EnterGameBtn)
                {
                    EnterGameBtn = true;
                    ChangeS.GoScene();//會換字母
                }
            }
        }
    }
    #endregion


    #region 換頁的O
    //現在是第幾頁 由 SavePage存
    private void ChangePage()
    {
        // Always visits the four slots of the current page. Slot i - NowPage*4 runs from 0 to 3,
        // and slots past the end of the list are hidden.
        for (int i = NowPage * 4; i < NowPage * 4 + 4; i++)
        {
            if (i < GameSprList.Count)
            {
                GameFrame[i - NowPage * 4].SetActive(true);
                GamePic[i - NowPage * 4].GetComponent<SpriteRenderer>().sprite = GameSprList[i];
            }
            else
            {
                GameFrame[i - NowPage * 4].SetActive(false);
            }
        }
        // Writes the page back so that a return to this scene reopens on it.
        SavePage = NowPage;
    }

    //回到第一頁
    public void FirstPage()
    {
        if (NowPage == 0)
        {
            return;
        }
        NowPage = 0;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }

    //切換到前一頁
    public void PreviousPage()
    {
        if (NowPage > 0)
        {
            NowPage--;
        }
        else
        {
            return;
        }
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }

    //切換到下一頁
    public void NextPage()
    {
        // With no games TotalPage is 0, so the test fails and NowPage stays at 0.
        if (NowPage < TotalPage - 1)
        {
            NowPage++;
        }
        else
        {
            return;
        }
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }

    //切換到最後一頁
    public void LastPage()
    {
        // The TotalPage == 0 check keeps NowPage from becoming -1 when the list is empty.
        if (NowPage == TotalPage - 1 || TotalPage == 0)
        {
            return;
        }
        NowPage = TotalPage - 1;
        Audio.MyAudio.PlaySE("SE_Click");
        ChangePage();
    }
    #endregion

    #region 幕O
    //按庭院的按鈕(傳送到遊戲)
    public void EnterPlayGame(int index)
    {
        // Curtain.enabled is also true during the fade-in, so slot taps do nothing until the
        // curtain is gone.
        if (FadeOutFlag || Curtain.enabled) { return; } //避免在淡出換場景時多次呼叫到此處
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM(); 
        Audio.MyAudio.StopVoice();     
        Curtain.enabled = true;
        FadeOutFlag = true;
        // index is the slot, 0 to 3, on the current page. For example, page 2, slot 1 maps to game
        // 2*4+1 = 9.
        PlayGameID = MainData.data_gamelist[GameType].games[NowPage * 4 + index];
        ChangeS.ScenesID = PlayGameID;
    }

    //回到主頁面
    public void Exit_GameLobby()
    {
        if (FadeInFlag || FadeOutFlag) { return; } //避免在淡出換場景時多次呼叫到此處
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        Audio.MyAudio.StopVoice();
        ChangeS.ScenesID = "MainLobby";
        // Resets the remembered page, so the next visit to the list starts on the first page.
        SavePage = 0;
        FadeOutFlag = true;
        Curtain.enabled = true;
    }
    #endregion
}
