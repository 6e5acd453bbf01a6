/*
 * Runs a ten-question exam screen. The player picks a subject, a textbook type and a grade and
 * ticks lessons, and the matching question set is loaded through Addressables under a key built
 * from those three indices. GatchaQuest draws ten questions and shuffles each one's four choices,
 * ShowQuest lays out the glyphs from six-character encoded strings into pooled TextMeshPro and
 * fraction objects, and QuestSelectChange stores replies in testReply. EndExam gives ten points
 * per correct reply, and AddResult appends the run to a per-player SaveGameFree record. ResultMode
 * replays a saved run read-only with right and wrong marks, and EndResultMode restores the
 * selection that was active before. The fields sub, type, gread, useQuest, testReply and
 * questRandomSort carry the state from one of these steps to the next.
 */
using BayatGames.SaveGameFree;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class A22_ExamMainSystem : MonoBehaviour
{
    /// <summary>
    /// Started once from Start, before the menu is built.
    /// </summary>
    public C_Fade fade;

    /// <summary>
    /// These three pools are filled by MainStart from the children of textMain, fractionMain and
    /// selectMain. ShowQuest hands out entries in order and turns off the unused rest, so each pool
    /// must be at least as large as the longest question plus its choices.
    /// </summary>
    [Header ("５択の文章")]
    public List<TextMeshPro> questTexts = new List<TextMeshPro>();
    /// <summary>
    /// Question text and choices draw from this one pool through a single running counter, so
    /// fractions in choices follow those of the question text.
    /// </summary>
    public List<A22_Fraction> fractions = new List<A22_Fraction>();
    /// <summary>
    /// One toggle per lesson title. Index i stands for lesson number i + 1 in GatchaQuest and
    /// StartExam.
    /// </summary>
    public List<A22_Select> selects = new List<A22_Select>();

    //保存される問題を入れる用(BuildDataより読み込んだ課題の内容で結果で採点しきれない)
    [Space(30)]
    [Header ("保存するデータ")]
    private SaveData_TestResult save;
    /// <summary>
    /// The saved run being replayed. ResultMode sets it, and ResultModeLoadQuestData reads its
    /// question IDs and range text.
    /// </summary>
    private SaveData_TestResult.TestData nowResult;
    /// <summary>
    /// Ten four-character strings, one per drawn question, each a permutation of the digits 0 to 3.
    /// Character i is the index into quest.selects of the choice shown in screen slot i, and the
    /// slot holding "0" is the correct one: for "2031", slot 1 is correct.
    /// </summary>
    public List<string> questRandomSort = new List<string>();
    /// <summary>
    /// Per question, this holds the screen slot picked, or -1 when the question is unanswered. For
    /// type "1" questions the value is compared with yesno directly.
    /// </summary>
    public int[] testReply = new int[10];


    //現在どこのレンジにいるからを表す
    [Space(30)]
    [Header ("実質ページめくりなデータ４種")]
    public GameObject page_select;
    /// <summary>
    /// ShowQuest, ShowResultPage and ButtonEvent_Changepage switch these pages by turning one on
    /// and the others off.
    /// </summary>
    public GameObject page_exam;
    public GameObject page_result;
    public GameObject page_show;

    //文章の長さを決める値
    [HideInInspector]
    public float q_linewidth=12.0f;

    //定義済みの問題
    private List<BuildData_TestQuest.Quest> quests = new List<BuildData_TestQuest.Quest>();
    /// <summary>
    /// The ten questions of the current run in display order. Entry i pairs with testReply[i] and
    /// questRandomSort[i].
    /// </summary>
    public List<BuildData_TestQuest.Quest> useQuest = new List<BuildData_TestQuest.Quest>();

    //タイトルリスト
    private List<string> titleList = new List<string> ();

    [Header("各オブジェクトへの参照")]
    public Transform textMain;
    public Transform fractionMain;
    public Transform selectMain;

    /// <summary>
    /// True while a finished run is shown for review. In that mode QuestSelectChange, EndExam and
    /// QuestButtonImageHandle return at once, so replies and button colours stay fixed.
    /// </summary>
    private bool resultMode = false;

    /// <summary>
    /// selectState holds one flag per entry in selects, true when that lesson is ticked. MainStart
    /// sizes it, and ShowCourseList clears it for every new title list.
    /// </summary>
    [Space(30)]
    [Header("選択中のタイトル")]
    private bool[] selectState;

    [Header ("選択肢の画面")]
    public GameObject[] selectWindow;

    /// <summary>
    /// One handle per preset. PresetCheckHandle copies presetState[i] onto handle i, so there can
    /// be at most five handles.
    /// </summary>
    public A22_SelectPreset[] selectPresets;

    /// <summary>
    /// type1 is shown for quest.type "1" and type2 for every other type; ShowQuest keeps exactly
    /// one of them active.
    /// </summary>
    [Space(30)]
    [Header("タイトル")]
    public GameObject type1;
    public GameObject type2;

    public A22_ChooseItem[] selectItems;

    /// <summary>
    /// Indexed by the font letter of each glyph, from a = 0 to n = 13, so at least fourteen fonts
    /// are needed. Fonts 0 to 5 are laid out with the wider advance.
    /// </summary>
    public TMP_FontAsset[] fonts;

    public TextMeshPro titleText;

    public TMP_FontAsset fontAsset;

    /// <summary>
    /// Shows the 1-based number of the question on screen.
    /// </summary>
    public ImageNumber testcountnumber;
    /// <summary>
    /// sub (0 to 4), type (0 to 2) and gread (0 to 11) are kept 0-based here. They are sent 1-based
    /// to MainData.GetTitleList and to the asset key.
    /// </summary>
    public int sub;
    public int type;
    public int gread;

    //選択したデータからリストアップしたBuildData
    private BuildData_TestQuest nowLevelQuest;
    /// <summary>
    /// pictureN shows the question image at a fixed 4 by 4 size. pictureL shows the same sprite
    /// when OpenImage is called.
    /// </summary>
    [Space(30)]
    [Header("問題の表示")]
    public SpriteRenderer pictureN;
    public SpriteRenderer pictureL;
    private BuildData_TestQuest.Quest quest;
    /// <summary>
    /// Origin of the question text. Rows step down 0.8 units each, and glyphs advance to the right.
    /// </summary>
    public Transform basePosition;
    /// <summary>
    /// One origin per choice slot. Each choice is laid out as a single row running right from its
    /// origin, with no wrapping.
    /// </summary>
    public Transform[] answerPosition;
    /// <summary>
    /// Six decorations, switched on or off by the six characters of quest.deviation, where "1"
    /// means shown.
    /// </summary>
    public GameObject[] deviations;

    /// <summary>
    /// Marks the picked answer. frame_1 sits at frame1Point[reply] for type "1" questions; for
    /// other types frame_2 sits at frame2Point[reply], shifted by (-0.5, 0.05).
    /// </summary>
    public GameObject frame_1;
    public GameObject frame_2;
    public Transform[] frame1Point;
    public Transform[] frame2Point;

    /// <summary>
    /// sr_sub, sr_type and sr_grade show the selection on the menu, and the two Ing renderers show
    /// subject and grade during the exam.
    /// </summary>
    public SpriteRenderer sr_sub;
    public SpriteRenderer sr_type;
    public SpriteRenderer sr_grade;

    public SpriteRenderer sr_subIng;
    public SpriteRenderer sr_gradeIng;

    public Sprite[] sp_sub;
    public Sprite[] sp_type;
    public Sprite[] sp_grade;

    [Space(30)]
    [Header ("ボタンによる選択")]

    public GameObject selectArrow;

    /// <summary>
    /// One point per question button. selectArrow is placed 0.5 units to the left of the current
    /// one.
    /// </summary>
    public Transform[] buttonpoint;
    /// <summary>
    /// Holds the lesson title built by StartExam. The same text is the tail of the range string
    /// saved with each run.
    /// </summary>
    public TextMeshPro txt_examtitle;

    /// <summary>
    /// One renderer per question. During an exam, qbtnR marks an answered question and qbtnB an
    /// unanswered one. In review, qbtnB marks a correct reply and qbtnR a wrong or blank one.
    /// </summary>
    public SpriteRenderer[] questButtonSR;
    public Sprite qbtnB;
    public Sprite qbtnR;

    /// <summary>
    /// Each resultList row shows one saved run, newest first. btn_ans is shown while answering; in
    /// review it is hidden, and btn_dir is shown only for questions with directions.
    /// </summary>
    [Space(10)]
    [Header ("結果画面に関するデータ")]
    public A22_ResultList[] resultList;
    public GameObject btn_ans;
    public GameObject btn_dir; 

    /// <summary>
    /// Index from 0 to 9 into useQuest of the question on screen.
    /// </summary>
    private int nowplaying;

    /// <summary>
    /// Ten points per correct reply, so 0 to 100 for ten questions.
    /// </summary>
    private int score;

    public A22_Show showHandler;

    /// <summary>
    /// Grade pickers. ChangeSubject shows only gradetype1 for subject 2, only gradetype2 for
    /// subjects 3 and 4, and both for the others.
    /// </summary>
    public GameObject gradetype1;
    public GameObject gradetype2;

    /// <summary>
    /// Last title index of each preset range, recomputed by ShowCourseList. Presets 0 and 1 split
    /// the list into halves, and presets 2 to 4 split it into thirds. A range starts at 0 for
    /// presets 0 and 2, and otherwise one past the previous preset's end.
    /// </summary>
    [SerializeField] private int[] preset_end = new int[5];
    /// <summary>
    /// True for the preset currently applied. Any single-title toggle clears every entry.
    /// </summary>
    private bool[] presetState = new bool[5];

    public GameObject loading;

    /// <summary>
    /// Review marks: icon_ans sits above the right true/false answer, icon_O over the correct
    /// choice, and icon_X over a wrong reply.
    /// </summary>
    public GameObject icon_O;
    public GameObject icon_X;
    public GameObject icon_ans;

    /// <summary>
    /// Directions are laid out like the question text, starting from directionsPoint and using
    /// their own text and fraction pools.
    /// </summary>
    public GameObject directionsWindow;
    public Transform directionsPoint;

    public List<TextMeshPro> directionsTexts = new List<TextMeshPro>();
    public List<A22_Fraction> directionsFractions = new List<A22_Fraction>();
    /// <summary>
    /// StartExam sets startflag, and ShowQuest plays this sound once, on the first question shown
    /// after that.
    /// </summary>
    public AudioSource startos;
    private bool startflag = false;

    /// <summary>
    /// One flag per title, set when the loaded set has at least one question whose unit is that
    /// lesson. Presets tick only titles flagged here.
    /// </summary>
    private bool[] canSelect;

    /// <summary>
    /// Shows the id of the question on screen.
    /// </summary>
    public TextMeshPro txt_number;

    /// <summary>
    /// The key is a fixed prefix plus MainData.usePlayer, so each player has a separate history.
    /// LoadResult reads the same key.
    /// </summary>
    public void SaveResult()
    {
        SaveGame.Save<SaveData_TestResult>("TestResult2405a" + MainData.usePlayer.ToString(), save);
    }

    /// <summary>
    /// Builds a snapshot of the finished run. Replies and choice orders are copied, so a later exam
    /// that overwrites testReply and questRandomSort leaves the saved entry unchanged. The entry is
    /// then appended, written to disk, and the result list is redrawn. It needs save to be loaded
    /// already, which Start does.
    /// </summary>
    public void AddResult()
    {
        SaveData_TestResult.TestData data = new SaveData_TestResult.TestData();
        data.testReply = (int[])testReply.Clone();
        data.questRandomSort = new List<string>(questRandomSort);
        data.score = score;
        data.range = ReportNowTitle();

        System.DateTime time = System.DateTime.Now;

        // The parts are not zero-padded, so a minute of 5 is written as "5". A line break
        // separates the date from the time.
        string dateText = time.Year.ToString()+"/"+time.Month.ToString()+"/"+time.Day.ToString()+"\n"+time.Hour.ToString()+":"+time.Minute.ToString()+":"+time.Second.ToString();

        data.date = dateText;
        data.type = type;
        data.sub = sub;
        data.grade = gread;

        // Only the question IDs are kept. ResultModeLoadQuestData matches them back against the
        // reloaded question set.
        for (int i = 0; i < useQuest.Count; i++)
        {
            data.questID.Add(useQuest[i].id);
        }


        save.testdatas.Add(data);
        SaveResult();
        // A change of 0 redraws the list at the current page.
        ResultPageChange(0);
    }

    /// <summary>
    /// If nothing is stored under the key, a new empty SaveData_TestResult is returned as the
    /// default.
    /// </summary>
    public void LoadResult()
    {
        save = SaveGame.Load<SaveData_TestResult>("TestResult2405a" + MainData.usePlayer.ToString(),new SaveData_TestResult());
    }

    /// <summary>
    /// MainStart begins loading the question set as a coroutine. The history is then read
    /// synchronously, before any exam can end and call AddResult.
    /// </summary>
    private void Start()
    {
        fade.StartFade();
        MainStart();

        LoadResult();
    }

    /// <summary>
    /// The pools are appended to here, so they hold one entry per child only if this runs once. The
    /// initial grade comes from the user's year: a year of 4 gives index 0, and anything past 15 is
    /// clamped to 11.
    /// </summary>
    public void MainStart()
    {
        for(int i = 0;i< textMain.childCount;i++)
        {
            questTexts.Add(textMain.GetChild(i).GetComponent<TextMeshPro>());
        }

        for (int i = 0; i < fractionMain.childCount; i++)
        {
            fractions.Add(fractionMain.GetChild(i).GetComponent<A22_Fraction>());
        }

        for (int i = 0; i < selectMain.childCount; i++)
        {
            selects.Add(selectMain.GetChild(i).GetComponent<A22_Select>());
        }

        // Sized to the toggle count, so titles beyond the number of toggles cannot be ticked.
        selectState = new bool[selects.Count];

        sub = 0;
        type = MainData.GetNowUserTeachingType(0);
        gread = MainData.GetNowUserYear();

        // Years below 4 also clamp to 0, which keeps the index valid for the twelve grade sprites.
        gread = Mathf.Clamp(gread - 4, 0, 11);

        sr_sub.sprite = sp_sub[sub];
        sr_subIng.sprite = sp_sub[sub];

        sr_grade.sprite = sp_grade[gread];
        sr_gradeIng.sprite = sp_grade[gread];

        sr_type.sprite = sp_type[type];

        // Ten slots, one per question of a run.
        testReply = new int[10];
        ShowCourseList();
    }

    /// <summary>
    /// Fetches the titles for the 1-based selection, shows one toggle per title and hides the rest.
    /// It then recomputes the preset ranges, clears the presets and starts loading the matching
    /// question set, which later fills canSelect.
    /// </summary>
    public void ShowCourseList()
    {
        titleList = MainData.GetTitleList(sub + 1, type + 1, gread + 1);

        int listCount = titleList.Count;

        for(int i = 0;i< selects.Count; i++)
        {
            selectState[i] = false;

            if(i< listCount)
            {
                selects[i].gameObject.SetActive(true);
                selects[i].ChangeTitle(titleList[i]);
                selects[i].Change(false);
            }
            else
            {
                selects[i].SetBox(false);
                selects[i].gameObject.SetActive(false);
            }
        }

        // With 7 titles the ends are [3, 6, 2, 4, 6]. Preset 0 covers 0–3 and preset 1 covers 4–6;
        // preset 2 covers 0–2, preset 3 covers 3–4 and preset 4 covers 5–6.
        preset_end[1] = listCount - 1;
        preset_end[0] = listCount - listCount/2 - 1;
        preset_end[4] = listCount - 1;
        preset_end[3] = listCount - listCount/3-1;
        preset_end[2] = (listCount-1) / 3;

        for (int i = 0; i < presetState.Length; i++)
        {
            presetState[i] = false;
        }

        // Every entry stays false until LoadQuestSet finishes, so a preset pressed before then
        // ticks nothing.
        canSelect = new bool[listCount];

        PresetCheckHandle();

        StartCoroutine(LoadQuestSet());
    }

    /// <summary>
    /// Flips one title. Any manual change cancels the active preset, so its handle no longer shows
    /// as applied. canSelect is not consulted here.
    /// </summary>
    public void ChangeSelectState(int index)
    {
        selectState[index] = !selectState[index];
        selects[index].Change(selectState[index]);

        for(int i = 0;i< presetState.Length; i++)
        {
            presetState[i] = false;
        }

        PresetCheckHandle();
    }

    /// <summary>
    /// Same as the toggle overload, but sets the given value instead of flipping.
    /// </summary>
    public void ChangeSelectState(int index,bool ch)
    {
        selectState[index] = ch;
        selects[index].Change(selectState[index]);

        for (int i = 0; i < presetState.Length; i++)
        {
            presetState[i] = false;
        }

        PresetCheckHandle();
    }

    /// <summary>
    /// Toggles preset index: applying it ticks every selectable title in its range and unticks
    /// every other title. Pressing it again unticks the range. Other presets are turned off first.
    /// With 7 titles, preset 3 gives a = preset_end[2] + 1 = 3 and b = 4.
    /// </summary>
    public void SelectPreset(int index)
    {
        int b =preset_end[index];
        int a;

        if (index == 0 || index == 2)
        {
            a = 0;
        }
        else
        {
            a = preset_end[index - 1] + 1;
        }

        for (int i = 0; i < presetState.Length; i++)
        {
            if (i != index)
            {
                presetState[i] = false;
            }
        }

        presetState[index] = !presetState[index];

        // Titles outside the range, or missing from the loaded set, are always cleared. selects
        // must have at least titleList.Count entries.
        for (int i = 0; i < titleList.Count; i++)
        {
            if (i >= a && i <= b && canSelect[i])
            {
                selects[i].Change(presetState[index]);
                selectState[i] = presetState[index];
            }
            else
            {
                selects[i].Change(false);
                selectState[i] = false;
            }
        }

        PresetCheckHandle();
    }

    /// <summary>
    /// Copies presetState onto the visible handles.
    /// </summary>
    public void PresetCheckHandle()
    {
        for(int i = 0;i< selectPresets.Length; i++)
        {
            selectPresets[i].ChangeHandle(presetState[i]);
        }
    }

    /// <summary>
    /// Builds the asset key from the 1-based selection with the grade padded to two digits: sub 0,
    /// type 1 and gread 4 give "exam1205". After loading, canSelect marks each lesson number that
    /// appears as a unit, so unit "3" marks index 2.
    /// </summary>
    public IEnumerator LoadQuestSet()
    {
        loading.SetActive(true);

        string loadin_str = "exam" + (sub+1).ToString() + (type+1).ToString() + (gread + 1).ToString().PadLeft(2, '0');

        var dl = Addressables.LoadAssetAsync<BuildData_TestQuest>(loadin_str);

        yield return dl;

        // On failure the coroutine ends and nowLevelQuest keeps its earlier value.
        if (dl.Status != AsyncOperationStatus.Succeeded || !dl.IsValid())
        {
            Debug.Log("LoadError");
            yield break;
        }

        nowLevelQuest = dl.Result;

        // EndResultMode runs this without ShowCourseList allocating a new canSelect, so the old
        // flags are cleared before marking.
        for (int i = 0; i < canSelect.Length; i++) {
            canSelect[i] = false;
        } 

        if (nowLevelQuest.quests == null)
        {
            yield break;
        }

        for (int i = 0; i < nowLevelQuest.quests.Count; i++) {

            // unit is read with int.Parse, so a non-numeric unit throws. Units past the title
            // count are skipped.
            if (int.Parse(nowLevelQuest.quests[i].unit) - 1 < canSelect.Length) {
                canSelect[int.Parse(nowLevelQuest.quests[i].unit) - 1] = true;
            }
        }

        // selects must have at least canSelect.Length entries.
        for (int i = 0; i < canSelect.Length; i++) {
            selects[i].SetBox(canSelect[i]);
        }

        loading.SetActive(false);
    }

    /// <summary>
    /// Collects the 1-based lesson numbers of the ticked titles, keeps the questions whose unit
    /// matches one of them, and draws ten at random. It then builds a shuffled choice order per
    /// question, clears the replies and shows the first question. When fewer than ten questions
    /// match, it returns with useQuest empty and nothing shown.
    /// </summary>
    public void GatchaQuest()
    {
        List<int> nums = new List<int>();

        for(int i = 0;i < selectState.Length; i++)
        {
            if (selectState[i])
            {
                nums.Add(i + 1);
            }
        }

        quests.Clear();
        useQuest.Clear();

        for(int i = 0;i< nowLevelQuest.quests.Count; i++)
        {
            for(int j = 0;j<nums.Count; j++)
            {
                // The match is a string comparison: lesson 3 matches a unit of exactly "3".
                if (nums[j].ToString() == nowLevelQuest.quests[i].unit)
                {
                    quests.Add(nowLevelQuest.quests[i]);
                    break;
                }
            }
        }

        // Ten questions are drawn, so titles holding fewer than ten start no test.
        if (quests.Count < 10)
        {
            return;
        }

        var sort = new int[quests.Count];

        for (var i = 0; i < sort.Length; i++)
        {
            sort[i] = i;
        }

        // Each position is swapped with a position picked anywhere in the array; Random.Range
        // excludes the upper bound, so k stays from 0 to Length - 1.
        for (var i = 0; i < sort.Length; i++)
        {
            int k = Random.Range(0, sort.Length);
            int temp = sort[i];
            sort[i] = sort[k];
            sort[k] = temp;
        }

        // The first 10 of the shuffled order; the check above keeps quests[sort[i]] in range.
        for (int i = 0; i < 10; i++)
        {
            useQuest.Add(quests[sort[i]]);
        }

        questRandomSort.Clear();

        // One order per drawn question: "0123" is shuffled the same way and joined into a single
        // string such as "2031".
        for (int i = 0; i < 10;i++)
        {
            string[] str = new string[] { "0", "1", "2", "3" };

            //シャッフル
            for (int j = 0; j < str.Length; j++)
            {
                int k = Random.RandomRange(0, str.Length);

                string temp = str[j];
                str[j] = str[k];
                str[k] = temp;
            }

            string st = "";

            for (int j = 0; j < str.Length; j++)
            {
                st += str[j];
            }

            questRandomSort.Add(st);
        }

        // With every reply set to -1, ShowQuest shows no answer frames, and QuestSelectChange
        // treats the first tap on each question as its first answer.
        for (int i = 0; i < testReply.Length; i++)
        {
            testReply[i] = -1;
        }

        ShowQuest(0);
    }

    /// <summary>
    /// Redraws question index. It decodes the question text into glyphs and fractions, lays out the
    /// four choices in shuffled order for types "2" and "3", then sets the answer frame,
    /// decorations, image and review marks before switching to the exam page. It runs on every move
    /// between questions and after each first answer.
    /// </summary>
    public void ShowQuest(int index)
    {
        nowplaying = index;

        testcountnumber.ValueOverride(index + 1);

        quest = useQuest[index];

        List<string> strs = new List<string>();

        // content must be a multiple of six characters long, or Substring throws. Each unit is
        // five decimal digits followed by one font letter.
        string stt = quest.content;

        for (int i = 0; i < stt.Length; i += 6)
        {
            strs.Add(stt.Substring(i, 6));
        }

        if (quest.type == "1")
        {
            type1.SetActive(true);
            type2.SetActive(false);
        }
        else
        {
            type2.SetActive(true);
            type1.SetActive(false);
        }

        selectArrow.transform.position = buttonpoint[nowplaying].position + new Vector3(-0.5f, 0, 0);

        QuestButtonImageHandle();

        int textCount = 0;
        int fractionCount = 0;
        float linewidth = q_linewidth;
        int linecount = 0;

        bool fracflag=false;
        bool frac2=false;

        string bunsi="";
        string bunbo = "";

        for (int i = 0; i < strs.Count; i++)
        {

            string str = Regex.Unescape("\\u" + int.Parse(strs[i].Substring(0, 5)).ToString("X").PadLeft(4, '0'));
            string font = strs[i].Substring(5, 1);
            string check = strs[i].Substring(0, 5);
            
            // A few codes are replaced by fixed characters. The codes listed below are forced to
            // font "n", index 13.
            if(check== "65105")
            {
                str = "、";
            }

            if (check == "08451" || check == "30326" || check == "29227" || check == "20008" || check == "26167" || check == "20059" || check == "20907" || check == "22786" || check == "24308" || check== "38582")
            {
                font = "n";
            }

            if (check == "12288")
            {
                str = "　";
            }

            // One code opens a fraction, another switches from numerator to denominator (only
            // inside a fraction), and a third closes it. Glyphs in between are collected into the
            // two strings instead of being placed.
            if (check == "12308")
            {
                fracflag = true;
                bunsi = "";
                bunbo = "";
            }
            else if (fracflag && check == "65295")
            {
                frac2 = true;
            }
            else if (check == "12309")
            {
                fractions[fractionCount].gameObject.SetActive(true);
                fractions[fractionCount].SetValue(bunsi, bunbo);
                frac2 = false;
                fracflag = false;

                // The fraction's width follows its longer part: numerator "12" over "5" gives
                // width 2, so it takes 0.35 + 0.5 = 0.85 units and is centred 0.425 right of the
                // cursor.
                int width = bunsi.Length > bunbo.Length ? bunsi.Length : bunbo.Length;
                float txtwidth = 0.35f + 0.25f * width;

                // q_linewidth minus linewidth is the width already used on the current row; y
                // steps down 0.8 units per row.
                fractions[fractionCount].transform.position = new Vector3(basePosition.transform.position.x + (q_linewidth - linewidth) + txtwidth/2, basePosition.transform.position.y - 0.8f * linecount, 0);
                linewidth -= txtwidth;
                fractionCount++;
            }
            else if(fracflag)
            {
                if (frac2)
                {
                    bunbo += str;
                }
                else
                {
                    bunsi += str;
                }
            }
            else
            {
                questTexts[textCount].gameObject.SetActive(true);

                // A letter outside a to n keeps index 12.
                int fontNum=12;

                switch (font)
                {
                    case "a":
                        fontNum = 0;
                        break;
                    case "b":
                        fontNum = 1;
                        break;
                    case "c":
                        fontNum = 2;
                        break;
                    case "d":
                        fontNum = 3;
                        break;
                    case "e":
                        fontNum = 4;
                        break;
                    case "f":
                        fontNum = 5;
                        break;
                    case "g":
                        fontNum = 6;
                        break;
                    case "h":
                        fontNum = 7;
                        break;
                    case "i":
                        fontNum = 8;
                        break;
                    case "j":
                        fontNum = 9;
                        break;
                    case "k":
                        fontNum = 10;
                        break;
                    case "l":
                        fontNum = 11;
                        break;
                    case "m":
                        fontNum = 12;
                        break;
                    case "n":
                        fontNum = 13;
                        break;
                }

                questTexts[textCount].text = str;
                questTexts[textCount].font = fonts[fontNum];

                // Fonts 0 to 5 advance 0.85 units and the others 0.6. On a 12-unit row, fourteen
                // wide glyphs leave 0.1 units; the fifteenth is still placed on that row, and the
                // row wraps after it.
                if (fontNum < 6)
                {
                    questTexts[textCount].transform.position = new Vector3(basePosition.transform.position.x + (q_linewidth - linewidth) + 0.425f, basePosition.transform.position.y - 0.8f * linecount, 0);
                    linewidth -= 0.85f;
                }
                else
                {
                    questTexts[textCount].transform.position = new Vector3(basePosition.transform.position.x + (q_linewidth - linewidth) + 0.3f, basePosition.transform.position.y - 0.8f * linecount, 0);
                    linewidth -= 0.6f;
                }


                // This code alone is raised by 0.19 units after placement.
                if(check == "08451")
                {
                    questTexts[textCount].transform.Translate(0, 0.19f, 0);
                }

                textCount++;
            }


            // Wrapping is checked after every unit, including fraction markers, which use no
            // width.
            if (linewidth <= 0)
            {
                linecount++;
                linewidth = q_linewidth;
            }
        }

        // Type "1" questions have no choice text. For the other types, linewidth is reused as an
        // offset growing rightward from 0.
        if (quest.type == "2" || quest.type == "3")
        {
            for(int i = 0;i< 4; i++)
            {
                List<string> strs2 = new List<string>();

                linewidth = 0;

                // Slot i shows quest.selects[digit i of this question's order string].
                for (int j = 0; j < quest.selects[int.Parse(questRandomSort[nowplaying].Substring(i,1))].Length; j += 6)
                {
                    strs2.Add(quest.selects[int.Parse(questRandomSort[nowplaying].Substring(i, 1))].Substring(j, 6));
                }

                for (int j = 0; j < strs2.Count; j++)
                {

                    string str = Regex.Unescape("\\u" + int.Parse(strs2[j].Substring(0, 5)).ToString("X").PadLeft(4, '0'));
                    string font = strs2[j].Substring(5, 1);
                    string check = strs2[j].Substring(0, 5);

                    if (check == "65105")
                    {
                        str = "、";
                    }

                    if (check == "08451" || check == "30326" || check == "29227" || check == "20008" || check == "26167" || check == "20059" || check == "20907" || check == "22786" || check == "24308" || check == "38582")
                    {
                        font = "n";
                    }

                    if (check == "12288")
                    {
                        str = "　";
                    }

                    if (check == "12308")
                    {
                        fracflag = true;
                        bunsi = "";
                        bunbo = "";
                    }
                    else if (fracflag && check == "65295")
                    {
                        frac2 = true;
                    }
                    else if (check == "12309")
                    {
                        fractions[fractionCount].gameObject.SetActive(true);
                        fractions[fractionCount].SetValue(bunsi, bunbo);
                        frac2 = false;
                        fracflag = false;

                        int width = bunsi.Length > bunbo.Length ? bunsi.Length : bunbo.Length;
                        float txtwidth = 0.35f + 0.25f * width;

                        fractions[fractionCount].transform.position = new Vector3(answerPosition[i].transform.position.x + linewidth + txtwidth / 2, answerPosition[i].transform.position.y, 0);
                        linewidth += txtwidth;
                        fractionCount++;
                    }
                    else if (fracflag)
                    {
                        if (frac2)
                        {
                            bunbo += str;
                        }
                        else
                        {
                            bunsi += str;
                        }
                    }
                    else
                    {
                        questTexts[textCount].gameObject.SetActive(true);

                        int fontNum = 12;

                        switch (font)
                        {
                            case "a":
                                fontNum = 0;
                                break;
                            case "b":
                                fontNum = 1;
                                break;
                            case "c":
                                fontNum = 2;
                                break;
                            case "d":
                                fontNum = 3;
                                break;
                            case "e":
                                fontNum = 4;
                                break;
                            case "f":
                                fontNum = 5;
                                break;
                            case "g":
                                fontNum = 6;
                                break;
                            case "h":
                                fontNum = 7;
                                break;
                            case "i":
                                fontNum = 8;
                                break;
                            case "j":
                                fontNum = 9;
                                break;
                            case "k":
                                fontNum = 10;
                                break;
                            case "l":
                                fontNum = 11;
                                break;
                            case "m":
                                fontNum = 12;
                                break;
                            case "n":
                                fontNum = 13;
                                break;
                        }

                        questTexts[textCount].text = str;
                        questTexts[textCount].font = fonts[fontNum];

                        if (fontNum < 6)
                        {
                            questTexts[textCount].transform.position = new Vector3(answerPosition[i].transform.position.x + linewidth + 0.425f, answerPosition[i].transform.position.y, 0);
                            linewidth += 0.85f;
                        }
                        else
                        {
                            questTexts[textCount].transform.position = new Vector3(answerPosition[i].transform.position.x + linewidth + 0.3f, answerPosition[i].transform.position.y, 0);
                            linewidth += 0.6f;
                        }


                        if (check == "08451")
                        {
                            questTexts[textCount].transform.Translate(0, 0.19f, 0);
                        }

                        textCount++;
                    }
                }
            }


        }

        // Shows the question id.
        txt_number.text = quest.id;

        // When returning to a question that was already answered, its frame is put back on the
        // stored slot.
        if (testReply[index] != -1)
        {
            if (quest.type == "1")
            {
                frame_1.SetActive(true);
                frame_2.SetActive(false);

                frame_1.transform.position = frame1Point[testReply[index]].position;
            }
            else
            {
                frame_1.SetActive(false);
                frame_2.SetActive(true);

                frame_2.transform.position = frame2Point[testReply[index]].position + new Vector3(-0.5f, 0.05f, 0);
            }
        }
        else
        {
            frame_1.SetActive(false);
            frame_2.SetActive(false);
        }


        // quest.deviation needs at least six characters.
        for (int i = 0; i < 6; i++)
        {
            //問題文にしたがって上部装飾を変更
            if (quest.deviation.Substring(i, 1) == "1")
            {
                deviations[i].SetActive(true);
            }
            else
            {
                deviations[i].SetActive(false);
            }
        }

        //使わないものはOFF
        for (int i = textCount; i < questTexts.Count; i++)
        {
            questTexts[i].gameObject.SetActive(false);
        }

        for (int i = fractionCount; i < fractions.Count; i++)
        {
            fractions[i].gameObject.SetActive(false);
        }


        //画像の有無を判定
        if (quest.image != null)
        {
            pictureL.sprite = quest.image;

            pictureN.sprite = quest.image;
            pictureN.size = new Vector2(4f, 4f);
            pictureN.gameObject.SetActive(true);
        }
        else
        {
            pictureN.gameObject.SetActive(false);
        }

        if (resultMode)
        {
            //回答ボタンと
            btn_ans.SetActive(false);


            if (quest.type == "1")
            {
                icon_ans.SetActive(true);
                icon_O.SetActive(false);
                icon_X.SetActive(false);

                // yesno is parsed and used as the index of the correct point in frame1Point.
                int ans = int.Parse(quest.yesno);

                icon_ans.transform.position = frame1Point[ans].position + new Vector3(0, 2, 0);
            }
            else
            {
                int ans = 0;
                // An unanswered or correct reply shows only O on the correct slot. Otherwise O
                // marks the correct slot and X the reply: with order "2031" and reply 3, the digit
                // is "1", so O goes to slot 1 and X to slot 3.
                if (testReply[nowplaying] == -1 || (questRandomSort[nowplaying].Substring(testReply[nowplaying], 1) == "0"))
                {
                    icon_ans.SetActive(false);
                    icon_O.SetActive(true);
                    icon_X.SetActive(false);

                    for (int i=0;i<4;i++)
                    {
                        if (questRandomSort[nowplaying].Substring(i, 1) == "0") 
                        {
                            ans = i;
                            break;
                        }
                    }

                    icon_O.transform.position = frame2Point[ans].position;
                }
                else
                {
                    icon_ans.SetActive(false);
                    icon_O.SetActive(true);
                    icon_X.SetActive(true);

                    int mi = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        if (questRandomSort[nowplaying].Substring(i, 1) == "0")
                        {
                            mi = i;
                            break;
                        }
                    }

                    icon_O.transform.position = frame2Point[mi].position;
                    icon_X.transform.position = frame2Point[testReply[nowplaying]].position;
                }


                // The marks take the place of the reply frame.
                frame_2.SetActive(false);
            }
            Directions();
        }
        else
        {
            icon_ans.SetActive(false);
            icon_O.SetActive(false);
            icon_X.SetActive(false);

            btn_dir.SetActive(false);
            btn_ans.SetActive(true);

            // Consumed here, so the sound plays only once per StartExam.
            if (startflag)
            {
                startflag = false;
                startos.Play();
            }
        }


        // Switches to the exam page from any other page and hides the loading overlay.
        page_select.SetActive(false);
        page_show.SetActive(false);
        page_result.SetActive(false);
        page_exam.SetActive(true);
        loading.SetActive(false);
    }

    /// <summary>
    /// index is a screen slot. Tapping the slot already chosen clears the reply. The first answer
    /// to an unanswered question moves on to the next question.
    /// </summary>
    public void QuestSelectChange(int index)
    {
        if (resultMode)
            return;
        bool firstSel = false;

        if (testReply[nowplaying] == -1)
        {
            firstSel = true;
        }

        if (quest.type=="1")
        {
            if (testReply[nowplaying]==index)
            {
                testReply[nowplaying] = -1;
                frame_1.SetActive(false);
            }
            else
            {
                testReply[nowplaying] = index;
                frame_1.SetActive(true);

                frame_1.transform.position = frame1Point[index].position;
               
            }
        }
        else
        {
            if (testReply[nowplaying] == index)
            {
                frame_2.SetActive(false);
                testReply[nowplaying] = -1;
            }
            else
            {
                frame_2.SetActive(true);
                testReply[nowplaying] = index;

                frame_2.transform.position = frame2Point[index].position + new Vector3(-0.5f, 0.05f, 0);
            }
        }

        if (firstSel)
        {
            // Clamped at 9, so a first answer to the tenth question redraws the tenth question.
            int nextSel = Mathf.Clamp(nowplaying + 1, 0, 9);
            ShowQuest(nextSel);
        }

        QuestButtonImageHandle();
    }

    /// <summary>
    /// Does nothing when no title is ticked. Otherwise it builds the lesson title and starts a new
    /// draw.
    /// </summary>
    public void StartExam()
    {
        bool noSelect=true;

        foreach(bool sel in selectState)
        {
            if (sel)
            {
                noSelect = false;
                break;
            }
        }

        if (noSelect)
            return;

        string title = "第";

        for(int i = 0; i < selectState.Length; i++)
        {
            if (selectState[i])
            {
                // "第" is one character long, so a separator goes before every number except the
                // first: ticks at indices 0 and 2 give "第1、3課".
                if (title.Length > 1)
                {
                    title += "、";
                }
                title += (i + 1).ToString();
            }
        }

        title += "課";

        txt_examtitle.text = title;

        startflag = true;
        // If GatchaQuest returns early, startflag stays set until the next question is shown.
        GatchaQuest();
    }

    /// <summary>
    /// Scores each question: for type "1" the reply must equal yesno; for other types the chosen
    /// slot must hold digit "0". Unanswered questions score nothing. It then shows the score page
    /// and saves the run.
    /// </summary>
    public void EndExam()
    {
        if (resultMode)
            return;

        score = 0;

        for(int i = 0; i < useQuest.Count; i++)
        {
            if (useQuest[i].type == "1")
            {
                int yesno = int.Parse(useQuest[i].yesno);

                if (testReply[i] == yesno)
                {
                    score += 10;
                }
            }
            else if(testReply[i]!=-1 ? questRandomSort[i].Substring(testReply[i], 1) == "0" : false)
            {
                score += 10;
            }
        }

        showHandler.ShowHandle(score, ReportNowTitle());

        page_exam.SetActive(false);
        page_show.SetActive(true);

        AddResult();
    }

    public void ShowSelectWindow(int index)
    {
        selectWindow[index].SetActive(true);
    }

    public void CloseSelectWindow()
    {
        foreach(GameObject window in selectWindow)
        {
            window.SetActive(false);
        }
    }

    /// <summary>
    /// Subject 2 limits the grade to 0–3, so grade 7 becomes 3. Subjects 3 and 4 limit it to 4–11,
    /// so grade 1 becomes 4. The title list is then rebuilt and the presets are cleared.
    /// </summary>
    public void ChangeSubject(int index)
    {
        sub = index;

        if(sub == 2)
        {
            gread = Mathf.Clamp(gread, 0, 3);
            sr_grade.sprite = sp_grade[gread];
            sr_gradeIng.sprite = sp_grade[gread];

            gradetype1.SetActive(true);
            gradetype2.SetActive(false);
        }
        else if(sub == 3 || sub == 4)
        {
            gread = Mathf.Clamp(gread, 4, 11);
            sr_grade.sprite = sp_grade[gread];
            sr_gradeIng.sprite = sp_grade[gread];

            gradetype2.SetActive(true);
            gradetype1.SetActive(false);
        }
        else
        {
            gradetype1.SetActive(true);
            gradetype2.SetActive(true);
        }

        sr_sub.sprite = sp_sub[sub];
        sr_subIng.sprite = sp_sub[sub];

        ShowCourseList();
        CloseSelectWindow();

        for (int i = 0; i < presetState.Length; i++)
        {
            presetState[i] = false;
        }

        PresetCheckHandle();
    }

    /// <summary>
    /// Changes the textbook type and rebuilds the title list for it.
    /// </summary>
    public void ChangeType(int index)
    {
        type = index;

        sr_type.sprite = sp_type[type];

        ShowCourseList();
        CloseSelectWindow();

        for (int i = 0; i < presetState.Length; i++)
        {
            presetState[i] = false;
        }

        PresetCheckHandle();
    }

    /// <summary>
    /// index is used directly as a grade sprite index, so it must be from 0 to 11.
    /// </summary>
    public void ChangeGrade(int index)
    {
        gread = index;
        sr_grade.sprite = sp_grade[gread];
        sr_gradeIng.sprite = sp_grade[gread];

        ShowCourseList();
        CloseSelectWindow();

        for (int i = 0; i < presetState.Length; i++)
        {
            presetState[i] = false;
        }

        PresetCheckHandle();
    }

    /// <summary>
    /// Shows the large view of the current question's image.
    /// </summary>
    public void OpenImage()
    {
        pictureL.gameObject.SetActive(true);
    }

    public void CloseImage()
    {
        pictureL.gameObject.SetActive(false);
    }

    /// <summary>
    /// Colours each question button by whether it has a reply. It is skipped in review, so the
    /// correctness colours set by ResultMode stay.
    /// </summary>
    public void QuestButtonImageHandle()
    {
        if (resultMode)
            return;

        for(int i = 0; i < questButtonSR.Length; i++)
        {
            if (testReply[i] != -1)
            {
                questButtonSR[i].sprite = qbtnR;
            }
            else
            {
                questButtonSR[i].sprite = qbtnB;
            }
        }
    }

    /// <summary>
    /// Joins subject, type and grade labels and the lesson title with single spaces. An index
    /// outside the switches gives an empty label. Each label is two characters, which
    /// ResultModeLoadQuestData uses to strip a nine-character prefix.
    /// </summary>
    public string ReportNowTitle()
    {
        string sub_name = "";
        string type_name = "";
        string grade_name="";

        switch (sub)
        {
            case 0:
                sub_name = "國語";
                break;
            case 1:
                sub_name = "數學";
                break;
            case 2:
                sub_name = "生活";
                break;
            case 3:
                sub_name = "自然";
                break;
            case 4:
                sub_name = "社會";
                break;
        }

        switch (type)
        {
            case 0:
                type_name = "翰翰";
                break;
            case 1:
                type_name = "南南";
                break;
            case 2:
                type_name = "康康";
                break;
        }

        switch (gread)
        {
            case 0:
                grade_name = "一上";
                break;
            case 1:
                grade_name = "一下";
                break;
            case 2:
                grade_name = "二上";
                break;
            case 3:
                grade_name = "二下";
                break;
            case 4:
                grade_name = "三上";
                break;
            case 5:
                grade_name = "三下";
                break;
            case 6:
                grade_name = "四上";
                break;
            case 7:
                grade_name = "四下";
                break;
            case 8:
                grade_name = "五上";
                break;
            case 9:
                grade_name = "五下";
                break;
            case 10:
                grade_name = "六上";
                break;
            case 11:
                grade_name = "六下";
                break;
        }

        return sub_name + " " + type_name + " " + grade_name + " " + txt_examtitle.text;
    }

    /// <summary>
    /// Reads the history from disk again before showing its first page.
    /// </summary>
    public void ShowResultList()
    {
        LoadResult();

        ShowResultPage();
    }

    private int r_nowpage = 0;

    public void ShowResultPage()
    {
        page_result.SetActive(true);
        page_show.SetActive(false);
        page_exam.SetActive(false);
        page_select.SetActive(false);

        r_nowpage = 0;

        ResultPageChange(0);
    }

    /// <summary>
    /// Lists runs newest first: row i on page p shows entry Count - 1 - (p × rows + i). With 8 runs
    /// and six rows, page 0 shows entries 7 to 2 and page 1 shows entries 1 and 0. The last page is
    /// (Count - 1) / 6, and with no runs every row is hidden.
    /// </summary>
    public void ResultPageChange(int ch)
    {
        int max = 1;

        if (save.testdatas.Count == 0)
        {
            max = 1;
        }
        else
        {
            max = (save.testdatas.Count - 1) / 6;
        }

        r_nowpage = Mathf.Clamp(r_nowpage + ch, 0, max);

        for (int i = 0; i < resultList.Length; i++)
        {
            int cou = save.testdatas.Count - 1;
            int num = r_nowpage * resultList.Length + i;

            if (num < save.testdatas.Count)
            {
                resultList[i].gameObject.SetActive(true);
                resultList[i].SetContent(save.testdatas[cou-num].range, save.testdatas[cou-num].date, save.testdatas[cou-num].score);
            }
            else
            {
                resultList[i].gameObject.SetActive(false);
            }
        }

        Debug.Log("End");
    }

    /// <summary>
    /// An index of -1 reviews the run just finished. Any other index picks a row on the current
    /// result page.
    /// </summary>
    public void ResultMode(int index)
    {
        // The current selection is saved so EndResultMode can put it back after a review; a
        // further review from the result list keeps the one saved before the first.
        if (!resultMode)
        {
            sv_grade = gread;
            sv_sub = sub;
            sv_type = type;
        }

        if (index == -1)
        {
            // Same rule as EndExam: qbtnB marks a correct reply, and qbtnR a wrong or missing one.
            for(int i=0;i<useQuest.Count; i++)
            {
                if (useQuest[i].type == "1")
                {
                    int yesno = int.Parse(useQuest[i].yesno);

                    if (testReply[i] == yesno)
                    {
                        questButtonSR[i].sprite = qbtnB;
                    }
                    else
                    {
                        questButtonSR[i].sprite = qbtnR;
                    }
                }
                else
                {
                    if (testReply[i] == -1)
                    {
                        questButtonSR[i].sprite = qbtnR;
                    }
                    else if (questRandomSort[i].Substring(testReply[i], 1) == "0")
                    {
                        questButtonSR[i].sprite = qbtnB;
                    }
                    else
                    {
                        questButtonSR[i].sprite = qbtnR;
                    }
                }
            }

            resultMode = true;
            ShowQuest(0);
            return;
        }



        // Same mapping from row to entry as in ResultPageChange.
        nowResult = save.testdatas[save.testdatas.Count-1-(index + r_nowpage*resultList.Length)];

        testReply = (int[])nowResult.testReply.Clone();
        questRandomSort = new List<string>(nowResult.questRandomSort);
        useQuest = nowResult.quests;
        gread = nowResult.grade;
        sub = nowResult.sub;
        type = nowResult.type;

        // The question set for the saved selection loads asynchronously. resultMode is set only
        // once loading has finished.
        StartCoroutine(ResultModeLoadQuestData());
    }

    /// <summary>
    /// Keeps the same ten questions and choice orders and clears only the replies.
    /// </summary>
    public void BtnEvent_Retest()
    {
        for (int i = 0; i < testReply.Length; i++)
        {
            testReply[i] = -1;
        }

        ShowQuest(0);
    }

    /// <summary>
    /// Draws a new set from the same ticked titles.
    /// </summary>
    public void BtnEvent_Rerandom()
    {
        page_show.SetActive(false);

        GatchaQuest();
    }

    /// <summary>
    /// Selection saved by ResultMode and restored by EndResultMode.
    /// </summary>
    int sv_grade;
    int sv_type;
    int sv_sub;

    /// <summary>
    /// Restores the selection from before the review, then reloads its question set so canSelect
    /// matches that selection again.
    /// </summary>
    public void EndResultMode()
    {
        if (resultMode)
        {
            resultMode = false;

            sub = sv_sub;
            type = sv_type;
            gread = sv_grade;
            sr_subIng.sprite = sp_sub[sub];
            sr_gradeIng.sprite = sp_grade[gread];

            StartCoroutine(LoadQuestSet());
        }
    }

    /// <summary>
    /// Sets subject, type and grade back to index 0, rebuilds the title list and shows both grade
    /// pickers.
    /// </summary>
    public void ResetRangeSelect()
    {
        gread = 0;
        sub = 0;
        type = 0;

        sr_sub.sprite = sp_sub[sub];
        sr_subIng.sprite = sp_sub[sub];
        sr_type.sprite = sp_type[type];
        sr_grade.sprite = sp_grade[gread];
        sr_gradeIng.sprite = sp_grade[gread];

        ShowCourseList();

        for (int i = 0; i < presetState.Length; i++)
        {
            presetState[i] = false;
        }

        PresetCheckHandle();

        gradetype1.SetActive(true);
        gradetype2.SetActive(true);
    }

    

    /// <summary>
    /// Loads the set for the saved selection using the same key scheme as LoadQuestSet. It rebuilds
    /// useQuest by matching the stored IDs in order, colours the buttons by correctness, restores
    /// the title and opens question 0. An ID that is not found is dropped, so later questions shift
    /// down one index.
    /// </summary>
    public IEnumerator ResultModeLoadQuestData()
    {
        loading.SetActive(true);

        string loadin_str = "exam" + (sub + 1).ToString() + (type + 1).ToString() + (gread + 1).ToString().PadLeft(2, '0');

        var dl = Addressables.LoadAssetAsync<BuildData_TestQuest>(loadin_str);

        yield return dl;

        if (dl.Status != AsyncOperationStatus.Succeeded || !dl.IsValid())
        {
            Debug.Log("LoadError");
            yield break;
        }

        nowLevelQuest = dl.Result;

        List<int> nums = new List<int>();

        for (int i = 0; i < selectState.Length; i++)
        {
            if (selectState[i])
            {
                nums.Add(i + 1);
            }
        }

        useQuest.Clear();

        for(int i = 0; i < nowResult.questID.Count; i++)
        {
            for(int j = 0; j < nowLevelQuest.quests.Count; j++)
            {
                if (nowResult.questID[i] == nowLevelQuest.quests[j].id)
                {
                    useQuest.Add(nowLevelQuest.quests[j]);
                    break;
                }
            }
        }

        for (int i = 0; i < useQuest.Count; i++)
        {
            if (useQuest[i].type == "1")
            {
                int yesno = int.Parse(useQuest[i].yesno);

                if (testReply[i] == yesno)
                {
                    questButtonSR[i].sprite = qbtnB;
                }
                else
                {
                    questButtonSR[i].sprite = qbtnR;
                }
            }
            else
            {
                if (testReply[i] == -1)
                {
                    questButtonSR[i].sprite = qbtnR;
                }
                else if (questRandomSort[i].Substring(testReply[i], 1) == "0")
                {
                    questButtonSR[i].sprite = qbtnB;
                }
                else
                {
                    questButtonSR[i].sprite = qbtnR;
                }
            }
        }

        // The range starts with three two-character labels, each followed by a space, so 2 + 1 + 2
        // + 1 + 2 + 1 = 9 characters are stripped, leaving the lesson title.
        string title = nowResult.range.Substring(9, nowResult.range.Length-9);

        txt_examtitle.text = title;

        sr_subIng.sprite = sp_sub[sub];
        sr_gradeIng.sprite = sp_grade[gread];

        resultMode = true;
        ShowQuest(0);
    }

    /// <summary>
    /// Lays out the current question's directions with the same decoding, font, fraction and
    /// wrapping rules as the question text, using the directions pools and directionsPoint. Empty
    /// directions hide btn_dir.
    /// </summary>
    public void Directions()
    {
        string directions = useQuest[nowplaying].directions;

        if (directions.Length > 0)
        {
            btn_dir.SetActive(true);

            List<string> strs = new List<string>();

            for (int i = 0; i < directions.Length; i += 6)
            {
                strs.Add(directions.Substring(i, 6));
            }

            int textCount = 0;
            int fractionCount = 0;
            float linewidth = q_linewidth;
            int linecount = 0;

            bool fracflag = false;
            bool frac2 = false;

            string bunsi = "";
            string bunbo = "";

            for (int i = 0; i < strs.Count; i++)
            {

                string str = Regex.Unescape("\\u" + int.Parse(strs[i].Substring(0, 5)).ToString("X").PadLeft(4, '0'));
                string font = strs[i].Substring(5, 1);
                string check = strs[i].Substring(0, 5);

                if (check == "65105")
                {
                    str = "、";
                }

                if (check == "08451" || check == "30326" || check == "29227" || check == "20008" || check == "26167" || check == "20059" || check == "20907" || check == "22786" || check == "24308" || check == "38582")
                {
                    font = "n";
                }

                if (check == "12288")
                {
                    str = "　";
                }

                if (check == "12308")
                {
                    fracflag = true;
                    bunsi = "";
                    bunbo = "";
                }
                else if (fracflag && check == "65295")
                {
                    frac2 = true;
                }
                else if (check == "12309")
                {
                    directionsFractions[fractionCount].gameObject.SetActive(true);
                    directionsFractions[fractionCount].SetValue(bunsi, bunbo);
                    frac2 = false;
                    fracflag = false;

                    int width = bunsi.Length > bunbo.Length ? bunsi.Length : bunbo.Length;
                    float txtwidth = 0.35f + 0.25f * width;

                    directionsFractions[fractionCount].transform.position = new Vector3(directionsPoint.transform.position.x + (q_linewidth - linewidth) + txtwidth / 2, directionsPoint.transform.position.y - 0.8f * linecount, 0);
                    linewidth -= txtwidth;
                    fractionCount++;
                }
                else if (fracflag)
                {
                    if (frac2)
                    {
                        bunbo += str;
                    }
                    else
                    {
                        bunsi += str;
                    }
                }
                else
                {
                    directionsTexts[textCount].gameObject.SetActive(true);

                    int fontNum = 12;

                    switch (font)
                    {
                        case "a":
                            fontNum = 0;
                            break;
                        case "b":
                            fontNum = 1;
                            break;
                        case "c":
                            fontNum = 2;
                            break;
                        case "d":
                            fontNum = 3;
                            break;
                        case "e":
                            fontNum = 4;
                            break;
                        case "f":
                            fontNum = 5;
                            break;
                        case "g":
                            fontNum = 6;
                            break;
                        case "h":
                            fontNum = 7;
                            break;
                        case "i":
                            fontNum = 8;
                            break;
                        case "j":
                            fontNum = 9;
                            break;
                        case "k":
                            fontNum = 10;
                            break;
                        case "l":
                            fontNum = 11;
                            break;
                        case "m":
                            fontNum = 12;
                            break;
                        case "n":
                            fontNum = 13;
                            break;
                    }

                    directionsTexts[textCount].text = str;
                    directionsTexts[textCount].font = fonts[fontNum];

                    if (fontNum < 6)
                    {
                        directionsTexts[textCount].transform.position = new Vector3(directionsPoint.transform.position.x + (q_linewidth - linewidth) + 0.425f, directionsPoint.transform.position.y - 0.8f * linecount, 0);
                        linewidth -= 0.85f;
                    }
                    else
                    {
                        directionsTexts[textCount].transform.position = new Vector3(directionsPoint.transform.position.x + (q_linewidth - linewidth) + 0.3f, directionsPoint.transform.position.y - 0.8f * linecount, 0);
                        linewidth -= 0.6f;
                    }


                    if (check == "08451")
                    {
                        directionsTexts[textCount].transform.Translate(0, 0.19f, 0);
                    }

                    textCount++;
                }


                if (linewidth <= 0)
                {
                    linecount++;
                    linewidth = q_linewidth;
                }
            }

            for (int i = textCount; i < directionsTexts.Count; i++)
            {
                directionsTexts[i].gameObject.SetActive(false);
            }

            for (int i = fractionCount; i < directionsFractions.Count; i++)
            {
                directionsFractions[i].gameObject.SetActive(false);
            }
        }
        else
        {
            btn_dir.SetActive(false);
        }
    }

    /// <summary>
    /// The back button returns to the result list in review and to the selection page otherwise.
    /// resultMode is not cleared here.
    /// </summary>
    public void ButtonEvent_Changepage()
    {
        if (resultMode)
        {
            page_exam.SetActive(false);
            page_result.SetActive(true);
        }
        else
        {
            page_exam.SetActive(false);
            page_select.SetActive(true);
        }
    }
}
