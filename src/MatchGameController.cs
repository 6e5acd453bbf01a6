/*
 * Runs a timed matching game: pieces are dragged from a tray and dropped onto slots in four rows
 * that scroll sideways, and a drop scores only when the piece's sprite index equals the slot's
 * column index. Update drives a state machine that waits for every intro video to be prepared,
 * fades the curtain out, waits for GamePrepared, then loops between a level banner (READY) and
 * play (START) until five levels are cleared or the clock runs out. Pointer events added at
 * startup feed ClickDragObj, PutDragObj and the hovered-slot fields, which act only during START.
 * PlayAgain and LeaveGame both go through EXIT, which fades the curtain in before resetting or
 * changing scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

public class MatchGameController : MonoBehaviour
{
    /// <summary>
    /// States advanced by GameLoop; MENU does nothing each frame and is left only when PlayAgain or
    /// LeaveGame sets EXIT.
    /// </summary>
    private enum GameStatus
    {
        LOADING,
        INTRODUCE,
        READY,
        START,
        ANSWER,
        CLEAR,
        MENU,
        EXIT,
    }

    [Header("<Audio>")]
    public AudioSource BGM;
    public AudioClip BGM_Introduce;

    [Space(5)]

    public AudioSource OS;
    public AudioClip OS_Introduce;

    [Space(5)]

    public AudioSource[] SE;
    public AudioClip SE_Level;
    public AudioClip SE_Drag;
    public AudioClip SE_Put;
    public AudioClip SE_Wrong;
    public AudioClip SE_Win;
    public AudioClip SE_Loss;

    [Header("<Curtain>")]
    public Image Curtain;
    /// <summary>
    /// Taken from the curtain's first child in GetStartComponent and switched on and off together
    /// with the curtain.
    /// </summary>
    private BoxCollider2D CurtainCollider;
    /// <summary>
    /// Seconds for a full fade: alpha changes by deltaTime / 0.5 each frame, about 0.033 per frame
    /// at 60 fps.
    /// </summary>
    private float fadeTime = 0.5f;

    [Header("<Common>")]
    public GameObject[] Stage;
    public GameObject VideoGroup;
    /// <summary>
    /// Filled in GetStartComponent from the first child of each VideoGroup child; CallVideo indexes
    /// into it.
    /// </summary>
    private List<VideoPlayer> Video = new List<VideoPlayer>();

    /// <summary>
    /// Set to false by PlayAgain and true by LeaveGame, and read in EXIT once the curtain is
    /// opaque.
    /// </summary>
    private bool isQuit;

    /// <summary>
    /// Set once the scene change starts so GoScene is not called again on later frames of EXIT.
    /// </summary>
    private bool isLeaving;

    /// <summary>
    /// Set by GamePrepared; INTRODUCE consumes it and clears it.
    /// </summary>
    private bool isPrepared;

    /// <summary>
    /// Seconds spent in CLEAR; set back to zero when the 5-second wait ends.
    /// </summary>
    private float clearTimer;




    [Header("<UI>")]
    [Header("[GUI]")]
    public ImageNumber TimeUI;
    public ImageNumber ScoreUI;
    public ImageNumber LevelUI;
    /// <summary>
    /// Level time limit, set to 60 in ResetGame and copied into time by ResetLevel at each level
    /// start.
    /// </summary>
    private float maxTime;
    /// <summary>
    /// Remaining seconds, counted down only in START.
    /// </summary>
    private float time;

    /// <summary>
    /// Zero-based level, 0 to 4 during play; indexes needCount and rollSpeed and reaches 5 only on
    /// the win.
    /// </summary>
    private int level;



    [Header("[Text]")]
    public Animator LevelText;




    [Header("<Stage_0>")]
    public GameObject[] IntroducePage;




    [Header("<Stage_1>")]
    public GameObject[] DragObj;
    public Sprite[] DragObjSpr;

    /// <summary>
    /// Where the held piece was when picked up; it is put back here on every release, whether or
    /// not the drop matched.
    /// </summary>
    private Vector3 dragObjOriginPos = Vector3.zero;

    public GameObject[] PutArea;
    public Sprite[] PutAreaSpr;

    /// <summary>
    /// Four row containers built in SetPutArea; each holds PutAreaSpr.Length slots as children in
    /// column order.
    /// </summary>
    private GameObject[] PutAreaParty = new GameObject[4];

    /// <summary>
    /// Index into DragObj of the held piece, -1 when none is held.
    /// </summary>
    private int dragObjIndex = -1;

    /// <summary>
    /// Column index of the hovered slot within its row, -1 when the pointer is over no slot;
    /// compared with the held piece's sprite index.
    /// </summary>
    private int putAreaIndex = -1;
    /// <summary>
    /// Row index of the hovered slot, -1 when none.
    /// </summary>
    private int putAreaIndex_List = -1;

    /// <summary>
    /// Queue of DragObjSpr indices holding five shuffled copies of 0..DragObjSpr.Length-1;
    /// DragObj[i] shows entry i, and a matched entry is removed so later entries move up.
    /// </summary>
    private List<int> dragObjSprIndex = new List<int>();

    /// <summary>
    /// Correct drops needed to finish each of the five levels, 40 in all.
    /// </summary>
    private int[] needCount = new int[5] { 6, 7, 8, 9, 10 };

    /// <summary>
    /// Row scrolling speed in units per second for each level.
    /// </summary>
    private float[] rollSpeed = new float[5] { 0.5f, 0.75f, 1f, 1.25f, 1.5f };

    /// <summary>
    /// True while a piece is held between ClickDragObj and PutDragObj.
    /// </summary>
    private bool isClick;
    /// <summary>
    /// Correct drops in the current level, compared with needCount[level].
    /// </summary>
    private int putCount;

    private GameStatus status;

    void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "對號入座" });

        // Triggers and row containers must exist before ResetGame, which resprites and repositions
        // the slots.
        GetStartComponent();
        ResetGame();
    }

    void Update()
    {
        GameLoop();
    }

    private void GameLoop()
    {
        switch (status)
        {
            default:
                break;

            case GameStatus.LOADING:
                {
                    // Stays true only if every player reports prepared; with an empty Video list
                    // it stays false and LOADING never advances.
                    bool check = false;

                    for (int i = 0; i < Video.Count; i++)
                    {
                        if (Video[i].isPrepared == true)
                        {
                            check = true;
                        }
                        else
                        {
                            check = false;
                            break;
                        }
                    }

                    if (check == false)
                    {
                        break;
                    }

                    status = GameStatus.INTRODUCE;
                }
                break;

            case GameStatus.INTRODUCE:
                {
                    // Fades the curtain out at 1/fadeTime alpha per second, hiding it and its
                    // collider once alpha reaches 0.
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

                    // Waits here until GamePrepared is called; the fade keeps running meanwhile.
                    if (isPrepared == false)
                    {
                        break;
                    }

                    isPrepared = false;

                    // Switches to the play stage and hides every video before the first level
                    // banner.
                    ChangeStage(1);
                    CallVideo(-1);

                    status = GameStatus.READY;
                }
                break;

            case GameStatus.READY:
                {
                    // The banner state name comes from the one-based level, e.g. level 2 gives
                    // "level_03"; the animation is started once and this frame ends.
                    if (LevelText.GetCurrentAnimatorStateInfo(0).IsName(string.Format("level_0{0}", level + 1)) == false)
                    {
                        LevelText.Play(string.Format("level_0{0}", level + 1), 0, 0);
                        break;
                    }

                    // Play begins only after 95% of the banner animation has run.
                    if (LevelText.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.95f)
                    {
                        break;
                    }

                    status = GameStatus.START;
                }
                break;

            case GameStatus.START:
                {
                    time -= Time.deltaTime;
                    // The display truncates the remaining time, e.g. 12.8 shows 12.
                    TimeUI.ValueOverride((int)time);

                    // Timing out shows the loss stage; MoveDragObj and RollPutArea still run this
                    // frame.
                    if (time <= 0)
                    {
                        ChangeStage(3);
                        PlaySE(SE_Loss);
                        BGM.Stop();

                        status = GameStatus.CLEAR;
                    }

                    MoveDragObj();
                    RollPutArea();
                }
                break;

            case GameStatus.CLEAR:
                {
                    // The win or loss stage stays up for 5 seconds before the menu stage.
                    clearTimer += Time.deltaTime;

                    if (clearTimer < 5f)
                    {
                        break;
                    }

                    clearTimer = 0f;

                    ChangeStage(4);
                    BGM.Stop();

                    status = GameStatus.MENU;
                }
                break;

            case GameStatus.EXIT:
                {
                    // The curtain is shown and fades in; the chosen action waits until alpha
                    // reaches 1.
                    Curtain.enabled = true;
                    CurtainCollider.enabled = true;
                    OS.Stop();

                    if (Curtain.color.a < 1)
                    {
                        Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                    }
                    else
                    {
                        if (isQuit == true)
                        {
                            if (isLeaving == false)
                            {
                                isLeaving = true;
                                GetComponent<ChangeScenes>().GoScene();
                            }
                        }
                        else
                        {
                            // ResetGame sets LOADING, and the INTRODUCE fade then removes the
                            // opaque curtain.
                            ResetGame();
                        }
                    }
                }
                break;

            case GameStatus.ANSWER:
                {

                }
                break;

            case GameStatus.MENU:
                {
                    
                }
                break;
        }
    }

    private void ChangeStage(int index)
    {
        // Stage indices used in this class: 0 intro, 1 play, 2 win, 3 loss, 4 menu.
        ValueHandle.ListObjectAssignOpen(Stage, index);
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

    /// <summary>
    /// Ends the intro wait in INTRODUCE and stops the OS source.
    /// </summary>
    public void GamePrepared()
    {
        isPrepared = true;
        OS.Stop();
    }

    private void GetStartComponent()
    {
        // Expects the curtain's first child to carry a BoxCollider2D and each VideoGroup child to
        // have a VideoPlayer on its first child.
        CurtainCollider = Curtain.transform.GetChild(0).GetComponent<BoxCollider2D>();

        for (int i = 0; i < VideoGroup.transform.childCount; i++)
        {
            Video.Add(VideoGroup.transform.GetChild(i).GetChild(0).GetComponent<VideoPlayer>());
        }

        // Event triggers are added only here; ResetGame changes just sprites, positions and
        // colliders.
        SetDragObj();
        SetPutArea();
    }

    private void ResetGame()
    {
        maxTime = 60f;
        level = 0;
        // 時間到時還拿著的拼圖放回原位
        if (isClick) { DragObj[dragObjIndex].transform.position = dragObjOriginPos; DragObj[dragObjIndex].GetComponent<BoxCollider2D>().enabled = true; DragObj[dragObjIndex].GetComponent<SpriteRenderer>().sortingOrder = 20; isClick = false; }

        // Returns to the intro stage and first intro page with every video hidden, then reshuffles
        // pieces and slots.
        ChangeStage(0);
        ChangeIntroducePage(0);
        CallVideo(-1);
        ResetDragObj();
        ResetPutArea();
        ResetLevel();

        TimeUI.ResetDisplay();
        ScoreUI.ValueOverride(0);
        LevelUI.ValueOverride(level + 1);
        BGM.clip = BGM_Introduce;
        BGM.Play();

        status = GameStatus.LOADING;
    }

    private void ResetLevel()
    {
        // Refills the clock and clears the per-level count; score and already filled slots carry
        // over between levels.
        time = maxTime;
        putCount = 0;
    }

    public void ChangeIntroducePage(int index)
    {
        ValueHandle.ListObjectAssignOpen(IntroducePage, index);
    }

    private void SetDragObj()
    {
        // Each piece gets a pointer-down trigger that picks it up and a pointer-up trigger that
        // drops it.
        for (int i = 0; i < DragObj.Length; i++)
        {
            EventTrigger trigger = DragObj[i].AddComponent<EventTrigger>();

            EventTrigger.Entry entry_PointerDown = new EventTrigger.Entry();
            entry_PointerDown.eventID = EventTriggerType.PointerDown;

            // Per-iteration copy, because the lambda would otherwise capture the shared loop
            // variable and see its final value.
            int tempI = i;
            entry_PointerDown.callback.AddListener((data) =>
            {
                ClickDragObj(tempI);
            });

            trigger.triggers.Add(entry_PointerDown);

            EventTrigger.Entry entry_PointerUp = new EventTrigger.Entry();
            entry_PointerUp.eventID = EventTriggerType.PointerUp;

            entry_PointerUp.callback.AddListener((data) =>
            {
                PutDragObj();
            });

            trigger.triggers.Add(entry_PointerUp);
        }
    }

    private void ResetDragObj()
    {
        dragObjSprIndex.Clear();

        // Five shuffled copies are queued so the tray can keep refilling as matched entries are
        // removed.
        for (int j = 0; j < 5; j++)
        {
            List<int> temp = new List<int>();

            for (int i = 0; i < DragObjSpr.Length; i++)
            {
                temp.Add(i);
            }

            // ValueHandle.RandomArray is applied temp.Count times in a row.
            for (int i = 0; i < temp.Count; i++)
            {
                ValueHandle.RandomArray(temp);
            }

            for (int i = 0; i < temp.Count; i++)
            {
                dragObjSprIndex.Add(temp[i]);
            }
        }

        // Pieces show the first DragObj.Length queued sprites.
        for (int i = 0; i < DragObj.Length; i++)
        {
            DragObj[i].GetComponent<SpriteRenderer>().sprite = DragObjSpr[dragObjSprIndex[i]];
        }
    }

    public void ClickDragObj(int index)
    {
        // Picking up is allowed only during START.
        if (status != GameStatus.START)
        {
            return;
        }

        isClick = true;
        dragObjIndex = index;
        // With the held piece's collider off, pointer raycasts reach the slots beneath it so their
        // enter and exit events fire; order 30 draws it above resting pieces at 20.
        DragObj[dragObjIndex].GetComponent<BoxCollider2D>().enabled = false;
        DragObj[dragObjIndex].GetComponent<SpriteRenderer>().sortingOrder = 30;

        dragObjOriginPos = DragObj[dragObjIndex].transform.position;
        PlaySE(SE_Drag);
    }

    public void PutDragObj()
    {
        if (status != GameStatus.START || isClick == false)
        {
            return;
        }

        isClick = false;
        // The piece always goes back to its tray spot; a match is shown by changing the slot
        // instead.
        DragObj[dragObjIndex].transform.position = dragObjOriginPos;
        DragObj[dragObjIndex].GetComponent<BoxCollider2D>().enabled = true;
        DragObj[dragObjIndex].GetComponent<SpriteRenderer>().sortingOrder = 20;

        // Slot column j shows PutAreaSpr[j] (set in ResetPutArea), so a piece with sprite index 3
        // matches any column-3 slot in any row; with no slot hovered putAreaIndex is -1 and never
        // matches.
        if (dragObjSprIndex[dragObjIndex] == putAreaIndex)
        {
            // Child order in the row still follows column order, because ResetPutArea swaps
            // positions, not children.
            GameObject temp = PutAreaParty[putAreaIndex_List].transform.GetChild(putAreaIndex).gameObject;

            // Turning off the filled slot's collider stops it being hovered or filled again.
            temp.GetComponent<BoxCollider2D>().enabled = false;
            temp.GetComponent<SpriteRenderer>().sprite = DragObjSpr[dragObjSprIndex[dragObjIndex]];

            // Removing the entry shifts the queue, e.g. [4,1,7,2,...] after matching piece 1
            // becomes [4,7,2,...], so piece 1 now shows 7 and each later piece shows the next
            // sprite.
            dragObjSprIndex.RemoveAt(dragObjIndex);

            for (int i = 0; i < DragObj.Length; i++)
            {
                DragObj[i].GetComponent<SpriteRenderer>().sprite = DragObjSpr[dragObjSprIndex[i]];
            }

            ScoreUI.ValuePlus(100);
            PlaySE(SE_Put);

            putCount++;

            // Below five levels the game returns to READY for the next banner; after the fifth it
            // shows the win stage.
            if (putCount == needCount[level])
            {
                level++;
                LevelUI.ValueOverride(level + 1);

                if (level < needCount.Length)
                {
                    ResetLevel();
                    PlaySE(SE_Level);

                    status = GameStatus.READY;
                }
                else
                {
                    ChangeStage(2);
                    PlaySE(SE_Win);
                    BGM.Stop();

                    status = GameStatus.CLEAR;
                }
            }
        }
        else if (putAreaIndex != -1)
        {
            PlaySE(SE_Wrong);
        }

        dragObjIndex = -1;
    }

    private void MoveDragObj()
    {
        if (isClick == true)
        {
            // Maps the pointer to viewport 0..1, centres it and scales to a 19.2 by 12 unit area
            // around the world origin, e.g. viewport (0.75, 0.5) gives (4.8, 0, -1).
            Vector2 screenStart = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            Vector2 screenCenter = new Vector2(screenStart.x - 0.5f, screenStart.y - 0.5f);
            Vector3 localPos = new Vector3(screenCenter.x * 19.2f, screenCenter.y * 12, -1);
            DragObj[dragObjIndex].transform.position = localPos;
        }
    }

    private void SetPutArea()
    {
        // Builds four rows under PutArea[0]'s parent at y = -2.4975 + 1.665i, i.e. -2.4975,
        // -0.8325, 0.8325 and 2.4975.
        for (int i = 0; i < PutAreaParty.Length; i++)
        {
            PutAreaParty[i] = new GameObject(string.Format("PutAreaParty_{0}", i));
            PutAreaParty[i].transform.parent = PutArea[0].transform.parent;

            float space = -2.4975f + i * 1.665f;
            PutAreaParty[i].transform.localPosition = new Vector3(0, space, 0);
        }

        for (int i = 0; i < PutAreaParty.Length; i++)
        {
            for (int j = 0; j < PutAreaSpr.Length; j++)
            {
                // PutArea is read row by row, so it needs at least 4 × PutAreaSpr.Length entries.
                int index = i * PutAreaSpr.Length + j;

                PutArea[index].transform.parent = PutAreaParty[i].transform;

                float space = 1.71f;
                // Columns are 1.71 apart and centred on the row; with 10 columns x runs from
                // -7.695 to 7.695.
                Vector3 localPos = new Vector3(-(space * (PutAreaSpr.Length - 1) / 2) + space * j, 0, 0);
                PutArea[index].transform.localPosition = localPos;

                EventTrigger trigger = PutArea[index].AddComponent<EventTrigger>();

                EventTrigger.Entry entry_PointerEnter = new EventTrigger.Entry();
                entry_PointerEnter.eventID = EventTriggerType.PointerEnter;

                // Copies captured per iteration so each trigger reports its own row and column.
                int tempI = i;
                int tempJ = j;
                entry_PointerEnter.callback.AddListener((data) =>
                {
                    GetPutAreaIndex(tempI, tempJ);
                });

                trigger.triggers.Add(entry_PointerEnter);

                EventTrigger.Entry entry_PointerExit = new EventTrigger.Entry();
                entry_PointerExit.eventID = EventTriggerType.PointerExit;

                // Leaving a slot clears both indices, so releasing between slots counts as over
                // nothing.
                entry_PointerExit.callback.AddListener((data) =>
                {
                    ClearPutAreaIndex();
                });

                trigger.triggers.Add(entry_PointerExit);
            }
        }
    }

    private void ResetPutArea()
    {
        for (int i = 0; i < PutAreaParty.Length; i++)
        {
            for (int j = 0; j < PutAreaSpr.Length; j++)
            {
                int index = i * PutAreaSpr.Length + j;

                // Restores each slot's column sprite and collider, undoing fills from the previous
                // game.
                PutArea[index].GetComponent<SpriteRenderer>().sprite = PutAreaSpr[j];
                PutArea[index].GetComponent<BoxCollider2D>().enabled = true;
            }

            // Each slot swaps world positions with a random slot of the same row, possibly itself;
            // only positions change, so columns keep their sprites and child order.
            for (int j = 0; j < PutAreaSpr.Length; j++)
            {
                int indexA = i * PutAreaSpr.Length + j;
                int indexB = i * PutAreaSpr.Length + UnityEngine.Random.Range(0, PutAreaSpr.Length);

                Vector3 tempPos = PutArea[indexA].transform.position;
                PutArea[indexA].transform.position = PutArea[indexB].transform.position;
                PutArea[indexB].transform.position = tempPos;
            }
        }
    }

    public void GetPutAreaIndex(int index_L, int index)
    {
        this.putAreaIndex_List = index_L;
        this.putAreaIndex = index;
    }

    public void ClearPutAreaIndex()
    {
        this.putAreaIndex = -1;
        this.putAreaIndex_List = -1;
    }

    private void RollPutArea()
    {
        for (int i = 0; i < PutAreaParty.Length; i++)
        {
            // Even rows scroll left, odd rows right.
            bool condition = i % 2 == 0 ? false : true;

            for (int j = 0; j < PutAreaParty[i].transform.childCount; j++)
            {
                if (condition == false)
                {
                    PutAreaParty[i].transform.GetChild(j).position += Vector3.left * Time.deltaTime * rollSpeed[level];

                    // A slot past -7.695 jumps right by 17.1, which with 10 columns at 1.71 is the
                    // full row width, so spacing is kept; the right-moving branch mirrors this.
                    if (PutAreaParty[i].transform.GetChild(j).localPosition.x < -7.695f)
                    {
                        Vector3 tempPos = new Vector3(17.1f, 0, 0);
                        PutAreaParty[i].transform.GetChild(j).localPosition += tempPos;
                    }
                }
                else
                {
                    PutAreaParty[i].transform.GetChild(j).position += Vector3.right * Time.deltaTime * rollSpeed[level];

                    if (PutAreaParty[i].transform.GetChild(j).localPosition.x > 7.695f)
                    {
                        Vector3 tempPos = new Vector3(-17.1f, 0, 0);
                        PutAreaParty[i].transform.GetChild(j).localPosition += tempPos;
                    }
                }
            }
        }
    }

    public void PlaySE(AudioClip SE_Clip)
    {
        // If every source is busy the clip is not played.
        for (int i = 0; i < SE.Length; i++)
        {
            if (SE[i].isPlaying == false)
            {
                SE[i].clip = SE_Clip;
                SE[i].Play();
                break;
            }
        }
    }

    public void CallVideo(int index)
    {
        // Accepts -1, which hides every video, up to Video.Count-1.
        if (index > Video.Count - 1 || index < -1)
        {
            Debug.Log("呼叫影片參數超出範圍");
            return;
        }

        for (int i = 0; i < Video.Count; i++)
        {
            // A video is hidden by moving its parent to local x 20; the chosen one is moved to 0
            // and restarted from the beginning.
            Video[i].transform.parent.localPosition = new Vector3(20, 0, 0);
        }

        if (index == -1)
        {
            return;
        }
        else
        {
            Video[index].transform.parent.localPosition = new Vector3(0, 0, 0);
        }

        Video[index].time = 0;
        Video[index].Play();
    }
}
