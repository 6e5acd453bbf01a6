/*
 * Runs a timed candy-stacking round in Unity. A per-frame state machine in GameLoop moves through
 * loading, introduction, a ready animation, timed play, a clear sequence and a menu, plus an exit
 * state that fades the curtain and then either resets or changes scene. Input arrives through
 * public methods: DirectionBtn records a guess, HitCandy scores it against the current candy,
 * FallCandyTower lowers the stack and advances currentCount, and CanHit reopens input. ResetGame
 * rebuilds the stack and counters and returns status to LOADING, while UpdateUI reads time, score
 * and combo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
//UsageHistory
public class CandyTowerGame : MonoBehaviour
{
    /// <summary>
    /// Seconds for a full curtain fade: alpha moves by deltaTime/fadeTime each frame, so 0.5 gives
    /// a half-second fade.
    /// </summary>
    public float fadeTime = 0.5f;

    [Header("[Audio]")]
    public AudioSource BGM;
    public AudioClip BGM_Introduce;
    public AudioClip BGM_Game;
    [Space(5)]
    public AudioSource[] SE;
    public AudioClip SE_Hit;
    public AudioClip SE_Clap;
    public AudioClip SE_Wrong;
    public AudioClip SE_CountDown;
    public AudioClip SE_TimeUp;
    [Space(5)]
    public AudioSource OS;
    public AudioClip[] OS_Introduce;
    public AudioClip[] OS_Color;
    public AudioClip[] OS_Item;
    public AudioClip[] OS_Clear;

    [Header("[Curtain]")]
    public Image Curtain;
    BoxCollider2D CurtainCollider;

    [Header("[Common]")]
    public GameObject[] Stage;//[閒置,倒數計時,遊戲過關]
    private enum GameStatus { LOADING, INTRODUCE, READY, START, CLEAR, MENU, EXIT, LEAVEING }
    /// <summary>
    /// Chosen by PlayAgain (false) or LeaveGame (true); read by EXIT once the curtain is opaque.
    /// </summary>
    bool isQuit;
    /// <summary>
    /// Set by GamePrepared and consumed once in INTRODUCE to start the round.
    /// </summary>
    bool isPrepared = false;

    [Header("[Video]")]
    public GameObject Video_Introduce_1;
    public VideoPlayer Video_Introduce_2;
    public VideoPlayer Video_Clear;

    [Header("[UI]")]
    public GameObject TimeMask;
    public GameObject ScoreUI;
    public GameObject ComboUI;
    public Sprite[] NumSpr;
    public float maxTime;
    /// <summary>
    /// Remaining seconds, starting at maxTime; a time candy adds 10, so it can exceed maxTime.
    /// </summary>
    float time;
    int score;
    int combo;

    [Header("[Stage_0]")]
    public GameObject[] IntroducePage;

    [Header("[Stage_1]")]
    public Animator Ready;
    [Space(5)]
    public int candyCount;
    public GameObject Candy;
    public Sprite[] CandySpr;
    public GameObject CandyGroup;
    int currentCount;
    /// <summary>
    /// One entry per candy from bottom to top: 0 to 3 are regular candies, 4 gives 1000 points, 5
    /// gives 10 seconds.
    /// </summary>
    List<int> candyIndex = new List<int>();

    [Space(5)]
    public Animator Abo;
    public Animator Girl;
    public SpriteRenderer Lollipop;
    public Sprite[] LollipopSpr;
    /// <summary>
    /// Blocks DirectionBtn from the press until CanHit clears it, so only one guess is in flight.
    /// </summary>
    bool isHit = false;
    int hitIndex;
    /// <summary>
    /// Makes the countdown sound play once per round; ResetGame clears it.
    /// </summary>
    bool isCountDown = false;

    GameObject LoadingObject;

    GameStatus status;
    // Start is called before the first frame update
    void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "彩虹豆豆糖" });
        // Caches the collider on the curtain's first child so it can be switched with the curtain
        // image.
        CurtainCollider = Curtain.transform.GetChild(0).GetComponent<BoxCollider2D>();
        GameObject Object = Resources.Load<GameObject>("A00_loading");
        LoadingObject = Instantiate(Object);
    }

    // Update is called once per frame
    void Update()
    {
        GameLoop();
    }

    void GameLoop()
    {
        switch (status)
        {
            case GameStatus.LOADING:
                {
                    // Stays here each frame until the second intro video reports prepared.
                    if (Video_Introduce_2.isPrepared == false) break;
                    Destroy(LoadingObject);
                    // ResetGame sets status to LOADING, so the assignment below must come after
                    // it.
                    ResetGame();
                    status = GameStatus.INTRODUCE;
                    break;
                }
            case GameStatus.INTRODUCE:
                {

                    // Fades the curtain out; once alpha reaches 0 both image and collider are
                    // switched off.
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
                    if (isPrepared == false) break;
                    isPrepared = false;
                    BGM.clip = BGM_Game;
                    BGM.Play();
                    ChangeStage(1);
                    status = GameStatus.READY;
                    break;
                }
            case GameStatus.READY:
                {
                    Abo.Play("Idle");
                    Girl.Play("Idle");
                    // Idle is replayed each frame until the Ready animation is 95% through, then
                    // play begins.
                    if (Ready.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.95f) break;
                    Abo.Play("Talk");
                    status = GameStatus.START;
                    break;
                }
            case GameStatus.START:
                {
                    time -= Time.deltaTime;
                    UpdateUI();
                    // Because of the else, time-up is only checked once the countdown flag is set,
                    // which always happens first as time falls below 5.
                    if (time < 5 && isCountDown == false)//倒數音效
                    {
                        isCountDown = true;
                        SE[1].clip = SE_CountDown;
                        SE[1].Play();
                    }
                    else if (time <= 0)//時間到,遊戲結束
                    {
                        SE[1].clip = SE_TimeUp;
                        SE[1].Play();
                        // LevelClear sets status to CLEAR before its first wait, so this branch
                        // runs only once.
                        StartCoroutine(LevelClear());
                    }
                    // The tower is cleared when FallCandyTower has advanced past every candy.
                    if (currentCount == candyCount)
                    {
                        StartCoroutine(LevelClear());
                    }
                    break;
                }
            case GameStatus.EXIT:
                {
                    Curtain.enabled = true;
                    CurtainCollider.enabled = true;
                    OS.Stop();
                    // Fades the curtain in; only at full opacity does it reset or leave.
                    if (Curtain.color.a < 1)
                    {
                        Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                    }
                    else
                    {
                        if (isQuit == false)
                        {
                            // Replay goes back through LOADING and INTRODUCE via the status set in
                            // ResetGame.
                            ResetGame();
                        }
                        else
                        {
                            status = GameStatus.LEAVEING;
                            GetComponent<ChangeScenes>().GoScene();
                        }
                    }
                    break;
                }
            case GameStatus.CLEAR:
                break;
            case GameStatus.MENU:
                break;
            case GameStatus.LEAVEING:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Index must be within Stage; every other stage is switched off first.
    /// </summary>
    void ChangeStage(int index)
    {
        for (int i = 0; i < Stage.Length; i++)
        {
            Stage[i].SetActive(false);
        }
        Stage[index].SetActive(true);
    }

    public void PlayAgain()
    {
        isQuit = false;
        status = GameStatus.EXIT;
    }
    public void LeaveGame()
    {
        isQuit = true;
        status = GameStatus.EXIT;
    }
    public void GamePrepared()
    {
        isPrepared = true;
    }

    void ResetGame()
    {
        isCountDown = false;
        currentCount = 0;
        time = maxTime;
        score = 0;
        combo = 0;
        UpdateUI();
        // Puts the stack back at its starting height; FallCandyTower lowers it from here.
        CandyGroup.transform.localPosition = new Vector3(0, -3.55f, 0);
        // Videos are hidden by moving their parent to x 20 and shown by moving it back.
        Video_Clear.transform.parent.localPosition = new Vector3(20, 0, 0);
        ChangeStage(0);
        ChangeIntroducePage(0);
        ResetCandy();

        BGM.clip = BGM_Introduce;
        BGM.Play();
        status = GameStatus.LOADING;
    }

    void UpdateUI()
    {
        UpdateUITool(ScoreUI, score, false);
        UpdateUITool(ComboUI, combo, true);

        float Y1 = -5.6f, Y2 = 0;
        // Maps remaining time to x: full time gives -5.6, half time -2.8, zero time 0.
        float Y = Y1 + ((Y2 - Y1) * (1 - time / maxTime));
        TimeMask.transform.localPosition = new Vector3(Y, 0, 0);
    }
    /// <summary>
    /// Draws a number with one digit sprite per child, least significant digit on the last child.
    /// </summary>
    void UpdateUITool(GameObject UIGroup, float UIIndex, bool hideZero)
    {
        // Clamps to the largest value the children can show: with 3 children, 1234 becomes 999.
        if (UIIndex >= Mathf.Pow(10, UIGroup.transform.childCount)) UIIndex = Mathf.Pow(10, UIGroup.transform.childCount) - 1;
        for (int i = 0; i < UIGroup.transform.childCount; i++)
        {
            int index = UIGroup.transform.childCount - i - 1;
            // With 3 children and 57: child 2 gets 7, child 1 gets 5, child 0 gets 0.
            UIGroup.transform.GetChild(index).GetComponent<SpriteRenderer>().sprite = NumSpr[(int)(UIIndex / Mathf.Pow(10, i) % 10)];
        }
        if (hideZero)
        {
            int countNotZero = 0;
            for (int i = 0; i < UIGroup.transform.childCount; i++)
            {
                int index = UIGroup.transform.childCount - i - 1;
                UIGroup.transform.GetChild(i).gameObject.SetActive(true);
                // A child is hidden when the value has no digit at that place: combo 7 with 3
                // children hides children 0 and 1; combo 0 hides all.
                if (UIIndex < Mathf.Pow(10, index))
                {
                    UIGroup.transform.GetChild(i).gameObject.SetActive(false);
                }
                else
                {
                    countNotZero++;
                }

            }
            if (countNotZero > 0)
            {
                float offset = 0.4f;
                for (int i = 0; i < countNotZero; i++)
                {
                    int index = UIGroup.transform.childCount - i - 1;
                    // Centres the visible digits at 0.4 spacing: two digits sit at x 0.2 and -0.2
                    // on the last two children.
                    float offsetX = ((offset / 2) * (countNotZero - 1)) - (offset * i);
                    UIGroup.transform.GetChild(index).localPosition = new Vector3(offsetX, 0, 0);
                }
            }
        }
    }

    public void ChangeIntroducePage(int index)
    {
        // Only PosY[1] is used, for the second page's video.
        Vector3[] PosY = { new Vector3(0, -0.2f, 0), new Vector3(0, -0.475f, 0) };
        for (int i = 0; i < IntroducePage.Length; i++)
        {
            IntroducePage[i].SetActive(false);
        }
        IntroducePage[index].SetActive(true);
        Video_Introduce_1.transform.parent.localPosition = new Vector3(20, 0, 0);
        Video_Introduce_2.transform.parent.localPosition = new Vector3(20, 0, 0);
        switch (index)
        {
            case 0:
                Video_Introduce_1.GetComponent<Animator>().Play("Act", 0, 0);
                Video_Introduce_1.transform.parent.localPosition = Vector3.zero;
                break;
            case 1:
                Video_Introduce_2.time = 0;
                Video_Introduce_2.transform.parent.localPosition = PosY[index];
                break;
            default:
                break;
        }
        // OS_Introduce needs an entry for every page index passed in.
        OS.clip = OS_Introduce[index];
        OS.Play();
    }

    void ResetCandy()
    {
        float swapRate = 1;
        //先把現有的糖果都砍掉
        for (int i = 0; i < CandyGroup.transform.childCount; i++)
        {
            // Destroy is deferred to the end of the frame, so indexing by position still reaches
            // every old child.
            Destroy(CandyGroup.transform.GetChild(i).gameObject);
        }
        //設定出現的糖果陣列
        candyIndex.Clear();
        for (int i = 0; i < candyCount; i++)
        {
            // Special chance is swapRate percent and grows 1.36 times per regular candy: after 10
            // regular candies it is about 21.6%, and after 15 it passes 100, so a special candy is
            // certain.
            if (Random.Range(0f, 100f) > swapRate)
            {
                swapRate *= 1.36f;
                candyIndex.Add(Random.Range(0, 4));

            }
            else
            {
                swapRate = 1;
                candyIndex.Add(Random.Range(4, 6));
            }
        }
        //實際生成糖果
        for (int i = 0; i < candyCount; i++)
        {
            GameObject newCandy = Instantiate(Candy, CandyGroup.transform);
            // Candies are stacked 1.1 units apart, bottom first.
            newCandy.transform.localPosition = new Vector3(0, 1.1f * i, 0);
            newCandy.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = CandySpr[candyIndex[i]];
        }
    }

    public void DirectionBtn(int index)
    {
        if (status != GameStatus.START) return;
        if (isHit == true) return;
        isHit = true;
        // Regular candies and candy 4 compare the button index as is; on candy 5 the index is
        // shifted by one, so button 4 yields 4 on candy 4 and 5 on candy 5.
        if (candyIndex[currentCount] < 5)
        {
            hitIndex = index;
        }
        else
        {
            hitIndex = index + 1;
        }

        // The lollipop shows the pressed colour; only colour buttons 0 to 3 change it.
        if (index < 4)
        {
            Lollipop.sprite = LollipopSpr[index];
        }

        Girl.Play("Act");
    }

    public void HitCandy()
    {

        // Compares the guess stored by DirectionBtn with the current candy; DirectionBtn must run
        // first.
        if (hitIndex == candyIndex[currentCount])
        {
            combo++;
            ComboUI.SetActive(true);
            CandyGroup.transform.GetChild(currentCount).gameObject.GetComponent<Animator>().Play("Act");
            Abo.Play("Happy");
            SE[0].clip = SE_Hit;
            SE[0].Play();
            switch (candyIndex[currentCount])
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    // Regular score grows with combo: combo 1 gives 100, combo 5 gives 104.
                    score += 100 + (combo - 1);
                    OS.clip = OS_Color[hitIndex];
                    OS.Play();
                    break;
                case 4:
                    score += 1000;
                    OS.clip = OS_Item[Random.Range(0, OS_Item.Length)];
                    OS.Play();
                    break;
                case 5:
                    time += 10;
                    OS.clip = OS_Item[Random.Range(0, OS_Item.Length)];
                    OS.Play();
                    break;
                default:
                    break;
            }
        }
        else
        {
            // A miss resets combo but does not advance the tower; FallCandyTower does that.
            combo = 0;
            Abo.Play("Shock");
            Girl.Play("Wrong");
            CandyGroup.transform.GetChild(currentCount).gameObject.GetComponent<Animator>().Play("Wrong");
            SE[0].clip = SE_Wrong;
            SE[0].Play();
        }

    }
    public void CanHit()
    {
        isHit = false;
    }

    public void FallCandyTower()
    {
        ComboUI.SetActive(false);
        Vector3 fix = new Vector3(0, -3.35f, 0);
        // Moves the group so the next candy sits at the base: after the first candy, y is -1.1 × 1
        // − 3.35 = −4.45.
        CandyGroup.transform.localPosition = new Vector3(0, -1.1f * (currentCount + 1), 0) + fix;
        currentCount++;
    }

    IEnumerator LevelClear()
    {
        status = GameStatus.CLEAR;
        // Delays the clear video one second after the round ends.
        yield return new WaitForSeconds(1);

        Video_Clear.transform.parent.localPosition = new Vector3(0, 0, 0);
        SE[0].clip = SE_Clap;
        SE[0].Play();
        OS.clip = OS_Clear[Random.Range(0, OS_Clear.Length)];
        OS.Play();
        yield return new WaitForSeconds(3);

        Video_Clear.transform.parent.localPosition = new Vector3(20, 0, 0);
        // Waits one frame after hiding the video before switching to the result stage.
        yield return null;
        ChangeStage(2);
        // MENU idles until PlayAgain or LeaveGame moves status to EXIT.
        status = GameStatus.MENU;
    }
}
