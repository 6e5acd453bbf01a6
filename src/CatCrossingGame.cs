/*
 * Runs a stepping-stone puzzle in which a cat crosses coloured stones by clicking neighbouring
 * stones in the repeating colour order 0, 1, 2 (B, R, Y), starting from the level's given colour,
 * then leaps to a fish to finish the level. Update drives a status machine: LOADING, a curtain
 * fade-out, a wait for GamePrepared, a level banner, the timed START phase, the ANSWER tally that
 * turns leftover time into score, and then CLEAR or EXIT. Other objects call the public methods,
 * such as ClickStone, JumpFinishi, GetFish and ClculateScore. g115_Stone reads currentStoneIndex
 * every frame, and g115_Bear calls PlaySE and CatWrong. canMove blocks input from a click until
 * its jump or wrong-step effect has ended.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CatCrossingGame : MonoBehaviour
{
    /// <summary>
    /// Seconds for a full curtain fade: alpha moves by deltaTime / fadeTime each frame, so going
    /// from 1 to 0 takes 0.5 s.
    /// </summary>
    float fadeTime = 0.5f;
    enum GameStatus
    {
        LOADING, INTRODUCE, READY, START, ANSWER, CLEAR, MENU, EXIT
    };
    [Header("<Audio>")]
    public AudioSource BGM;
    public AudioClip BGM_Introduce, BGM_Game;
    [Space(5)]
    public AudioSource OS;
    public AudioClip OS_Introduce;
    [Space(5)]
    public AudioSource[] SE;
    public AudioClip SE_Click, SE_Jump_Right, SE_Jump_Wrong, SE_Back, SE_Bear, SE_Fish, SE_Win, SE_Loss;

    [Header("<Curtain>")]
    public Image Curtain;
    /// <summary>
    /// Taken from the curtain's first child, and enabled and disabled together with the curtain
    /// image.
    /// </summary>
    BoxCollider2D CurtainCollider;

    [Header("<Common>")]
    public GameObject[] Stage;
    bool isQuit, isLeaving;
    bool isPrepared;

    [Header("<UI>")]
    public GameObject TimeMask;
    public GameObject ScoreUI;
    public Sprite[] NumSpr;
    /// <summary>
    /// time counts down from maxTime (60) during START, drains fast during ANSWER and counts up
    /// during CLEAR; the time bar is derived from time / maxTime.
    /// </summary>
    float maxTime, time;
    int level, score;
    [Space(5)]
    public Animator Level;
    public SpriteRenderer LevelNum;
    public Sprite[] LevelSpr;
    public Animator End;
    public GameObject Wrong;
    [Space(5)]
    public SpriteRenderer Topic;
    public Sprite[] TopicSpr;
    /// <summary>
    /// Starting colour for each level. ResetCat sets currentStoneIndex to this value minus one, so
    /// level 3 (value 1) expects an R stone first; ResetLevel also uses it to pick the Topic
    /// sprite.
    /// </summary>
    int[] topicIndexExample = new int [] { 0, 0, 0, 1, 1, 1, 2, 2, 2, 2 };
    /// <summary>
    /// One layout per level. With spaces removed each has 21 letters, one for each entry of
    /// stoneIndex, and SetStoneIndex reads them.
    /// </summary>
    string[] stoneTopic = new string[] {
            "BRY YRBB BRR RYBR BRY YRBR",
            "BBY RYRR YBR RBYY RRR RYBR",
            "BYB RRRR YBY BYBR RRR YBYB",
            "RBY BYRB YRR RYYR BBB RRYR",
            "RBY BYBR RRY YRYR BRB RYRY",
            "RYB RBRY RYY YBRY RBB RYRR",
            "YRR BYBY RRB YBYR RRR BYYB",
            "YRY BRBB YYR BRYB YRR BYYB",
            "YYB BYRR RBY YRBR YRB YBYR",
            "YBR RBYY RYB YBYR RRB YBRY" };

    [Header("<Stage_1>")]
    [Header("[Stone]")]
    public GameObject[] Stone;
    public Sprite[] StoneSpr;
    public Sprite[] StoneSpr_W;
    /// <summary>
    /// Colour code of each stone for the current level: 0, 1 or 2.
    /// </summary>
    int[] stoneIndex = new int[21];
    /// <summary>
    /// Colour code of the last correct step. The next correct stone has code (currentStoneIndex +
    /// 1) % 3, and g115_Stone reads this every frame.
    /// </summary>
    public int currentStoneIndex;
    /// <summary>
    /// Stone that the current jump is heading to; JumpFinishi and CatWrongEffect read it.
    /// </summary>
    int moveStoneIndex;
    [Header("[Cat]")]
    public GameObject Cat;
    Animator CatAni;
    PolygonCollider2D CatCol;
    /// <summary>
    /// False while a jump or the wrong-step effect runs, and ClickStone and GetFish do nothing
    /// then.
    /// </summary>
    public bool canMove;
    [Header("[Bear]")]
    public GameObject Bear;
    public GameObject[] BearPoint;
    Animator BearAni;
    float bearTimer;
    [Header("[Dish]")]
    public Animator Dish;
    /// <summary>
    /// Set by GetFish so that JumpFinishi ends the level instead of landing on a stone; g115_Bear
    /// also stops counting contact while it is set.
    /// </summary>
    public bool jumpToFish;
    float scoreTimer;
    bool calculateScore;
    /// <summary>
    /// Index of the stone clicked last, or 0 after ResetCat; GetFish requires it to be the last
    /// stone.
    /// </summary>
    int catIndex;

    GameStatus status;
    void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "小貓過河" });
        GetStartComponent();
        ResetGame();
    }
    void Update()
    {
        GameLoop();
        UpdateUI();
    }
    void GameLoop()
    {
        switch (status)
        {
            case GameStatus.LOADING:
                status = GameStatus.INTRODUCE;
                break;
            case GameStatus.INTRODUCE:
                // Fades the curtain out while waiting. GamePrepared sets isPrepared, which
                // switches to the game music and stage 1 and starts the intro voice.
                if (Curtain.color.a > 0)
                {
                    Curtain.enabled = true;
                    CurtainCollider.enabled = true;
                    Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    Curtain.enabled = false;
                    CurtainCollider.enabled = false;
                }
                if (isPrepared)
                {
                    isPrepared = false;
                    BGM.clip = BGM_Game;
                    BGM.Play();
                    ChangeStage(1);
                    OS.clip = OS_Introduce;
                    OS.Play();
                    status = GameStatus.READY;
                }
                break;
            case GameStatus.READY:
                // On the first frame this plays the level banner with sprite LevelSpr[level + 1].
                // The state check becomes true on a later frame, and START follows once the banner
                // is 95% through.
                if (!Level.GetCurrentAnimatorStateInfo(0).IsName("Act"))
                {
                    LevelNum.sprite = LevelSpr[level + 1];
                    Level.Play("Act", 0, 0);
                }
                else
                {
                    if (Level.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f)
                    {
                        status = GameStatus.START;
                    }
                }
                break;
            case GameStatus.START:
                time -= Time.deltaTime;
                // Stone 0 is forced near every frame while the cat is at the start or on stone 0,
                // so it stays clickable whatever its trigger reports.
                if (catIndex == 0)
                {
                    Stone[0].GetComponent<g115_Stone>().isNear = true;
                }
                LoopCallBear();
                // Running out of time shows stage 3 with the loss sound.
                if (time <= 0)
                {
                    ChangeStage(3);
                    PlaySE(SE_Loss);
                    status = GameStatus.CLEAR;
                }
                break;
            case GameStatus.ANSWER:
                if (calculateScore)
                {
                    ScoreSystem();
                }
                break;
            case GameStatus.CLEAR:
                // On either path time is at or below zero here, so the last stage appears about
                // five seconds later.
                time += Time.deltaTime;
                if (time >= 5)
                {
                    ChangeStage(Stage.Length - 1);
                }
                break;
            case GameStatus.EXIT:
                // Fades the curtain in. At full opacity it either loads another scene once,
                // guarded by isLeaving, or restarts through ResetGame, whose LOADING status makes
                // the curtain fade out again.
                Curtain.enabled = true;
                CurtainCollider.enabled = true;
                OS.Stop();
                if (Curtain.color.a < 1f)
                {
                    Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    if (isQuit)
                    {
                        if (!isLeaving)
                        {
                            isLeaving = true;
                            GetComponent<ChangeScenes>().GoScene();
                        }
                    }
                    else
                    {
                        ResetGame();
                    }
                }
                break;
        }
    }
    void ChangeStage(int index)
    {
        // Passes the stage array and the wanted index to ValueHandle. The game uses 0 on reset, 1
        // for play, 2 after a win, 3 after a loss and the last entry after CLEAR.
        ValueHandle.ListObjectAssignOpen(Stage, index);
    }
    public void PlayAgain()
    {
        isQuit = false;
        status = GameStatus.EXIT;
    }
    public void LeaveGame()
    {
        OS.Stop();
        isQuit = true;
        status = GameStatus.EXIT;
    }
    public void GamePrepared()
    {
        // Lets INTRODUCE move on to READY on its next frame; a call at another time only leaves
        // the flag set until then.
        isPrepared = true;
        OS.Stop();
    }
    void GetStartComponent()
    {
        CurtainCollider = Curtain.transform.GetChild(0).GetComponent<BoxCollider2D>();
        CatAni = Cat.GetComponent<Animator>();
        CatCol = Cat.transform.GetChild(0).GetComponent<PolygonCollider2D>();
        BearAni = Bear.GetComponent<Animator>();
    }
    void ResetGame()
    {
        maxTime = 60;
        level = 0;
        score = 0;
        ChangeStage(0);
        ResetLevel();
        BGM.clip = BGM_Introduce;
        BGM.Play();
        // The next frame turns LOADING into INTRODUCE, which starts the curtain fade.
        status = GameStatus.LOADING;
    }
    void ResetLevel()
    {
        // Restores full time and clears the bear timer, cat, stones, dish and fish flag for the
        // current level.
        time = maxTime;
        bearTimer = 0;
        ResetCat();
        SetStone();
        // Dish.Play is only called while the dish is active in the hierarchy.
        if (Dish.gameObject.activeInHierarchy)
        {
            Dish.Play("Idle");
        }
        Cat.transform.GetChild(0).gameObject.SetActive(true);
        jumpToFish = false;
        Topic.sprite = TopicSpr[topicIndexExample[level]];
    }
    void SetStone()
    {
        SetStoneIndex();
        // Stone must have no more than 21 entries, since stone i reads stoneIndex[i]; its sprite
        // becomes StoneSpr[code].
        for (int i = 0; i < Stone.Length; i++)
        {
            Stone[i].GetComponent<g115_Stone>().stoneIndex = stoneIndex[i];
            Stone[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = StoneSpr[stoneIndex[i]];
        }
    }
    void SetStoneIndex()
    {
        // Example: level 0 starts with BRY, so stones 0, 1 and 2 get codes 0, 1 and 2. Any letter
        // other than B, R or Y leaves the earlier code in place.
        string stoneTopicFixed = stoneTopic[level].Replace(" ", "");
        for (int i = 0; i < stoneIndex.Length; i++)
        {
            switch (stoneTopicFixed[i])
            {
                case 'B': //藍
                    stoneIndex[i] = 0;
                    break;
                case 'R': //紅
                    stoneIndex[i] = 1;
                    break;
                case 'Y': //黃
                    stoneIndex[i] = 2;
                    break;
            }
        }
    }
    public void ClickStone(int index)
    {
        if (status != GameStatus.START)
        {
            return;
        }
        if (!canMove)
        {
            return;
        }
        //如果下一塊石頭是在身旁，而且顏色符合
        if (Stone[index].GetComponent<g115_Stone>().isNear)
        {
            // catIndex is set and the jump starts before the colour is checked, so the cat still
            // jumps onto a wrong stone.
            catIndex = index;
            CatJumpAnimator(index);
            // Example: after an R step (code 1) the next stone must be Y (code 2). A B or R stone
            // calls CatWrong, which later sends the cat back to the start.
            if (stoneIndex[index] % 3 == ((currentStoneIndex + 1) % 3))
            {
                //更新"正確步數"
                currentStoneIndex = ((currentStoneIndex + 1) % 3);
                PlaySE(SE_Jump_Right);
            }
            else
            {
                CatWrong();
            }
            PlaySE(SE_Click);
        }
        else
        {
            return;
        }
    }
    public void ResetCat()
    {
        // Fixed start position; the sprite is also unflipped.
        Vector3 pos = new Vector3(-7.442f, 2.882f, 0);
        Cat.transform.localPosition = pos;
        Cat.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = false;
        if (Cat.activeInHierarchy)
        {
            CatAni.Play("Idle");
        }
        CatCol.enabled = true;
        // Level 0 has starting colour 0, which gives -1 here; (-1 + 1) % 3 is 0, so a B stone is
        // expected first.
        currentStoneIndex = (topicIndexExample[level] - 1);
        catIndex = 0;
        for (int i = 0; i < Stone.Length; i++)
        {
            Stone[i].GetComponent<g115_Stone>().ResetStatus();
        }
        // Every stone is cleared before stone 0 is made near again, so stone 0 is reachable from
        // the start.
        Stone[0].GetComponent<g115_Stone>().isNear = true;
        canMove = true;
    }
    void CatJumpAnimator(int index)
    {
        //關閉碰撞
        canMove = false;
        //貓貓面向性
        if (Cat.transform.position.x >= Stone[index].transform.position.x)
        {
            Cat.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            Cat.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX = false;
        }
        //跳躍行為
        if (Cat.transform.position.y < (Stone[index].transform.position.y - 0.75f)) //往上
        {
            CatAni.Play("Act_Up");
        }
        else if (Cat.transform.position.y > (Stone[index].transform.position.y + 0.75f)) //往下
        {
            CatAni.Play("Act_Down");
        }
        else //持平
        {
            CatAni.Play("Act");
        }
        moveStoneIndex = index;
    }
    public void JumpFinishi()
    {
        // On a stone, the cat is placed 0.25 above it, the stone is marked trampled and input is
        // enabled again. After the fish jump, the cat sprite is hidden, the dish plays and ANSWER
        // begins.
        if (!jumpToFish)
        {
            ///開啟碰撞
            canMove = true;
            ///貓貓位移方式
            Vector3 posAdd = new Vector3(0, 0.25f, 0);
            Cat.transform.position = Stone[moveStoneIndex].transform.position + posAdd;
            ///顯示該石頭已經被貓踩踏
            Stone[moveStoneIndex].GetComponent<g115_Stone>().isTrampled = true;
        }
        else
        {
            Cat.transform.GetChild(0).gameObject.SetActive(false);
            Dish.Play("Act");
            status = GameStatus.ANSWER;
        }
    }
    public void CatWrong()
    {
        StartCoroutine(CatWrongEffect());
    }
    IEnumerator CatWrongEffect()
    {
        // Disables the cat collider and plays the Wrong marker at the target stone, then blinks
        // the cat until that animation is 95% done.
        CatCol.enabled = false;
        Wrong.GetComponent<Animator>().Play("Act");
        Wrong.transform.position = Stone[moveStoneIndex].transform.position;
        PlaySE(SE_Jump_Wrong);
        // Waits one frame so the Animator has entered Act before normalizedTime is read.
        yield return null;
        bool isFlash = false;
        SpriteRenderer CatSprRen = Cat.transform.GetChild(0).GetComponent<SpriteRenderer>();
        while (Wrong.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime <= 0.95f)
        {
            // Set again on every frame because JumpFinishi may set it to true while the effect
            // runs.
            canMove = false;
            if (isFlash)
            {
                if (CatSprRen.color.a < 1)
                {
                    // Alpha changes by 10 per second, so each fade out or in takes about 0.1 s.
                    CatSprRen.color += new Color(0, 0, 0, Time.deltaTime * 10);
                }
                else
                {
                    isFlash = false;
                }
            }
            else
            {
                if (CatSprRen.color.a > 0)
                {
                    CatSprRen.color += new Color(0, 0, 0, -Time.deltaTime * 10);
                }
                else
                {
                    isFlash = true;
                }
            }
            yield return null;
        }
        // Sets alpha back to 1 so the cat ends fully visible whatever point the blink stopped at.
        CatSprRen.color = new Color(CatSprRen.color.r, CatSprRen.color.g, CatSprRen.color.b, 1);
        Wrong.GetComponent<Animator>().Play("Idle");
        // ResetCat returns the cat to the start, clears the stones and turns canMove and the
        // collider back on.
        ResetCat();
        PlaySE(SE_Back);
    }
    public void GetFish()
    {
        if (status != GameStatus.START)
        {
            return;
        }
        // Works only from the last stone, and only after the jump onto it has finished.
        if (catIndex == Stone.Length - 1)
        {
            if (canMove)
            {
                jumpToFish = true;
                canMove = false;
                CatAni.Play("Act");
                PlaySE(SE_Fish);
            }
        }
    }
    public void ClculateScore()
    {
        calculateScore = true;
    }
    void ScoreSystem()
    {
        // Adds 100 points per 0.1 s of real time while time drains 20 times as fast, which is
        // about 50 points per remaining second: 20 s left drains in 1 s for roughly 1000 points.
        // Resetting scoreTimer to 0 drops the leftover time, so the exact count depends on frame
        // rate.
        scoreTimer += Time.deltaTime;
        if (scoreTimer >= 0.1f)
        {
            scoreTimer = 0;
            score += 100;
        }
        time -= Time.deltaTime * 20;
        if (time <= 0)
        {
            calculateScore = false;
            // Nine levels are played (0 to 8); clearing the ninth shows stage 2 with the win
            // sound.
            level++;
            if (level < 9)
            {
                ResetLevel();
                status = GameStatus.READY;
            }
            else
            {
                ChangeStage(2);
                PlaySE(SE_Win);
                status = GameStatus.CLEAR;
            }
        }
    }
    void LoopCallBear()
    {
        // The timer runs only while the bear Animator rests in "None", so a new bear is called 3 s
        // after the previous one has gone.
        if (BearAni.GetCurrentAnimatorStateInfo(0).IsName("None"))
        {
            bearTimer += Time.deltaTime;
        }
        if (bearTimer >= 3)
        {
            bearTimer = 0;
            Bear.transform.GetChild(0).GetComponent<g115_Bear>().CallBear();
        }
    }
    public void HintBtn()
    {
        if (status != GameStatus.START)
        {
            return;
        }
        for (int i = 0; i < Stone.Length; i++)
        {
            // Each stone decides whether to flash, and only near stones with the next colour do.
            Stone[i].GetComponent<g115_Stone>().HintStone();
        }
        PlaySE(SE_Click);
    }
    public void ResetBtn()
    {
        if (status != GameStatus.START)
        {
            return;
        }
        ResetCat();
        PlaySE(SE_Click);
    }
    public void PlaySE(AudioClip SE_Clip)
    {
        // Uses the first idle source; if every source is busy, the clip is not played.
        for (int i = 0; i < SE.Length; i++)
        {
            if (!SE[i].isPlaying)
            {
                SE[i].clip = SE_Clip;
                SE[i].Play();
                break;
            }
        }
    }
    private void UpdateUI()
    {
        // A negative score is stored and shown as zero.
        if (score <= 0)
        {
            score = 0;
        }
        UpdateUITool(ScoreUI, score);
        CountDownTimeBar(TimeMask, 7.8f, 0.1f);
    }
    private void UpdateUITool(GameObject UIGroup, float UIIndex)
    {
        // The digit count is the group's child count; with 4 children, any value from 10000 up
        // shows as 9999.
        if (UIIndex >= Mathf.Pow(10, UIGroup.transform.childCount)) //若超過數字上限
        {
            UIIndex = Mathf.Pow(10, UIGroup.transform.childCount) - 1; //顯示極限數字
        }
        for (int i = 0; i < UIGroup.transform.childCount; i++) //數字與物件關聯
        {
            // Example with 4 children and 1200: i = 0 puts 0 on child 3, i = 1 puts 0 on child 2,
            // i = 2 puts 2 on child 1 and i = 3 puts 1 on child 0.
            int Uishowindex = UIGroup.transform.childCount - i - 1; //從大位數往今份數讀取資料
            UIGroup.transform.GetChild(Uishowindex).GetComponent<SpriteRenderer>().sprite = NumSpr[(int)((UIIndex / Mathf.Pow(10, i)) % 10)]; //顯示對應的數字圖片
        }
    }
    private void CountDownTimeBar(GameObject Mask, float MaxMovePoint, float MinMovePoint)
    {
        // At zero or below, the mask keeps its last position.
        if (time <= 0)
        {
            return;
        }
        //若可進行時間減少機制，則"Mask"進行"位移"，相當於時間變少(前提為位移起始位置為極小值)
        float CountDownBarPoint = MaxMovePoint + (MinMovePoint - MaxMovePoint) * (1 - (time / maxTime));
        Mask.transform.localPosition = new Vector3(CountDownBarPoint, 0, 0);
    }
}
