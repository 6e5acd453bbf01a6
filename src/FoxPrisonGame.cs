/*
 * Runs a fox-catching minigame as a state machine driven from Update. After the help page, GoBtn
 * starts a round, and the fox then steps through one randomly chosen row of FoxTiggerIndex,
 * walking toward a door on the right. GraspFox drops the cage. If the fox touches it, SetGraspFox
 * sends it down through the floor for 100 points. If the cage lands without that contact, or the
 * fox reaches x 6.3 on its own, the fox escapes, and DoorOpenSub takes a life. The Cage, Door and
 * Floor animators call back through g215Cage, and FoxActStage is the shared sub-step counter that
 * each path resets to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoxPrisonGame : MonoBehaviour
{
    public Image Curtain;

    //ゲーム画面要素
    public GameObject HelpPage;
    public GameObject GamePage;
    public GameObject GameStart;
    public GameObject GameOver;

    //狐ちゃん
    public GameObject Fox;
    public GameObject FoxLive;
    /// <summary>
    /// Indexed by 4 - FoxLiveCount, so lives 4 down to 0 read entries 0 to 4, and at least five
    /// sprites are needed.
    /// </summary>
    public Sprite[] FoxLiveSr;

    //檻
    public Animator Cage;
    public Animator Floor;

    public Animator Door;

    public BoxCollider2D GraspFoxBtn;

    public BoxCollider2D CageCollider;

    //カウント
    public ImageNumber Score;
    public ImageNumber WinCount;

    //オーディオソース
    public AudioSource VOC_Player;
    public AudioSource SE_Player;
    public AudioSource BGM_Player;

    //オーディオクリップ
    public AudioClip HelpBGM;
    public AudioClip GameBGM;
    public AudioClip SE_Click;
    public AudioClip SE_Down;
    public AudioClip SE_Up;
    public AudioClip SE_Boom;
    public AudioClip SE_Open;
    public AudioClip SE_Box;
    public AudioClip SE_Moveing;
    public AudioClip SE_Sleep;
    public AudioClip SE_Jump;
    public AudioClip SE_Stop;
    public AudioClip SE_Smile;
    public AudioClip SE_GameOver;
    public AudioClip VOC_Help;

    public AudioClip SE_Start;

    //シーン制御
    public ChangeScenes ChangeS;

    //狐ちゃん2
    private readonly string[] FoxTigger = { "walk", "jump", "jog", "box_idle", "trans_in", "box_act", "trans_out",
        "stand", "stop_idle", "sleep", "stop_act", "sprite", "win","lose"};

    /// <summary>
    /// Each of the 24 rows is a scripted sequence of fox steps, and FoxStageIndex picks the column.
    /// A value v below 14 plays FoxTigger[v] facing right and moves in +x. A value of 14 or more
    /// plays FoxTigger[v - 14] mirrored and moves in -x. For example, 16 is a leftward jog.
    /// FoxStageIndex stops at 18, so columns 0 to 18 are the ones reached.
    /// </summary>
    private readonly int[,] FoxTiggerIndex = new int[,] {
        //あきらめ14Patterns
        { 0, 0, 0, 0, 0, 7, 9, 9, 9, 9, 0, 0, 0, 0, 0, 2, 2 ,2, 2, 2},
        { 0, 1, 10, 21, 19, 17, 17, 22, 21, 7, 2, 2, 2, 2, 2,2,2,2,2,2},
        { 0, 0, 2, 2, 2, 10, 15, 24, 0, 4, 6, 4, 6, 2, 2,2,2,2,2,2},
        { 2, 0, 0, 5, 3, 3, 3, 8, 0, 23,23,23,23, 2, 2,2,2,2,2,2},
        { 0, 0, 0, 4, 6, 7, 7, 5, 3, 3, 3, 8, 1, 2, 2,2,2,2,2,2},
        { 0, 0, 7, 7, 9, 14, 21, 1, 10, 7, 7,23,23,23,2,2,2,2,2,2},
        { 1, 10, 7, 5, 3, 3, 3, 8, 7, 9, 9, 7, 2, 2, 2,2,2,2,2,2 },
        { 2, 0, 0, 4, 6, 14, 18, 20, 0, 1, 10, 4, 6, 2, 2,2,2,2,2,2},
        { 2, 2, 7, 9, 9, 2, 10, 0, 7, 4, 6, 7, 23,23,23 ,2,2,2,2,2},
        { 0, 0, 7, 9, 9, 1, 2, 10, 7, 15, 24, 2, 10, 7, 2,2,2,2,2,2},
        { 2, 2, 2, 2, 2, 10, 2, 2, 2, 2, 2, 2, 2, 2 ,2,2,2,2,2,2},
        { 2, 2, 2, 2, 2, 10, 9, 9, 9, 7, 21, 21, 7, 2, 2,2,2,2,2,2},
        { 2, 2, 2, 2, 2, 10, 7, 7, 1, 2, 2 ,2 ,2 ,2, 2,2,2,2,2,2},
        { 2, 10, 5, 3, 3, 8, 7, 21, 7, 9, 9, 9, 7, 14, 1 ,2,2,2,2,2},

        //狐ちゃんアニメ 10 Patterns
        //walk, jump, jog, box_idle, trans_in, box_act, trans_out, stand, stop_idle, sleep, stop_act
        { 0, 1, 10, 7, 7, 14, 14, 2, 2, 10, 9, 9, 2, 2, 2, 2,2,2,2,2},
        { 2, 2, 10, 4, 6, 7, 7, 0, 0, 4, 6, 1, 2, 2, 2, 2,2,2,2,2},
        { 0, 0, 2, 2, 9, 9, 7, 18, 20, 21, 7, 5, 3, 3, 8 ,2,2,2,2,2},
        { 0, 0, 0, 9, 9, 9, 9, 9, 16, 24, 21, 7, 1, 10, 2, 2, 2,2,2,2},
        { 0, 0, 5, 3, 3, 8, 7, 4, 6, 7, 2, 10, 7, 7, 7, 7, 1, 2, 2, 2},
        { 0, 0, 5,3, 3, 8, 0, 0, 7, 9, 9, 7, 14, 2, 10, 0, 0,0,0,0},
        { 0, 2, 2, 10, 0, 2, 10, 7, 7, 9, 9, 2, 2, 2, 2,2,2,2,2,2},
        { 0, 2, 2, 10, 0, 2, 10, 7, 18, 20, 21, 0, 1, 2, 2,2,2,2,2,2},
        { 0, 2, 2, 10, 0, 2, 10, 7, 9, 9, 9, 21, 21, 21, 21,2,2,2,2,2},
        { 0, 2, 2, 10, 0, 2, 10, 7, 7, 9, 9, 7, 7, 1, 2,2,2,2,2,2},
        { 0, 2, 2, 10, 0, 0, 10, 9, 9, 9, 21, 19, 17, 0, 2,2,2,2,2,2}
    };

    /// <summary>
    /// X positions for WinCount by digit count: below 10 uses 0.078, 10 to 99 uses 0.14, and 100 or
    /// more uses 0.3.
    /// </summary>
    private readonly float[] WinCountPos = { 0.078f, 0.14f, 0.3f };

    //狐の歩行スピード
    private float WalkSpeed = 3f;
    private float JumpSpeed = 10f;
    private float JogSpeed = 10f;

    //field
    private readonly float fadeInTime = 1.0f;
    private AnimatorStateInfo AnimatorInfo;

    /// <summary>
    /// Name of the last clip started, so repeated identical steps keep the clip running instead of
    /// restarting it. GameStartInit clears it to a value that matches no FoxTigger entry, so the
    /// first step always plays.
    /// </summary>
    private string OldFoxTigger;

    /// <summary>
    /// Lives left. Each escape through the door removes one, and reaching 0 ends the game.
    /// </summary>
    private int FoxLiveCount = 4;

    private readonly float fadeOutTime = 0.5f;

    /// <summary>
    /// Set when GraspFox drops the cage and cleared by ResetCage. It blocks a second drop, and
    /// rounds do not restart while it is set.
    /// </summary>
    private bool CageDownFlag;
    /// <summary>
    /// Set on the first cage contact by SetGraspFox, and it selects Fox_Fall. It is cleared only at
    /// the end of Fox_Fall.
    /// </summary>
    private bool GraspFoxFlag;
    /// <summary>
    /// Set by DoorOpenSub and consumed by stage 3 of the escape paths.
    /// </summary>
    private bool DoorOpenFlag;

    private bool FadeInFlag;
    private bool FadeOutFlag;

    /// <summary>
    /// Set when the cage lands (GraspFoxEnd), and it selects FoxCaptureFail unless GraspFoxFlag is
    /// also set. GameStartInit clears it.
    /// </summary>
    private bool FoxCapture;

    /// <summary>
    /// Distance moved in the current step, signed by direction, and reset to 0 when each step
    /// begins and ends.
    /// </summary>
    private float MovePos;
    /// <summary>
    /// Distance target for box_idle and trans_in steps, rolled in Fox_Action stage 0.
    /// </summary>
    private float SpecialLength;
    /// <summary>
    /// Countdown shared by WAIT_READY, FoxNotMove and FoxCaptureFail. Each of them sets it before
    /// counting down.
    /// </summary>
    private float DelayTime;

    /// <summary>
    /// Sub-step of whichever fox routine PLAY_GAME runs. Every path that switches routine sets it
    /// back to 0.
    /// </summary>
    private int FoxActStage;
    private int FoxFactor;
    private int FoxStageIndex;

    private int ScoreNum;
    private int CountNum;

    /// <summary>
    /// GameLoop has cases for READY, WAIT_START, WAIT_READY, PLAY_GAME, GAMEOVER and GAMEEND only.
    /// In any other state nothing runs until GoBtn sets WAIT_START.
    /// </summary>
    enum GameStatus
    {
        READY,
        WAIT_START,
        WAIT_READY,
        PLAY_GAME,
        GAMEOVER,
        GAMEEND,
        EXIT,
        NONE,
    };

    private GameStatus Stage;


    // Start is called before the first frame update
    private void Start()
    {
        //使用履歴を更新
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "狐狸逃獄" });

        // Starting with the curtain fading in also keeps GoBtn inert until READY disables the
        // Curtain.
        FadeInFlag = true;
        FadeOutFlag = false;

        ScoreNum = 0;
        CountNum = 0;

        Score.ValueOverride(0);
        WinCount.ValueOverride(0);
        FoxLiveCount = 4;

        Stage = GameStatus.READY;
    }

    // Update is called once per frame
    private void Update()
    {
        GameLoop();

        // The fade-out is checked outside Stage, so ExitGame works from any state. Alpha rises by
        // deltaTime / 0.5 each frame, so from 0 it takes about 0.5 s. GoScene then runs once
        // because the flag is cleared first.
        if (FadeOutFlag)
        {
            if (Curtain.color.a < 1.0f)
            {
                Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            }
            // Fadeが終わったら、シーン遷移
            else
            {
                FadeOutFlag = false;
                ChangeS.GoScene();
            }
        }
    }

    private void GameLoop()
    {
        // READY has no transition of its own; it waits for GoBtn after the fade-in.
        switch (Stage)
        {
            //---------------------------------
            //ゲーム開始前の処理
            //---------------------------------
            case GameStatus.READY:
                //幕間
                if (FadeInFlag)
                {
                    // Alpha falls by deltaTime / 1.0 each frame, so a fully opaque curtain clears
                    // in about 1 s. For example, at 60 fps it takes about 60 frames.
                    if (Curtain.color.a > 0)
                    {
                        Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeInTime);
                    }
                    else
                    {
                        //Fadeが終わったらUIは無効にしておく
                        Curtain.enabled = false;
                        FadeInFlag = false;

                        //BGM,VOC
                        BGM_Player.clip = HelpBGM;
                        BGM_Player.Play();
                        VOC_Player.clip = VOC_Help;
                        VOC_Player.Play();
                    }
                }

                break;

            // This runs in two passes. The first waits for GoBtn's click sound, then shows
            // GameStart and plays SE_Start. The second waits for SE_Start to end, then hides
            // GameStart and moves on.
            case GameStatus.WAIT_START:
                //スタートのSE終了待ち
                if (SE_Player.isPlaying == false)
                {
                    if (GameStart.activeSelf)
                    {
                        GameStart.SetActive(false);
                        Stage = GameStatus.WAIT_READY;
                    }
                    else
                    {
                        GameStart.SetActive(true);
                        SE_Player.clip = SE_Start;
                        SE_Player.Play();
                    }
                }
                break;

            //---------------------------------
            //ゲーム待機処理
            //---------------------------------
            case GameStatus.WAIT_READY:

                // GameStartInit sets DelayTime to 1.0, which gives a one-second pause before the
                // fox moves.
                DelayTime -= Time.deltaTime;
                if (DelayTime < 0.0f)
                {
                    Stage = GameStatus.PLAY_GAME;
                }

                break;

            //---------------------------------
            //ゲーム中の処理
            //---------------------------------
            case GameStatus.PLAY_GAME:

                // GraspFoxFlag is tested first, so a fox that touched the cage falls even if the
                // landing also set FoxCapture.
                if (GraspFoxFlag)
                {
                    Fox_Fall();
                }
                else
                {
                    if (FoxCapture)
                    {
                        FoxCaptureFail();
                    }
                    else
                    {
                        Fox_Action();
                    }
                }

                break;

            // Waits for the current sound, such as the door-open SE, before playing the game-over
            // sound. GAMEEND then waits for that sound before swapping pages.
            case GameStatus.GAMEOVER:
                if (SE_Player.isPlaying == false)
                {
                    SE_Player.clip = SE_GameOver;
                    SE_Player.Play();

                    Stage = GameStatus.GAMEEND;
                }
                break;

            case GameStatus.GAMEEND:
                if (SE_Player.isPlaying == false)
                {
                    GamePage.SetActive(false);
                    GameOver.SetActive(true);

                    Stage = GameStatus.NONE;
                }
                break;
        }
    }


    /// <summary>
    /// The escape run after the cage lands on nothing: it waits the 0.5 s set by GraspFoxEnd, jogs
    /// right to the door, plays win at x 8, waits for the door and the cage, then starts a new
    /// round.
    /// </summary>
    private void FoxCaptureFail()
    {
        switch (FoxActStage)
        {
            //待機
            case 0:
                DelayTime -= Time.deltaTime;
                if (DelayTime < 0.0f)
                {
                    VOC_Player.clip = SE_Up;
                    VOC_Player.Play();

                    // Faces the fox right even if its last step was mirrored.
                    Fox.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    Fox.GetComponent<Animator>().Play("Base Layer.g215_02_fox_jog", 0, 0);

                    FoxActStage = 1;
                }
                break;

            //ゲートまで移動
            case 1:
                Fox.transform.localPosition += new Vector3(JogSpeed * Time.deltaTime, 0);
                // Same door threshold as the moving steps in Fox_Action.
                if (Fox.transform.localPosition.x > 6.3f)
                {
                    SE_Player.clip = SE_Smile;
                    SE_Player.Play();

                    Door.SetTrigger("Open");

                    FoxActStage = 2;
                }

                break;

            //ゲートが開いたら移動
            case 2:

                if (Fox.transform.localPosition.x < 8)
                {
                    Fox.transform.localPosition += new Vector3(JogSpeed * Time.deltaTime, 0);
                }
                else
                {
                    Fox.GetComponent<Animator>().Play("Base Layer.g215_02_fox_win", 0, 0);

                    FoxActStage = 3;
                }

                break;

            case 3:
                // Both conditions are needed: the door event must have fired, and the cage must be
                // back up. Otherwise the next round would start with GraspFox still refusing
                // drops.
                if (DoorOpenFlag && CageDownFlag == false)
                {
                    DoorOpenFlag = false;

                    FoxActStage = 4;
                }

                break;

            case 4:
                // Clearing the clip lets the next round's SE_Box and SE_Sleep checks play those
                // sounds again.
                if (SE_Player.isPlaying == false)
                {
                    SE_Player.clip = null;

                    GameStartInit();
                    Stage = GameStatus.WAIT_READY;
                }

                break;
        }
    }

    //狐からかかりにいったらスリップして落ちる
    private void Fox_Fall()
    {
        // Stage 0 starts the lose clip. Stage 1 sinks the fox at 5 units/s from y -3.04 to below
        // -7.3, about 0.85 s. Stage 2 waits for the cage to reset.
        switch (FoxActStage)
        {
            //アニメ開始
            case 0:
                Fox.GetComponent<Animator>().Play("Base Layer.g215_02_fox_lose", 0, 0);
                Fox.GetComponent<Animator>().speed = 1.5f;
                FoxActStage = 1;
                break;

            //落ちる
            case 1:
                Fox.transform.localPosition -= new Vector3(0, 5.0f * Time.deltaTime);
                if (Fox.transform.localPosition.y < -7.3f)
                {
                    // Each catch scores 100 points, and CountNum counts catches.
                    ScoreNum += 100;
                    CountNum++;

                    // The digit count picks the WinCount offset. For example, on the 10th catch
                    // SetPos becomes 1 and WinCount moves to x 0.14.
                    int SetPos = 0;
                    if (CountNum >= 100)
                    {
                        SetPos = 2;
                    }
                    else
                   if (CountNum >= 10)
                    {
                        SetPos = 1;
                    }

                    WinCount.gameObject.transform.localPosition = new Vector3(WinCountPos[SetPos],
                      WinCount.gameObject.transform.localPosition.y, 0);

                    VOC_Player.clip = SE_Up;
                    VOC_Player.Play();

                    Score.ValueOverride(ScoreNum);
                    WinCount.ValueOverride(CountNum);

                    FoxActStage = 2;
                }

                break;

            //はさみ戻り待ち
            case 2:
                // GraspFoxFlag is cleared only after the cage is back up, so the next round runs
                // Fox_Action again.
                if (CageDownFlag == false)
                {
                    GraspFoxFlag = false;

                    GameStartInit();
                    Stage = GameStatus.WAIT_READY;
                }
                break;
        }
    }

    //狐ちゃんの動き
    private void Fox_Action()
    {
        // Stage 0 reads the current step and sets the clip, facing, sound and timers. Stage 1
        // moves the fox until the step ends. Stages 2 to 4 form the door escape, the same as in
        // FoxCaptureFail.
        switch (FoxActStage)
        {
            //現在モーション確認
            case 0:
                // Mirrored values subtract 14 to get the clip name and flip the fox 180° around y.
                if (FoxTiggerIndex[FoxFactor, FoxStageIndex] >= 14)
                {
                    Fox.transform.localRotation = Quaternion.Euler(0, 180, 0);

                    // The clip restarts only when the step's clip name differs from the last one.
                    if (OldFoxTigger != FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex] - 14])
                    {
                        Fox.GetComponent<Animator>().Play("Base Layer.g215_02_fox_"
                          + FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex] - 14], 0, 0);

                        OldFoxTigger = FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex] - 14];
                    }

                    if (FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex] - 14] == "trans_in")
                    {
                        // The float overload gives a random distance from 0.1 to 3.5.
                        SpecialLength = Random.Range(0.1f, 3.5f);
                    }

                    if (FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex] - 14] == "box_idle")
                    {
                        // The int overload of Random.Range excludes its upper bound, so this
                        // yields 1, and a box_idle step covers 1 unit.
                        SpecialLength = Random.Range(1, 2);
                    }
                }
                else
                {
                    Fox.transform.localRotation = Quaternion.Euler(0, 0, 0);

                    if (OldFoxTigger != FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex]])
                    {
                        Fox.GetComponent<Animator>().Play("Base Layer.g215_02_fox_"
                          + FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex]], 0, 0);

                        OldFoxTigger = FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex]];
                    }

                    if (FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex]] == "trans_in")
                    {
                        SpecialLength = Random.Range(0.1f, 3.5f);
                    }

                    if (FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex]] == "box_idle")
                    {
                        SpecialLength = Random.Range(1, 2);
                    }
                }

                //動きに合わせてSE
                if (FoxTiggerIndex[FoxFactor, FoxStageIndex] % 14 == 1)
                {
                    // Matching on value % 14 gives mirrored steps the same sounds. For example, 15
                    // % 14 is 1, so a leftward jump also plays SE_Jump.
                    SE_Player.clip = SE_Jump;
                    SE_Player.Play();
                }
                if (FoxTiggerIndex[FoxFactor, FoxStageIndex] % 14 == 4 ||
                  FoxTiggerIndex[FoxFactor, FoxStageIndex] % 14 == 6)
                {
                    SE_Player.clip = SE_Moveing;
                    SE_Player.Play();
                }
                // Box and sleep sounds start only when their clip is not already set, so
                // consecutive box_act or sleep steps do not restart them.
                if (FoxTiggerIndex[FoxFactor, FoxStageIndex] % 14 == 5 &&
                  SE_Player.clip != SE_Box)
                {
                    SE_Player.clip = SE_Box;
                    SE_Player.Play();
                }
                if (FoxTiggerIndex[FoxFactor, FoxStageIndex] % 14 == 9 && SE_Player.clip != SE_Sleep)
                {
                    SE_Player.clip = SE_Sleep;
                    SE_Player.Play();
                }
                if (FoxTiggerIndex[FoxFactor, FoxStageIndex] % 14 == 10)
                {
                    SE_Player.clip = SE_Stop;
                    SE_Player.Play();
                }

                // DelayTime 0.5 is the length of a non-moving step in FoxNotMove.
                MovePos = 0;
                DelayTime = 0.5f;
                Fox.GetComponent<Animator>().speed = 1.5f;
                FoxActStage = 1;

                break;

            //移動
            case 1:
                // The direction is +1 for values below 14 and -1 for mirrored values. Each
                // movement routine multiplies by it.
                int Dt = FoxTiggerIndex[FoxFactor, FoxStageIndex] < 14 ? 1 : -1;
                if (FoxTiggerIndex[FoxFactor, FoxStageIndex] == 0 ||
                  FoxTiggerIndex[FoxFactor, FoxStageIndex] == 14)
                {
                    FoxWorking(Dt);
                }
                else if (FoxTiggerIndex[FoxFactor, FoxStageIndex] == 1 ||
                  FoxTiggerIndex[FoxFactor, FoxStageIndex] == 15)
                {
                    FoxJumping(Dt);
                }
                else if (FoxTiggerIndex[FoxFactor, FoxStageIndex] == 2 ||
                  FoxTiggerIndex[FoxFactor, FoxStageIndex] == 16)
                {
                    FoxRuning(Dt);
                }
                else if ((FoxTiggerIndex[FoxFactor, FoxStageIndex] >= 3 &&
                  FoxTiggerIndex[FoxFactor, FoxStageIndex] <= 4) ||
                  (FoxTiggerIndex[FoxFactor, FoxStageIndex] >= 17 &&
                  FoxTiggerIndex[FoxFactor, FoxStageIndex] <= 18))
                {
                    // Values 3, 4, 17 and 18 are box_idle and trans_in, which run to
                    // SpecialLength. Every other value, 5 to 13 or 19 and above, is handled by
                    // FoxNotMove.
                    FoxSpecial(Dt);
                }
                else
                {
                    // Non-moving steps last the 0.5 s set in stage 0.
                    FoxNotMove(Dt);
                }

                break;

            //ゲートまで移動
            case 2:

                if (Fox.transform.localPosition.x < 8)
                {
                    Fox.transform.localPosition += new Vector3(JogSpeed * Time.deltaTime, 0);
                }
                else
                {
                    Fox.GetComponent<Animator>().Play("Base Layer.g215_02_fox_win", 0, 0);

                    FoxActStage = 3;
                }

                break;

            case 3:
                if (DoorOpenFlag && CageDownFlag == false)
                {
                    DoorOpenFlag = false;

                    FoxActStage = 4;
                }

                break;

            case 4:
                if (SE_Player.isPlaying == false)
                {
                    SE_Player.clip = null;

                    GameStartInit();
                    Stage = GameStatus.WAIT_READY;
                }

                break;
        }
    }

    //狐さんの移動
    private void FoxWorking(int Dt)
    {
        // Walking at 3 units/s, a step ends after 2 units, about 0.67 s. The door check comes
        // first, so crossing x 6.3 mid-step starts the escape.
        float Len = Dt * WalkSpeed * Time.deltaTime;
        Fox.transform.localPosition += new Vector3(Len, 0, 0);
        MovePos += Len;

        //終端前まできたら走る
        if (Fox.transform.localPosition.x > 6.3f)
        {
            // The fox is at the door. It smiles, the Door animator opens, and FoxActStage 2
            // carries the fox on to x 8.
            SE_Player.clip = SE_Smile;
            SE_Player.Play();

            Door.SetTrigger("Open");

            FoxActStage = 2;
        }
        else
        {
            if (MovePos >= 2.0f || MovePos <= -2)
            {
                // At index 18 the last step repeats until the fox reaches the door or is caught.
                if (FoxStageIndex < 18)
                {
                    FoxStageIndex++;
                }

                FoxActStage = 0;
                MovePos = 0;
            }
        }
    }

    private void FoxRuning(int Dt)
    {
        // Jogging at 10 units/s, a step ends after 2 units, about 0.2 s.
        float Len = Dt * JogSpeed * Time.deltaTime;
        Fox.transform.localPosition += new Vector3(Len, 0, 0);
        MovePos += Len;

        //終端前まできたら走る
        if (Fox.transform.localPosition.x > 6.3f)
        {
            SE_Player.clip = SE_Smile;
            SE_Player.Play();

            Door.SetTrigger("Open");

            FoxActStage = 2;
        }
        else
        {
            if (MovePos >= 2.0f || MovePos <= -2)
            {
                if (FoxStageIndex < 18)
                {
                    FoxStageIndex++;
                }

                FoxActStage = 0;
                MovePos = 0;
            }
        }
    }

    private void FoxJumping(int Dt)
    {
        // Jumping at 10 units/s, a step ends after 8 units, about 0.8 s.
        float Len = Dt * JumpSpeed * Time.deltaTime;
        Fox.transform.localPosition += new Vector3(Len, 0, 0);
        MovePos += Len;

        //終端前まできたら走る
        if (Fox.transform.localPosition.x > 6.3f)
        {
            SE_Player.clip = SE_Smile;
            SE_Player.Play();

            Door.SetTrigger("Open");

            FoxActStage = 2;
        }
        else
        {
            if (MovePos >= 8.0f || MovePos <= -8)
            {
                if (FoxStageIndex < 18)
                {
                    FoxStageIndex++;
                }

                FoxActStage = 0;
                MovePos = 0;
            }
        }
    }

    private void FoxSpecial(int Dt)
    {
        // The speed is rerolled every frame between 1 and 2.5 units/s, so the motion varies frame
        // to frame. The step ends at SpecialLength.
        float MoveSpeed = Random.Range(1f, 2.5f);

        float Len = Dt * MoveSpeed * Time.deltaTime;
        Fox.transform.localPosition += new Vector3(Len, 0, 0);
        MovePos += Len;

        //終端前まできたら走る
        if (Fox.transform.localPosition.x > 6.3f)
        {
            SE_Player.clip = SE_Smile;
            SE_Player.Play();

            Door.SetTrigger("Open");

            FoxActStage = 2;
        }
        else
        {
            if (MovePos >= SpecialLength || MovePos <= -SpecialLength)
            {
                if (FoxStageIndex < 18)
                {
                    FoxStageIndex++;
                }

                FoxActStage = 0;
                MovePos = 0;
            }
        }
    }

    private void FoxNotMove(int Dt)
    {
        //座っていると檻から逃げていく
        if (FoxTiggerIndex[FoxFactor, FoxStageIndex] >= 14)
        {
            // Only stop_act (10 or 24) drifts, at 1 unit/s in its direction. This routine has no
            // door check, so a drift past x 6.3 triggers nothing until a moving step runs.
            if (FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex] - 14] == "stop_act")
            {
                float Len = Dt * Time.deltaTime;
                Fox.transform.localPosition += new Vector3(Len, 0, 0);
            }
        }
        else
        {
            if (FoxTigger[FoxTiggerIndex[FoxFactor, FoxStageIndex]] == "stop_act")
            {
                float Len = Dt * Time.deltaTime;
                Fox.transform.localPosition += new Vector3(Len, 0, 0);
            }
        }

        // When the countdown passes 0 the step advances, and stage 0 sets the next one up.
        DelayTime -= Time.deltaTime;
        if (DelayTime < 0.0f)
        {
            if (FoxStageIndex < 18)
            {
                FoxStageIndex++;
            }

            FoxActStage = 0;
        }
    }


    //ゲーム開始時の初期化、変数初期化
    private void GameStartInit()
    {
        //狐の初期化
        Fox.transform.localPosition = new Vector3(-11f, -3.04f, 0f);

        // FoxTiggerIndex.Length / 20 is 24 rows. The int overload of Random.Range excludes its
        // upper bound, so a row from 0 to 23 is chosen.
        FoxFactor = Random.Range(0, FoxTiggerIndex.Length / 20);
        FoxStageIndex = 0;
        FoxActStage = 0;

        OldFoxTigger = "";

        // Re-arms the cage button for the new round. CageDownFlag and GraspFoxFlag are left alone,
        // because they are cleared by ResetCage and Fox_Fall.
        CageCollider.enabled = false;
        GraspFoxBtn.enabled = true;

        FoxCapture = false;
        // This is the one-second wait counted down in WAIT_READY.
        DelayTime = 1.0f;
    }

    //EventTriggerから起動
    //STARTボタンを押した時の処理
    public void GoBtn()
    {
        // While Curtain is enabled, during the fade-in or fade-out, the press is ignored.
        if (Curtain.enabled) { return; }
        SE_Player.clip = SE_Click;
        SE_Player.Play();

        BGM_Player.clip = GameBGM;
        BGM_Player.Play();

        VOC_Player.Stop();

        HelpPage.SetActive(false);
        GamePage.SetActive(true);

        GameStartInit();
        Stage = GameStatus.WAIT_START;
    }

    //檻Link
    public void ResetCage()
    {
        // Reached through g215Cage.CageAniEnd. Both the Fox_Fall and escape paths wait for this
        // before restarting.
        CageDownFlag = false;
    }

    public void DoorOpenSub()
    {
        // Reached through g215Cage.CheckDoorOpen. It returns the fox to the start position and
        // takes one life.
        SE_Player.clip = SE_Open;
        SE_Player.Play();

        DoorOpenFlag = true;

        Fox.transform.localPosition = new Vector3(-11f, -3.04f, 0f);
        FoxLiveCount--;
        // With 4 - FoxLiveCount, losing the first life shows sprite 1, and the last life shows
        // sprite 4.
        FoxLive.GetComponent<SpriteRenderer>().sprite = FoxLiveSr[4 - FoxLiveCount];

        // At 0 lives GameLoop leaves PLAY_GAME, so the escape path's stage 3 never consumes
        // DoorOpenFlag.
        if (FoxLiveCount == 0)
        {
            Stage = GameStatus.GAMEOVER;
        }
    }

    public void GraspFox()
    {
        // Only one drop at a time: a second call is ignored until ResetCage clears the flag.
        if (CageDownFlag) { return; }
        CageDownFlag = true;

        CageCollider.enabled = true;

        Cage.SetTrigger("Down");
        VOC_Player.clip = SE_Down;
        VOC_Player.Play();

        // The button stays disabled until GameStartInit re-enables it for the next round.
        GraspFoxBtn.enabled = false;
    }

    //檻が当たった時に呼ぶ
    public void GraspFoxEnd()
    {
        // Reached through g215Cage.CageDown when the cage lands. It switches to the FoxCaptureFail
        // path unless a contact has already set GraspFoxFlag.
        CageCollider.enabled = false;

        FoxCapture = true;

        Fox.GetComponent<Animator>().Play("Base Layer.g215_02_fox_sprite", 0, 0);

        VOC_Player.clip = SE_Boom;
        VOC_Player.Play();

        // FoxCaptureFail stage 0 waits out this 0.5 s before the fox runs.
        FoxActStage = 0;
        DelayTime = 0.5f;
    }

    //狐を落とすトリガー
    public void SetGraspFox()
    {
        // OnCollisionStay2D calls this every contact frame. The flag makes only the first call
        // reset FoxActStage and drop the floor.
        if (GraspFoxFlag == false)
        {
            GraspFoxFlag = true;
            //ここでアニメ指定情報を初期化
            FoxActStage = 0;

            Floor.SetTrigger("Down");
        }
    }

    //もう一度ボタンの処理
    public void AgainGame()
    {
        // Clears score, catches and lives and returns to the help page. GoBtn starts play from
        // here.
        SE_Player.clip = SE_Click;
        SE_Player.Play();

        GameOver.SetActive(false);
        HelpPage.SetActive(true);

        ScoreNum = 0;
        CountNum = 0;

        Score.ValueOverride(0);
        WinCount.ValueOverride(0);
        WinCount.gameObject.transform.localPosition = new Vector3(WinCountPos[0],
          WinCount.gameObject.transform.localPosition.y, 0);
        FoxLiveCount = 4;

        FoxLive.GetComponent<SpriteRenderer>().sprite = FoxLiveSr[4 - FoxLiveCount];
        // The last life's door event ended the game before an escape could clear the flag.
        DoorOpenFlag = false;

        VOC_Player.clip = VOC_Help;
        VOC_Player.Play();

        // Stage NONE keeps GameLoop idle, with no fade-in, until GoBtn.
        Stage = GameStatus.NONE;
    }

    //ゲーム終了ボタンを押した時の処理
    public void ExitGame()
    {
        // Stops the music and voice and starts the Update fade-out, which ends in ChangeS.GoScene.
        SE_Player.clip = SE_Click;
        SE_Player.Play();

        BGM_Player.Stop();
        VOC_Player.Stop();

        FadeOutFlag = true;
        // Enabling the Curtain also makes GoBtn ignore presses during the fade. The fade starts
        // from the curtain's current alpha.
        Curtain.enabled = true;
    }
}
