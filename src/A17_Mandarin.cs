/*
 * Runs the character lesson screen as a chain of stages: class list, class panel, character grid
 * and character detail, plus a search path. Version and grade pick classes by ID prefix, shown
 * four per page. Opening a class loads each of its characters from Addressables into boxes.
 * Opening a character loads its data and stroke animation, builds example rows with downloaded
 * audio, and starts a three-clip pronunciation sequence that Update advances by time. The stage
 * field decides which handler responds, noUse locks input while a coroutine loads, homework mode
 * opens one class straight from an ID, and a ten-entry history drives the back button.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using System;

//這是漢字的主控台，他負責主要遊戲進行流程與管理，若想了解跳轉到主要畫面看這邊
//而這一串編號是為了對應進行了什麼流程，跟除錯用的，可以不用管，要光影也可以
//A17一看就知道是學習平台的那一包
public class A17_Mandarin : MonoBehaviour
{
    /// <summary>
    /// One row of the example panel, holding up to lineMax characters. Only the first row of a
    /// word, explanation or sentence gets a type and clip; wrapped continuation rows and the blank
    /// spacer rows between words keep type -1 and no clip.
    /// </summary>
    [Serializable]
    public class DisplayInformation //展示資料集，用來存要展示例詞或例句的字數，把答錯的例詞（或例句的部件）記錄在這
    {
        public AudioClip os; //這一行的例詞/例句發音
        public string name; //例詞/例句發音在網路上的檔名，當你發現讀音不正確時，來這裡看是哪個檔名然後去找網站修正他！！
        public int type = -1; //這一行的類型，－１代表這一行沒有字，否則代表他是例詞/例句
        public List<string> chars = new List<string>(); //這一行的字
    }
    public GameObject loading; //讀取中特效
    public GameObject listpage; //課程內容大窗口
    public A17CharacterAnimation characterAnimation; //筆順撥放器
    /// <summary>
    /// Classes for the chosen version and grade, or the single homework class. A class's position
    /// here is the index used by titlelist, the class bars, TouchCourse and SetItem.
    /// </summary>
    private List<Data_ClassCharacter> datas = new List<Data_ClassCharacter>(); //課程資料集
    public int grade; //現在選哪一個年級（所有字數也都記在這）
    public int type; //現在選哪個版本（所有字數也都記在這）
    public BuildData_ClassCharacter classCharacters; //讀取課程與字數資料的檔案
    public BuildData_CharUseWord useWordList; //每個字各自相關的例詞（例詞庫）
    public A17Item_ClassBar[] classBars; //課程按鈕
    /// <summary>
    /// Set from classBars.Length in Start, while the page offsets elsewhere step by a fixed four.
    /// </summary>
    private int barcount; //在現在頁面所能顯示的課程數
    private int nowpage; //目前看到哪一頁
    private int maxpage; //總數是幾頁
    public List<string> titlelist = new List<string>(); //課程名稱
    public SpriteRenderer gradeDisplay; //畫面右上角的年級圖示
    public Sprite[] gradeImages; //圖示
    public SpriteRenderer[] typeDisplay; //三個版本的圖示
    public Sprite[] typeImages; //圖示庫
    public GameObject charactersWindow; //整個課程內的東東
    public GameObject characterWindow; //課程內部，單一漢字解說畫面
    public List<A17Item_CharBox> boxlist = new List<A17Item_CharBox>(); //漢字方塊集合
    /// <summary>
    /// Filled in box order by SetItem, so box i maps to nowpageitem[i] in ShowCharacterWindow.
    /// </summary>
    public List<Data_Characters> nowpageitem = new List<Data_Characters>(); //漢字資料集合
    public SpriteRenderer pic_pn; //原音字前2格的畫面
    public SpriteRenderer pic_rad; //原形字後２格
    public TextMeshPro txt_no; //原形字旁邊的總筆順
    public SpriteRenderer timg_type; //上面那個版本圖示的亮色版，不過他會跑到左側展示現在開啟課程是哪個版本
    public SpriteRenderer timg_grade; //同上，年級
    public SpriteRenderer timg_class; //課程小標圖示
    public List<Sprite> timg_type_list = new List<Sprite>(); //不同版本小標圖
    public List<Sprite> timg_grade_list = new List<Sprite>(); //不同年級
    public List<Sprite> timg_class_list = new List<Sprite>(); //不同課
    public Transform itemsbase; //字框的原點
    /// <summary>
    /// Gates the handlers: ChangePage and TouchCourse need ClassList, VisitCourseList needs Select,
    /// and ShowCharacterWindow(int) needs CharList or Search.
    /// </summary>
    public Stage stage = Stage.ClassList; //現在整個流程的狀態
    public enum Stage
    {
        ClassList,
        CharList,
        CharWindow,
        Search,
        Select
    }
    public AudioSource voicePlayer; //喇叭
    public List<AudioClip> osPlayList = new List<AudioClip>(); //課程內的收集器
    /// <summary>
    /// -1 means the pronunciation sequence is idle; 0 to 2 index osPlayList while Update steps
    /// through it.
    /// </summary>
    private int voiceCount = -1; //可視為現在到哪一格發音中
    /// <summary>
    /// Seconds the current clip has played. It is reset to 0 at each advance, and 0 together with
    /// voiceCount 0 starts the first clip.
    /// </summary>
    private float voiceTimer; //課程內發音時間
    public C_Fade fade; //黑幕
    public ChangeScenes csexit; //離開鍵

    [Header("例詞例句一行最多幾個字")]
    private List<DisplayInformation> displayLine = new List<DisplayInformation>(); //例詞/例句的收集器
    /// <summary>
    /// ex_char is addressed as slot * lineMax + column, so it needs ex_icon.Count * lineMax
    /// entries.
    /// </summary>
    public int lineMax = 8;
    public List<SpriteRenderer> ex_icon = new List<SpriteRenderer>(); //例詞/例句的圖示
    public List<GameObject> ex_osbtn = new List<GameObject>(); //發音按鈕
    public List<A17Item_Character> ex_char = new List<A17Item_Character>(); //方塊
    private int expnowpage; //例詞/例句現在翻到第幾頁
    public Transform charParent; //例詞/例句字框的原點
    [Header("最多讀幾個例詞/例句")]
    public int maxShowLine = 3; //例詞/例句最多資料集
    public Sprite[] typeIconImage; //收集圖片
    public BuildData_CharacterCheckList checklist; //漢字檔案庫
    /// <summary>
    /// Input lock, set while a coroutine loads and cleared when it finishes or fails; FadeDelay
    /// also clears it one second after Start.
    /// </summary>
    public bool noUse; //不可使用的bool值

    public GameObject lessonBoard; //作業模式才會用到的包
    public BuildData_WordsList wordsList; //例詞與例句庫
    public BuildData_SentencesList sentencesList; //例詞與例句庫

    public AudioSource BGM;
    private bool stopos; //用來判定是否要關閉發音
    public AudioClip pageSE;

    //以下是課程內的東西，資料收集集合與發音集合，跟顯示輔助
    public SpriteRenderer lpage_type;
    public SpriteRenderer lpage_grade;
    public TextMeshPro lpage_title;

    public Sprite[] backBlock; //背景圖集合
    public int backCount; //現在是看到哪一張
    public SpriteRenderer backBlockBase; //背景圖用來輪播的原點

    public TMP_InputField searchText; //搜尋欄的東西
    public GameObject noItemWindow; //找不到漢字的提示
    public GameObject searchWindow; //搜尋結果的畫面
    public GameObject smallBlock; //搜尋結果顯示背景有兩種，這是搜尋2~3個結果的小背景
    public GameObject bigBlock; //上面那個被留著的大背景，最多只有6個
    public Transform searchBoxBasePoint; //搜尋結果字框的原點
    public A17Item_CharBox[] searchCharBox; //搜尋結果的字框
    private bool searchMode; //告訴他現在是用搜尋畫面在顯示
    /// <summary>
    /// Matching IDs in suffix order a to f; in the Search stage, ShowCharacterWindow's index points
    /// into this list.
    /// </summary>
    private List<string> searchCharIDs = new List<string>(); //搜尋到的漢字的ＩＤ集合
    /// <summary>
    /// Set by TouchCourse and read by VisitCourseList to know which class to fill in.
    /// </summary>
    private int nowClassIndex = -1; //現在在看哪一課
    private string searchID = ""; //搜尋的漢字的ＩＤ

    private void Start() 
    {      
        
        StartCoroutine(FadeDelay()); //黑幕時間結束後才可以開始操作
        // Homework mode: the first five characters of the homework name form a class ID. Only that
        // class is loaded, and TouchCourse(0) opens it at once, skipping the class list.
        if (SystemData.homeworkSystem) //作業模式，直接開啟指定的課程
        {
            fade.gameObject.SetActive(true);
            MainData.SetHomeworkDone(A17_HomeWorkMode.name);
            MainData.SaveAll();
            string index = A17_HomeWorkMode.name.Substring(0, 5);
            // Puts the stage at ClassList, which TouchCourse requires before it opens the class.
            ChangeStage(0);
            for (int i = 0; i < itemsbase.childCount; i++) //把框填上去，位置調整需到Unity內調整
            {
                boxlist.Add(itemsbase.GetChild(i).GetComponent<A17Item_CharBox>());
            }
            for (int i = 0; i < charParent.childCount; i++)
            {
                ex_char.Add(charParent.GetChild(i).GetComponent<A17Item_Character>());
                ex_char[i].maincontrol = this;
            }
            lessonBoard.SetActive(false);
            datas.Clear(); //新建一個課程資料集，把要用到的課程資料放進去，這些課程資料用來實際載入課程與漢字
            // Only the first class with a matching ID is kept, so datas holds one entry and index
            // 0 refers to it.
            for (int i = 0; i < classCharacters.data_ClassCharacters.Count; i++)
            {
                if (classCharacters.data_ClassCharacters[i].classID == index)
                {
                    datas.Add(classCharacters.data_ClassCharacters[i]);
                    break;
                }
            }
            // The digits decode as version, two-digit grade and two-digit class. For example, ID
            // 10203 gives type 10203/10000 = 1, grade (10203/100)%100 = 2 and class 10203%100 = 3,
            // so the sprite lists are read at 0, 1 and 2.
            var tag = int.Parse(index);
            grade = (tag / 100) % 100;
            type = (tag / 10000);
            timg_type.sprite = timg_type_list[type - 1];
            timg_grade.sprite = timg_grade_list[grade - 1];
            timg_class.sprite = timg_class_list[(tag % 100) - 1];
            // LoadClassPageData reads titlelist[0], so the title must be added before TouchCourse.
            titlelist.Add(datas[0].title);

            // TouchCourse returns early while noUse is set, so it is cleared first.
            noUse = false; //可操作

            TouchCourse(0); //直接點課程開啟课程內
            fade.StartFade(); //開始撥放黑幕標題
            return;
        }

        fade.gameObject.SetActive(true);
        fade.StartFade();
        for (int i = 0; i < itemsbase.childCount; i++)
        {
            boxlist.Add(itemsbase.GetChild(i).GetComponent<A17Item_CharBox>());
        }
        for (int i = 0; i < charParent.childCount; i++)
        {
            ex_char.Add(charParent.GetChild(i).GetComponent<A17Item_Character>());
            ex_char[i].maincontrol = this;
        }
        // The saved years value is shifted down by 3 to get the grade. For example, 5 gives grade
        // 2, while 3 or less falls back to grade 1 of version 1.
        grade = MainData.savedata.useYearsType[MainData.usePlayer];
        grade -= 3;

        if (grade <= 0)
        {
            grade = 1; //年級異動
            type = 1; //年級異動
        }
        else
        {
            // Version is the first digit of the saved teaching type plus one, so a value starting
            // with 0 selects version 1.
            type = int.Parse(MainData.savedata.useTeachingType[MainData.usePlayer].Substring(0, 1)) + 1;
        }
        barcount = classBars.Length;

        // typeImages alternates dim and lit icons per version, with slot 2k dim and 2k+1 lit. All
        // icons are reset to dim, then for example version 2 lights typeImages[3].
        for (int i = 0; i < typeDisplay.Length; i++)
        {
            typeDisplay[i].sprite = typeImages[i * 2];
        }
        typeDisplay[type - 1].sprite = typeImages[(type - 1) * 2 + 1];
        gradeDisplay.sprite = gradeImages[grade - 1];
        LoadCourseData();

    }

    public void LoadCourseData() //載入課程資料
    {
        // Class IDs start with the version digit and a two-digit grade. Version 1, grade 3 gives
        // prefix 103, and every class whose ID begins with it is kept.
        string index = type.ToString() + grade.ToString().PadLeft(2, '0');

        datas.Clear(); //新建一個課程資料集，把要用到的課程資料放進去，這些課程資料用來實際載入課程與漢字
        for (int i = 0; i < classCharacters.data_ClassCharacters.Count; i++)
        {
            if (classCharacters.data_ClassCharacters[i].classID.Substring(0, 3) == index)
            {
                datas.Add(classCharacters.data_ClassCharacters[i]);
            }
        }

        // Integer division gives pages of four: 9 classes give (8/4)+1 = 3 pages. With no classes,
        // -1/4 truncates to 0, so there is still 1 page.
        maxpage = ((datas.Count - 1) / 4) + 1; //一頁課程看4個
        nowpage = 0;


        // Titles are indexed like datas, so title i labels class i.
        titlelist = MainData.GetTitleList(1, type, grade);
        ReloadCoursePage(); //顯示課程內容

        timg_grade.sprite = timg_grade_list[grade - 1];
        timg_type.sprite = timg_type_list[type - 1];
    }

    public void ReloadCoursePage() //重新顯示課程項目內容
    {
        OnoffBars(); //開關課程按鈕
        // Page p shows classes p*4 to p*4+3. With 9 classes, page 2 fills only bar 0 with class 8,
        // and OnoffBars has already hidden the rest.
        for (int i = 0; i < barcount; i++)
        {
            if (nowpage * 4 + i >= datas.Count) //先個頁面所顯示的課程數已經大於最大值了、那就不用做了
            {
                break;
            }
            classBars[i].index = nowpage * 4 + i; //指定課程按鈕位置
            classBars[i].classID = datas[nowpage * 4 + i].classID; //讀取資料，實際用於讀取漢字
            classBars[i].SetInformation(titlelist[nowpage * 4 + i]); //設定
        }
    }

    public void ChangePage(int p) //切換下一頁
    {
        if (stage != Stage.ClassList)
        {
            return;
        }
        // p is a step such as +1 or -1. The result is clamped to 0..maxpage-1, so stepping past
        // either end redraws the same page.
        nowpage += p;

        if (nowpage > maxpage - 1)
        {
            nowpage = maxpage - 1;
        }
        else if (nowpage < 0)
        {
            nowpage = 0;
        }
        ReloadCoursePage();
    }

    public void TouchCourse(int index) //點擊課程打開內容物
    {
        if (noUse)
        {
            return;
        }
        if (stage != Stage.ClassList)
        {
            return;
        }
        LoadClassPageData(index);
        nowClassIndex = index;
        // The loading effect is shown and hidden within the same call, since nothing here waits;
        // the boxes are loaded later by VisitCourseList.
        loading.SetActive(true);
        // Select is the only stage VisitCourseList accepts.
        ChangeStage(3);
        listpage.SetActive(true);
        loading.SetActive(false);

    }

    public void LoadClassPageData(int index)
    {
        lpage_title.text = titlelist[index];
        lpage_type.sprite = timg_type_list[type - 1];
        lpage_grade.sprite = timg_grade_list[grade - 1];

        //以下是GB的資料收集
        string[] classgb = { "一年級上", "一年級下", "二年級上", "二年級下", "三年級上", "三年級下", "四年級上", "四年級下", "五年級上", "五年級下", "六年級上", "六年級下"};
        string[] typegb = { "翰林", "南一", "康軒" };
        var titlep = titlelist[index].Split("、"); //這一行拿來切出這一個要開啟的課程有幾課
        // The record uses the last '、'-separated piece of the title, so a title without the
        // separator is sent whole. classgb is read at grade-1 (twelve entries) and typegb at
        // type-1 (three entries), so grade must be 1 to 12 and type 1 to 3.
        UpdateUsageHistory.UpdateData(new string[] { "小學館", "國語館", titlep[titlep.Length - 1], classgb[grade - 1], typegb[type - 1] });
    }

    public void VisitCourseList() //開啟漢字列表
    {
        if (noUse)
        {
            return;
        }
        if (stage != Stage.Select)
        {
            return;
        }
        loading.SetActive(true);
        ChangeStage(1);
        // Stays locked until SetItem finishes or fails.
        noUse = true;
        StartCoroutine(SetItem(nowClassIndex));

    }

    /// <summary>
    /// Loads each character of the class from Addressables, one at a time and keyed by its ID, and
    /// fills the boxes in order. Boxes beyond the character count stay hidden, and characters
    /// beyond the box count are not loaded.
    /// </summary>
    IEnumerator SetItem(int index)
    {
        nowpageitem.Clear();
        List<string> slist = datas[index].character;
        int sc = slist.Count;
        for (int i = 0; i < boxlist.Count; i++)
        {
            // Every box is hidden first, so leftovers from a longer previous class disappear.
            boxlist[i].gameObject.SetActive(false);
            if (i < sc)
            {
                AsyncOperationHandle<BuildData_Character> dl = Addressables.LoadAssetAsync<BuildData_Character>(slist[i]);
                yield return dl;
                // The lock is released before CharWindowExitButton, which returns early while
                // noUse is set; it then goes back to Select.
                if (dl.Status != AsyncOperationStatus.Succeeded || !dl.IsValid())
                {
                    loading.SetActive(false);
                    Debug.Log("LoadError");
                    noUse = false;
                    CharWindowExitButton();
                    yield break;
                }

                BuildData_Character loadPackage = dl.Result;

                boxlist[i].SetInformation(loadPackage.characterData.mainbody, loadPackage.characterData.pronouncing_img);
                nowpageitem.Add(loadPackage.characterData);
                boxlist[i].gameObject.SetActive(true);
            }
        }
        // In homework mode the class icon was already set in Start from the class number.
        if (!SystemData.homeworkSystem)
        {
            timg_class.sprite = timg_class_list[index];
        }

        loading.SetActive(false);
        charactersWindow.SetActive(true);
        // Homework mode replays the fade here; otherwise the page-turn sound plays.
        if (SystemData.homeworkSystem)
        {
            fade.gameObject.SetActive(true);
            fade.StartFade();
            noUse = false;
        }
        else
        {
            noUse = false;
            PlayVoice(pageSE);
        }
    }

    /// <summary>
    /// year is 1-based, picking gradeImages[year-1]; LoadCourseData then rebuilds the list from
    /// page 0.
    /// </summary>
    public void ChangeSelect(int year)
    {
        grade = year;
        gradeDisplay.sprite = gradeImages[year - 1];
        LoadCourseData();
    }

    /// <summary>
    /// t is 1-based. All version icons are reset to dim, then slot t-1 is lit, as in Start.
    /// </summary>
    public void ChangeSelectType(int t)
    {
        type = t;
        for (int i = 0; i < typeDisplay.Length; i++)
        {
            typeDisplay[i].sprite = typeImages[i * 2];
        }
        typeDisplay[t - 1].sprite = typeImages[(t - 1) * 2 + 1];
        LoadCourseData();

    }

    public void OnoffBars()
    {
        // A bar is visible only if class index nowpage*4+i exists. ReloadCoursePage calls this
        // before filling the bars.
        for (int i = 0; i < barcount; i++)
        {
            if (nowpage * 4 + i >= datas.Count)
            {
                classBars[i].gameObject.SetActive(false);
                continue;
            }
            classBars[i].gameObject.SetActive(true);
        }
    }

    public void ShowCharacterWindow(int index)
    {
        // index is a box index in CharList but a search result index in Search.
        if ((stage != Stage.CharList) && (stage != Stage.Search))
        {
            return;
        }
        if (noUse)
        {
            return;
        }
        noUse = true;
        string name = "";

        if(stage == Stage.CharList)
        {
            name = nowpageitem[index].ID;
            AddSaveChar(name);
        }
        else if(stage == Stage.Search)
        {
            name = searchCharIDs[index];
            AddSaveChar(name);
        }

        StartCoroutine(ShowCharacterWindowExp(name));

    }

    /// <summary>
    /// Builds the character detail view. It loads the character and its stroke animation, queues
    /// three pronunciation clips and collects the example words, then lays them out as rows with
    /// downloaded audio. Finally it shows page 0 and starts the pronunciation sequence. Every load
    /// is awaited in turn, so the view appears only after all downloads have finished or failed.
    /// </summary>
    IEnumerator ShowCharacterWindowExp(string name)
    {
        // Stops a previous sequence so Update plays no old clips while this character loads.
        StopCharOS();
        loading.SetActive(true);
        AsyncOperationHandle<BuildData_Character> nowchar = Addressables.LoadAssetAsync<BuildData_Character>(name);
        yield return nowchar;
        Data_Characters now = nowchar.Result.characterData;

        // The animation key is cha plus the first five characters of the character ID. If this
        // load fails, the lock is released and the view is not opened.
        AsyncOperationHandle<BuildData_CharacterAnimationFile> anidata = Addressables.LoadAssetAsync<BuildData_CharacterAnimationFile>("cha" + now.ID.Substring(0, 5));
        yield return anidata;
        if (anidata.Status != AsyncOperationStatus.Succeeded || !anidata.IsValid())
        {
            loading.SetActive(false);
            Debug.Log("LoadError");
            noUse = false;
            yield break;
        }

        BuildData_CharacterAnimationFile ad = anidata.Result;

        // Update plays indexes 0, 1 and 2 in turn: long pronunciation, then radical, then stroke
        // count.
        osPlayList.Clear();
        osPlayList.Add(now.pronouncing_cv_long);
        osPlayList.Add(now.radical_cv);
        osPlayList.Add(now.stroke_cv);

        Data_CharUseWord usingUseWord = new Data_CharUseWord();
        // Only the first entry with this character's ID is used; with no match, usingUseWord stays
        // the freshly built object.
        for (int i = 0; i < useWordList.datas.Count; i++)
        {
            if (now.ID == useWordList.datas[i].charID)
            {
                usingUseWord = useWordList.datas[i];
                break;
            }
        }

        List<Data_Word> usingWords = new List<Data_Word>();
        // Word IDs are resolved against wordsList in the entry's order. The first match wins, and
        // an ID with no match is skipped.
        for (int i = 0; i < usingUseWord.words.Count; i++)
        {
            for (int j = 0; j < wordsList.words.Count; j++)
            {
                if (wordsList.words[j].ID == usingUseWord.words[i])
                {
                    usingWords.Add(wordsList.words[j]);
                    break;
                }
            }
        }

        // Only the first maxShowLine words are used. Each yields rows for its characters (type 0,
        // c1 audio), its explanation (type 1, c2 audio) and its sentences (type 2, c3 audio).
        displayLine.Clear();
        for (int i = 0; i < usingWords.Count; i++)
        {
            DisplayInformation newline = new DisplayInformation();
            if (i >= maxShowLine)
            {
                break;
            }
            // A blank type -1 row separates each word after the first; DisplaySet hides its icon
            // and button.
            if (i > 0)
            {
                DisplayInformation n2 = new DisplayInformation();
                displayLine.Add(n2);
            }
            Data_Word nowword = usingWords[i];
            int nowline = 0;
            newline.type = 0;
            // The word ID is padded to five digits in the file name, so ID 42 becomes 00042.
            string url = mp3weburl + "/c1/pgc1os" + nowword.ID.PadLeft(5, '0') + ".mp3";

            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
            {
                yield return www.SendWebRequest();
                // A failed download is only logged. os stays null and the row is still added, so
                // DisplaySet hides its voice button.
                if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.LogError("Failed to load MP3: " + www.error);
                }
                else
                {
                    // 將載入的AudioClip賦值給新的DisplayInformation物件
                    AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
                    if (clip != null)
                    {
                        newline.os = clip;
                    }
                    else
                    {
                        Debug.LogError("Failed to convert MP3 to AudioClip");
                    }
                }
            }
            newline.name = "pgc1os" + nowword.ID.PadLeft(5, '0');


            // Characters wrap at lineMax. With lineMax 8 and 10 characters, j = 7 closes a first
            // row of 8 that carries the type and clip. j = 9 then closes a second row of 2 with
            // type -1 and no clip.
            for (int j = 0; j < nowword.characters.Count; j++)
            {
                newline.chars.Add(nowword.characters[j]);
                if (j == nowword.characters.Count - 1)
                {
                    displayLine.Add(newline);
                    newline = new DisplayInformation();
                    nowline++;
                    break;
                }
                if (j % lineMax == (lineMax - 1)) //到最大行的話
                {
                    displayLine.Add(newline);
                    newline = new DisplayInformation();
                    nowline++;
                }
            }
            // After the loop newline is a fresh object, so the explanation group gets its own
            // type, clip and name.
            newline.type = 1;
           
            
            string url2 = mp3weburl + "/c2/pgc2os" + nowword.ID.PadLeft(5, '0') + ".mp3";

            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url2, AudioType.MPEG))
            {
                yield return www.SendWebRequest();
               
                if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
                {
                    Debug.LogError("Failed to load MP3: " + www.error);
                }
                else
                {
                    // 將載入的AudioClip賦值給新的DisplayInformation物件
                    AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
                    if (clip != null)
                    {
                        newline.os = clip;
                    }
                    else
                    {
                        Debug.LogError("Failed to convert MP3 to AudioClip");
                    }
                }
            }
            newline.name = "pgc2os" + nowword.ID.PadLeft(5, '0');

            for (int j = 0; j < nowword.explain.Count; j++)
            {
                newline.chars.Add(nowword.explain[j]);
                if (j == nowword.explain.Count - 1)
                {
                    displayLine.Add(newline);
                    newline = new DisplayInformation();
                    nowline++;
                    break;
                }
                if (j % lineMax == (lineMax - 1)) //到最大行的話
                {
                    displayLine.Add(newline);
                    newline = new DisplayInformation();
                    nowline++;
                }
            }
            // At most maxShowLine sentences per word, each resolved by ID against sentencesList
            // with the first match used.
            for (int j = 0; j < usingWords[i].useSentences.Count; j++)
            {
                if (j >= maxShowLine)
                {
                    break;
                }
                Data_Sentence senInf = new Data_Sentence();
                for (int k = 0; k < sentencesList.sentences.Count; k++)
                {
                    if (sentencesList.sentences[k].ID == nowword.useSentences[j])
                    {
                        senInf = sentencesList.sentences[k];
                        break;
                    }
                }
                newline.type = 2;
                // Sentence IDs are padded to four digits, not five as for words.
                string url3 = mp3weburl + "/c3/pgc3os" + senInf.ID.PadLeft(4, '0') + ".mp3";

                using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url3, AudioType.MPEG))
                {
                    yield return www.SendWebRequest();
                    if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError)
                    {
                        Debug.LogError("Failed to load MP3: " + www.error);
                    }
                    else
                    {
                        // 將載入的AudioClip賦值給新的DisplayInformation物件
                        AudioClip clip = DownloadHandlerAudioClip.GetContent(www);
                        if (clip != null)
                        {
                            newline.os = clip;
                        }
                        else
                        {
                            Debug.LogError("Failed to convert MP3 to AudioClip");
                        }
                    }
                }
                newline.name = "pgc3os" + senInf.ID.PadLeft(4, '0');

                for (int k = 0; k < senInf.characters.Count; k++)
                {
                    newline.chars.Add(senInf.characters[k]);
                    if (k == senInf.characters.Count - 1)
                    {
                        displayLine.Add(newline);
                        newline = new DisplayInformation();
                        nowline++;
                        break;
                    }
                    if (k % lineMax == (lineMax - 1)) //到最大行的話
                    {
                        displayLine.Add(newline);
                        newline = new DisplayInformation();
                        nowline++;
                    }
                }
            }
            nowline++;
        }

        // PlayCharOS below makes the next Update replace this sound with the first pronunciation
        // clip.
        PlayVoice(pageSE);
        // The CharWindow stage stops the background music and hides the fade.
        ChangeStage(2);

        expnowpage = 0; //重當頁面換
        DisplaySet(0);
        characterAnimation.SetInformation(ad);
        pic_pn.sprite = now.pronouncing_img;
        pic_rad.sprite = now.radical_img;
        txt_no.text = now.stroke;

        voiceCount = -1;
        PlayCharOS(); //發音

        loading.SetActive(false);
        characterWindow.SetActive(true);
        noUse = false;
    }

    /// <summary>
    /// Shows one page of example rows, ex_icon.Count rows per page, each with a category icon, a
    /// voice button and lineMax character cells. addon is a page step (0 just redraws), and the
    /// page is clamped. Row i uses slot i % ex_icon.Count and cells slot*lineMax up to
    /// slot*lineMax+lineMax-1.
    /// </summary>
    public void DisplaySet(int addon) //顯示例句例詞，代碼有夠好笑但能用(拔
    {
        expnowpage += addon;
        // This local count leaves the class-list maxpage field untouched. With 4 rows per page and
        // 10 rows, (9/4)+1 = 3 pages, and page 2 shows rows 8 and 9 and hides slots 2 and 3. With
        // no rows there is 1 page with every slot hidden.
        int maxpage = ((displayLine.Count - 1) / ex_icon.Count) + 1;
        if (expnowpage >= maxpage)
        {
            expnowpage = maxpage - 1; //確認頁數有沒有開-
        }
        else if (expnowpage < 0)
        {
            expnowpage = 0;
        }
        int st = (expnowpage * ex_icon.Count); //一頁顯示ex_icon.Count行，當每次開始的頭
        for (int i = st; i < st + ex_icon.Count; i++)
        {
            if (i >= displayLine.Count) //沒在圖畫中的例詞/例句就關掉他的顯示（預防連按）
            {
                ex_icon[i % ex_icon.Count].gameObject.SetActive(false);
                ex_osbtn[i % ex_icon.Count].SetActive(false);
                for (int j = 0; j < lineMax; j++)
                {
                    ex_char[((i % ex_icon.Count) * lineMax) + j].gameObject.SetActive(false);
                }
            }
            else  //反之則顯示該例詞／句，新版型的每一格分別為 顯示例詞／句之類別的類別圖示、發音鍵、顯示例詞／句的格子
            {
                if (displayLine[i].type != -1)
                {
                    ex_icon[i % ex_icon.Count].gameObject.SetActive(true);
                    // typeIconImage is indexed by the row type 0, 1 or 2.
                    ex_icon[i % ex_icon.Count].sprite = typeIconImage[displayLine[i].type]; //類別圖示
                }
                else
                {
                    ex_icon[i % ex_icon.Count].gameObject.SetActive(false);
                }
                for (int j = 0; j < lineMax; j++)
                {
                    int now = ((i % ex_icon.Count) * lineMax) + j;
                    if (j < displayLine[i].chars.Count)
                    {
                        ex_char[now].gameObject.SetActive(true);
                        ex_char[now].SetInformation(displayLine[i].chars[j]); //把字丟給他顯示格子
                    }
                    else
                    {
                        ex_char[now].gameObject.SetActive(false);
                    }
                }
                // Rows whose download failed and wrapped continuation rows have no clip, so they
                // get no button.
                if (displayLine[i].os != null) //如果有發音就顯示發音鍵
                {
                    ex_osbtn[i % ex_icon.Count].SetActive(true);
                }
                else
                {
                    ex_osbtn[i % ex_icon.Count].SetActive(false);
                }
            }

        }
    }

    /// <summary>
    /// Opens by ID without the stage check of the int overload, still honouring the lock and
    /// recording history.
    /// </summary>
    public void ShowCharacterWindow(string name) //搜尋筆順開啟
    {
        if (noUse)
        {
            return;
        }
        AddSaveChar(name);
        noUse = true;
        StartCoroutine(ShowCharacterWindowExp(name));
    }

    public void PlayListVoice(int index) //播課程內或例句例詞的發音
    {
        // index is the slot on the current page. With 4 rows per page, slot 2 on page 1 plays row
        // 6.
        AudioClip acf = displayLine[((expnowpage * ex_icon.Count) + index)].os;
        PlayVoice(acf);
    }

    /// <summary>
    /// Loads a clip from Addressables by key and plays it through PlayVoice.
    /// </summary>
    IEnumerator ListVoiceLoad(string name)
    {
        AsyncOperationHandle<AudioClip> cv = Addressables.LoadAssetAsync<AudioClip>(name);
        yield return cv;
        AudioClip ac = cv.Result;
        PlayVoice(ac);
        yield return null;
    }

    /// <summary>
    /// Replaces whatever voicePlayer was playing, so page sound, example audio and pronunciation
    /// cut each other off.
    /// </summary>
    public void PlayVoice(AudioClip clip) //播放音效
    {
        voicePlayer.clip = clip;
        voicePlayer.Play();
    }

    /// <summary>
    /// Restarts the three-clip sequence from the first clip together with the stroke animation.
    /// </summary>
    public void ReplayVoice() //重播發音與筆順
    {
        stopos = true;
        PlayCharOS();
        characterAnimation.RestartAnimation();
    }

    public void StopCharOS() //停止發音
    {
        voiceCount = -1;
        voicePlayer.Stop();
    }

    /// <summary>
    /// Codes 0 ClassList, 1 CharList, 2 CharWindow and 3 Select; any other value changes nothing.
    /// </summary>
    public void ChangeStage(int index) //狀態流程變動
    {
        switch (index)
        {
            case 0:
                stage = Stage.ClassList;
                BGM.Play();
                break;
            case 1:
                stage = Stage.CharList;
                BGM.Play();
                // Each time the character list opens, history starts over and the back button is
                // hidden.
                saveCount = -1;
                prePageButton.SetActive(false);
                break;
            case 2:
                stage = Stage.CharWindow;
                BGM.Stop();
                fade.gameObject.SetActive(false);
                break;
            case 3:
                stage = Stage.Select;
                BGM.Play();
                break;
        }
    }

    /// <summary>
    /// Steps through osPlayList by time: voiceTimer counts up to the current clip's length, then
    /// the next clip plays and the timer resets. With clips of 1.2, 0.8 and 1.5 seconds, the second
    /// starts after about 1.2 s and the third about 0.8 s later. After the third, voiceCount
    /// returns to -1.
    /// </summary>
    private void Update() //發音流程
    {
        if (voiceCount > -1)
        {
            // Both are 0 only on the first frame after PlayCharOS, because the timer grows on that
            // same frame.
            if (voiceCount == 0 && voiceTimer == 0)
            {
                PlayVoice(osPlayList[0]);
            }
            if (voiceTimer < osPlayList[voiceCount].length)
            {
                voiceTimer += Time.deltaTime;
            }
            else
            {
                voiceCount++;
                if (voiceCount > 2)
                {
                    voiceCount = -1;
                }
                else
                {
                    PlayVoice(osPlayList[voiceCount]);

                }
                voiceTimer = 0;
            }
        }
    }

    /// <summary>
    /// Arms the sequence; playback begins on the next Update, not here.
    /// </summary>
    public void PlayCharOS() //改變發音狀態
    {
        voiceCount = 0;
        voiceTimer = 0;
    }

    /// <summary>
    /// Blocked while loading. SetItem and SearchWithID clear the lock before calling this on a
    /// failed load.
    /// </summary>
    public void CharWindowExitButton() //離開選字
    {
        if (noUse)
        {
            return;
        }
        ChangeStage(3);
        charactersWindow.SetActive(false);
    }

    /// <summary>
    /// In homework mode there is no class list to return to, so input is locked and the fade is
    /// handed csexit and played. Otherwise the class panel closes back to the list.
    /// </summary>
    public void SelectListExit() //離開課程
    {
        if (SystemData.homeworkSystem)
        {
            noUse = true;
            ChangeStage(0);
            csexit.gameObject.SetActive(true);
            fade.gameObject.SetActive(true);
            fade.change = csexit;
            fade.PlayFade();
        }
        else { 
            listpage.SetActive(false);
            ChangeStage(0);
        }
    }

    IEnumerator FadeDelay()
    {
        yield return new WaitForSeconds(1);
        noUse = false;
    }

    public void NoUse()
    {
        noUse = true;
    }

    /// <summary>
    /// Cycles the backgrounds with wrap-around: with three sprites the index runs 0, 1, 2, 0.
    /// </summary>
    public void ChangeBackBlock()
    {
        backCount++;
        if (backCount >= backBlock.Length)
        {
            backCount = 0;
        }
        backBlockBase.sprite = backBlock[backCount];
    }


    /// <summary>
    /// The first UTF-16 code unit becomes its decimal code; for example 一 (U+4E00) becomes 19968.
    /// For a character outside the basic plane only the first surrogate is used.
    /// </summary>
    public void SearchWithChar() //開始搜尋，取搜尋欄第一個字的字碼當作ID
    {
        if (searchText.text == "")
        {
            return;
        }
        int tc = searchText.text[0];
        string targetChar = tc.ToString();
        StartCoroutine(SearchWithID(targetChar));
    }

    /// <summary>
    /// Looks up a character code in checklist. If any entry begins with it, the exact variants
    /// code+a to code+f are collected. One result opens directly, and two or more are shown in
    /// boxes on a small or big background.
    /// </summary>
    public IEnumerator SearchWithID(string ID)
    {
        loading.SetActive(true);
        searchCharIDs.Clear();
        noUse = true;
        bool search = false;
        Debug.Log(ID);
        // Entries are compared by their first five characters; a match also switches the stage to
        // Search.
        for (int i = 0; i < checklist.charlist.Count; i++) //資料集內含有該漢字就設定search為true
        {
            if (ID == checklist.charlist[i].Substring(0, 5))
            {
                search = true;
                stage = Stage.Search;
                break;
            }
        }

        if (search)
        {
            bool[] exists = { false, false, false, false, false, false };
            string[] chars = { "a", "b", "c", "d", "e", "f" };
            int setcount = 0; //設定搜尋到幾個字，框框也要跟著設定幾個

            // Suffixes are probed in order a to f, so setcount is at most 6.
            for (int i = 0; i < chars.Length; i++) //搜到的字最多也只會有6個，所以這樣的寫法可行
            {
                string searchword = ID + chars[i];
                for (int j = 0; j < checklist.charlist.Count; j++) //把搜到的東西設定在框框上
                {
                    if (checklist.charlist[j] == searchword)
                    {
                        exists[i] = true;
                        setcount++;
                        searchCharIDs.Add(searchword);
                        break;
                    }
                }
            }

            for (int i = 0; i < searchCharBox.Length; i++)
            {
                if (i >= setcount)
                {
                    searchCharBox[i].gameObject.SetActive(false);
                }
                else
                {
                    searchCharBox[i].gameObject.SetActive(true);
                }
            }

            // A single result skips the result window. The detail view loads alongside the box
            // loading below and releases the lock itself.
            if (setcount == 1)
            {
                StartCoroutine(ShowCharacterWindowExp(searchCharIDs[0])); //只有一個的話就直接開了
                AddSaveChar(searchCharIDs[0]);
            }
            else if (setcount >= 2 && setcount <= 3) //兩個三個開小框框
            {
                smallBlock.SetActive(true);
                bigBlock.SetActive(false);
            }
            else //反之開大框框
            {
                bigBlock.SetActive(true);
                smallBlock.SetActive(false);
            }

            for (int i = 0; i < setcount; i++) //load出漢字顯示在框框上
            {
                // Boxes are centred on the base point, 2.4 apart. With 3 results x is -2.4, 0 and
                // 2.4; with 2 it is -1.2 and 1.2.
                Vector3 v = new Vector3((setcount - 1) * -1.2f + (i * 2.4f), 0);
                searchCharBox[i].gameObject.transform.position = searchBoxBasePoint.position + v;
                AsyncOperationHandle<BuildData_Character> dl = Addressables.LoadAssetAsync<BuildData_Character>(searchCharIDs[i]);
                yield return dl;
                if (dl.Status != AsyncOperationStatus.Succeeded || !dl.IsValid())
                {
                    loading.SetActive(false);
                    Debug.Log("LoadError");
                    noUse = false;
                    CharWindowExitButton();
                    yield break;
                }

                BuildData_Character loadPackage = dl.Result;

                searchCharBox[i].SetInformation(loadPackage.characterData.mainbody, loadPackage.characterData.pronouncing_img);
            }

            searchText.text = ""; //搜尋欄清空
            // Only with two or more results is the lock released and the window shown here.
            if (setcount >= 2) //開啟新的window，讓他顯示
            {
                noUse = false;
                loading.SetActive(false);
                searchWindow.SetActive(true);
            }
        }
        else //反之開啟無搜尋結果
        {
            // No entry starts with the code, so the not-found notice is shown.
            loading.SetActive(false);
            noItemWindow.SetActive(true);
            noUse = false;
        }
    }

    /// <summary>
    /// Base for the example audio; ShowCharacterWindowExp adds the c1, c2 or c3 folder and a file
    /// name with the padded ID.
    /// </summary>
    private string mp3weburl = "https://media.example/Audio";


    /* 保存記憶功能作業區*/

    public GameObject prePageButton;

    /// <summary>
    /// Recently opened character IDs. Indices 0 to 9 are used, with the newest at saveCount.
    /// </summary>
    private string[] saves = new string[11];
    private int saveCount = -1; //目前所在的紀錄位置，-1代表還沒有紀錄

    /// <summary>
    /// Appends name. Once ten entries are stored, each moves down one place, the oldest is dropped
    /// and the new one goes at index 9. The back button shows when at least two entries exist.
    /// </summary>
    public void AddSaveChar(string name)
    {
        if (saveCount < 9)
        {
            saveCount++;
            saves[saveCount] = name;
        }
        else
        {
            for (int i = 0; i < 10; i++)
            {
                saves[i] = saves[i + 1];
            }
            saves[saveCount] = name;
        }
        Debug.Log(saveCount);
        if (saveCount >= 1)
        {
            prePageButton.SetActive(true);
        }
        else
        {
            prePageButton.SetActive(false);
        }
    }

    /// <summary>
    /// Steps back one entry and opens it without recording it again: saveCount 2 becomes 1 and
    /// saves[1] opens. The button hides at the first entry.
    /// </summary>
    public void LastChar()
    {
        if (noUse)
        {
            return;
        }
        saveCount--;
        if (saveCount <=0)
        {
            prePageButton.SetActive(false);
        }
        noUse = true;
        StartCoroutine(ShowCharacterWindowExp(saves[saveCount]));
    }
}
