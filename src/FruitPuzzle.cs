/*
 * Runs a drag-and-drop picture puzzle over several rounds, driven by the per-frame state machine
 * in GameLoop. Start fills index-aligned lists from the children of the group objects, so piece i
 * belongs in area i and plays area animators i. It also splits the flat sprite array into
 * per-piece lists, and then ResetGame shuffles the topic order and lays out the pieces. Mouse
 * events call ClickDragObj, PutDragObj, GetPutAreaIndex and ClearPutAreaIndex, but a held piece
 * follows the cursor only while status is START. Once every piece is placed, the LevelEnd
 * coroutine plays the reveal and either starts the next topic or runs LevelClear; PlayAgain and
 * LeaveGame route through the curtain fade in EXIT.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Video;

public class FruitPuzzle : MonoBehaviour
{
    // UnityEngine.AudioSource: 一個元件，用來播放聲音剪輯及控制聲音播放。
    [Header("[Audio]")]
    public AudioSource BGM;
    public AudioClip BGM_Introduce;
    public AudioClip BGM_Game;

    [Space(5)]
    public AudioSource SE;
    public AudioClip SE_Pick;
    public AudioClip SE_Put_Success;
    public AudioClip SE_Put_Fail;
    public AudioClip SE_End;
    public AudioClip SE_ObjJump;
    public AudioClip SE_Clap;

    [Space(5)]
    public AudioSource OS;
    public AudioClip OS_Introduce;
    /// <summary>
    /// LevelEnd picks one of these clips at random after each round.
    /// </summary>
    public AudioClip[] OS_End;
    /// <summary>
    /// Indexed by topic number from fruitSequence, so it needs one clip per entry of FruitCardSpr.
    /// </summary>
    public AudioClip[] OS_Fruit;

    // UnityEngine.UI.Image: 繪製影像，或其中一部份
    [Header("[Curtain]")]
    public Image Curtain;
    // UnityEngine.Collider: 游戲物件碰撞的容器。
    private BoxCollider2D CurtainCollider;

    [Header("[Video]")]
    public VideoPlayer Video_Clear;

    [Header("[UI]")]
    public GameObject TimeUI;
    public GameObject ScoreUI;
    /// <summary>
    /// Digit sprites indexed 0 to 9 by UpdateUITool.
    /// </summary>
    public Sprite[] NumSpr;
    /// <summary>
    /// Seconds for a full curtain fade: alpha moves by deltaTime/fadeTime each frame, so 0.5 gives
    /// about half a second from opaque to clear.
    /// </summary>
    public float fadeTime = 0.5f;
    /// <summary>
    /// Seconds left in the round, set to 120 by ResetScene; it only counts down in START and it
    /// multiplies each correct placement's score.
    /// </summary>
    private float time;
    private int score;

    [Space(5)]
    // UnityEngine.SpriteRenderer: 一個元件，用來在遊戲物件上繪製 Sprite 圖像，無論此物件在遊戲場景中的位置及方向為何。
    public SpriteRenderer TopicImage;
    public Sprite[] TopicImageSpr;

    [Space(5)]
    public SpriteRenderer TopicText;
    public Sprite[] TopicTextSpr;

    [Header("[Common]")]
    public GameObject[] Stage;

    // 控制遊戲狀態
    private enum GameStatus
    {
        LOADING,
        INTRODUCE,
        READY,
        START,
        END,
        CLEAR,
        MENU,
        EXIT,
        LEAVEING
    }
    private GameStatus status;
    /// <summary>
    /// Read in EXIT once the curtain is opaque, to choose between changing scene and ResetGame.
    /// </summary>
    private bool isQuit;
    /// <summary>
    /// Set by GamePrepared and consumed once by the INTRODUCE state.
    /// </summary>
    private bool isPrepared;
    public Animator Ready;

    // 分別放置拼拼樂所有元件，以利操控
    // 需留意所有FruitGroup object的子物件數量應該要一致，使得Index相對應
    [Space(5)]
    public GameObject DragObjGroup;
    // <[玩家最終要排成的樣子, 玩家用來排的元件]> 數量要一樣，排序亦須相對應
    //解決辦法是新增一個GameObject的List，把各個輔助物件存在這個List裡，依照玩家最終要排成的樣子(相對應索引值)，並讓玩家看到的ShowGroup索引值也如此排列
    private List<GameObject> DragObj = new List<GameObject>();

    // 由DragObjSpr將不同數量List加入
    public Sprite[] DragObjSpr;
    // private 膩 囒輔助物件於當前圖組設置的Sprite，但需注意如何操作跨越文件(要是在Inspector介面使用的public，更改腳本後，inspector的設定不會同步更動)
    private List<List<Sprite>> DragObjSprList = new List<List<Sprite>>();

    [Space(5)]
    public GameObject PutAreaGroup;
    // <放置區域>
    private List<GameObject> PutArea = new List<GameObject>();

    [Space(5)]
    public GameObject PutAreaAniGroup;
    // <放置區域動畫播放器>
    private List<Animator> PutAreaAni = new List<Animator>();

    public GameObject PutAreaEffectGroup;
    // <放置特效動畫播放器>
    private List<Animator> PutAreaEffect = new List<Animator>();

    // 分別放置遊戲操控物件，以利操控
    // 此組為controller
    [Space(5)]
    public Animator Star;
    public Animator ShineEffect;

    /// <summary>
    /// Which entry of fruitSequence is the current round's topic.
    /// </summary>
    private int levelIndex;
    private bool isClick;
    /// <summary>
    /// Counts correct placements in the current round; the round ends when it equals DragObj.Count.
    /// </summary>
    private int putObjCount;
    private int dragObjIndex = -1; // 玩家正在拖動的導覽物件，比如分析圖的Index
    private int putAreaIndex = -1; // 玩家選取的放置區域，比如分析圖所需塞入的Showgroup區域
    private Vector3 beforeMovePos = Vector3.zero; // 拖移元件前的位置，若拼圖錯誤，則移回此位置

    [Space(5)]
    public SpriteRenderer FruitCard;
    public Sprite[] FruitCardSpr;
    public Animator Ribbon;

    // 定義題目順序，詳細見測驗音檔題目順序
    // 玩家隨機抽取三種題目，連勝後會通關
    private List<int> fruitSequence = new List<int>();

    // Start is called before the first frame update
    void Start()
    {
        UpdateUsageHistory.UpdateData(new string[2] { "遊樂園", "水果拼拼樂" });
        // Must run before ResetGame, because ResetPuzzle indexes DragObj and DragObjSprList.
        DataProcessing();
        ResetGame();
    }
    void DataProcessing()
    {
        // The collider lives on the curtain's first child and is switched on and off together with
        // the curtain image.
        CurtainCollider = Curtain.transform.GetChild(0).GetComponent<BoxCollider2D>();

        //新增兩個GetChildData(放置的物件父層 , 需要放置的GameObject容器)
        GetChildData(DragObjGroup, DragObj);
        // All four lists are filled in child order, so PutDragObj can use one index for the piece,
        // its area, and that area's animation and effect.
        GetChildData(PutAreaGroup, PutArea);
        GetChildData(PutAreaAniGroup, PutAreaAni);
        GetChildData(PutAreaEffectGroup, PutAreaEffect);

        //Inspector中有列出DragObj的Index由0起頭，和之後會超出DragObj List數量，因此重新設計此GameObject使用的方式
        for (int i = 0; i < DragObj.Count; i++)
        {
            List<Sprite> tempSpr = new List<Sprite>();
            for (int j = 0; j < FruitCardSpr.Length; j++)
            {
                //方便Inspector判斷，因此index為連續，注意放置Sprite時以此設置方式來放入
                tempSpr.Add(DragObjSpr[i * FruitCardSpr.Length + j]);
            }
            DragObjSprList.Add(tempSpr);
        }
    }
    void GetChildData(GameObject father, List<GameObject> childList)
    {
        for (int i = 0; i < father.transform.childCount; i++)
        {
            //新增容器
            childList.Add(father.transform.GetChild(i).gameObject);
        }
    }
    void GetChildData(GameObject father, List<Animator> childList)
    {
        for (int i = 0; i < father.transform.childCount; i++)
        {
            //新增容器
            childList.Add(father.transform.GetChild(i).GetComponent<Animator>());
        }
    }
    void Update()
    {
        GameLoop();
    }

    /// <summary>
    /// Advances the current state by one frame; states with empty cases wait for a coroutine or a
    /// public call to change status.
    /// </summary>
    void GameLoop()
    {
        switch (status)
        {
            case GameStatus.LOADING:

                // LOADING lasts one frame and passes straight to INTRODUCE.
                status = GameStatus.INTRODUCE;
                break;
            case GameStatus.INTRODUCE:


                // Fades the curtain out while the intro waits; at alpha 0 the image and its
                // collider are turned off.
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

                // Waits for GamePrepared, then switches to game music and stage 1; the Ready
                // animator is then watched in READY.
                if (isPrepared)
                {
                    isPrepared = false;
                    BGM.clip = BGM_Game;
                    BGM.Play();
                    ChangeStage(1);
                    status = GameStatus.READY;
                }
                else
                {
                    break;
                }
                break;

            case GameStatus.READY:


                // normalizedTime counts plays of the current state, so 0.95 is reached near the
                // end of its first play.
                if (Ready.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f)
                {
                    status = GameStatus.START;
                    break;
                }

                break;

            case GameStatus.START:

                // 更新UI倒數
                if (time > 0)
                {
                    time -= Time.deltaTime;
                }
                else
                {
                    time = 0;
                }
                UpdateUI();

                MoveDragObj();

                break;
            case GameStatus.EXIT:

                Curtain.enabled = true;
                CurtainCollider.enabled = true;
                // PlayAgain and LeaveGame have already stopped LevelEnd and LevelClear, so only
                // the voice is left to silence.
                OS.Stop();
                // Fades the curtain in; ResetGame sets LOADING, so after a replay the curtain
                // fades out again through INTRODUCE.
                if (Curtain.color.a < 1)
                {
                    Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    if (isQuit)
                    {
                        // LEAVEING is set first so that the EXIT branch does not run again on
                        // later frames.
                        status = GameStatus.LEAVEING;
                        GetComponent<ChangeScenes>().GoScene();
                    }
                    else
                    {
                        ResetGame();
                    }
                }

                break;
            case GameStatus.END:
                break;
            case GameStatus.CLEAR:
                break;
            case GameStatus.MENU:
                break;
            case GameStatus.LEAVEING:
                break;
        }
    }
    /// <summary>
    /// Turns every stage off and then turns on one; an index outside Stage throws.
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
        // Stopping the coroutines keeps a running LevelEnd or LevelClear from overwriting the EXIT
        // status later.
        StopAllCoroutines();
        status = GameStatus.EXIT;
    }
    public void LeaveGame()
    {
        isQuit = true;
        StopAllCoroutines();
        status = GameStatus.EXIT;
    }

    void ResetGame()
    {
        levelIndex = 0;
        score = 0;
        putObjCount = 0;
        UpdateUI();
        ChangeStage(0);
        // RandomTopic must come before ResetScene, which reads fruitSequence[levelIndex].
        RandomTopic();
        ResetScene();
        // Moves the clear video back off-screen for the new game.
        CallClearVideo(false);

        BGM.clip = BGM_Introduce;
        BGM.Play();
        OS.clip = OS_Introduce;
        OS.Play();

        status = GameStatus.LOADING;
    }

    void ResetScene()
    {
        //更動「每局遊戲」的題目時間，詳細可以見下方StartCoroutine(LevelEnd());
        time = 120;
        UpdateUI();

        ResetPuzzle();

        // The fruit card stays hidden until LevelEnd reveals it.
        FruitCard.enabled = false;
        FruitCard.sprite = FruitCardSpr[fruitSequence[levelIndex]];
        Debug.Log(fruitSequence[levelIndex]);
        TopicImage.sprite = TopicImageSpr[fruitSequence[levelIndex]];
        TopicText.sprite = TopicTextSpr[fruitSequence[levelIndex]];
    }
    public void GamePrepared()
    {
        isPrepared = true;
    }

    // 通關的流程：玩家隨機抽取三種題目，連勝後會通關
    void RandomTopic()
    {
        // 準備FRUIT 3種拼法進入遊戲(改為隨機產生，不按照慣例順序嘍
        //新增Random，按照Fruit Card結算後，每回合出現的順序為何
        fruitSequence.Clear();
        // One entry per fruit card; LevelEnd plays rounds until levelIndex reaches 3, so at least
        // three cards are needed.
        for (int i = 0; i < FruitCardSpr.Length; i++)
        { // 先存入 0 1 2
            fruitSequence.Add(i);
        }
        // 隨機交換位置
        for (int i = 0; i < fruitSequence.Count; i++)
        {
            int indexToReplace = Random.Range(0, fruitSequence.Count);
            int replaceValue = fruitSequence[indexToReplace];
            fruitSequence[indexToReplace] = fruitSequence[i];
            fruitSequence[i] = replaceValue;
        }
    }

    void ResetPuzzle()
    {
        //先設置每個物件的初始位置
        int numPerRow = 3;
        int numPerCol = 3;
        float width = 2.7f;
        float height = 2.7f;
        for (int i = 0; i < numPerCol; i++)
        {
            for (int j = 0; j < numPerRow; j++)
            {
                //範例（-width, width）
                float xPos = -width + width * j;
                //範例（height,
                float yPos = height - height * i;
                DragObj[i * numPerCol + j].transform.localPosition = new Vector3(xPos, yPos, 0);
            }
        }

        //再將所有物件進行隨機排序
        for (int i = 0; i < DragObj.Count; i++)
        {
            //因為Draobj有9個，因此此敘述是指物件要自己的圖片同一疊圖片
            DragObj[i].GetComponent<SpriteRenderer>().sprite = DragObjSprList[i][fruitSequence[levelIndex]];
            DragObj[i].GetComponent<SpriteRenderer>().sortingOrder = 25;
            DragObj[i].GetComponent<BoxCollider2D>().enabled = true;
        }
        //亂數交換位置
        for (int i = 0; i < DragObj.Count; i++)
        {
            // Swaps world positions, so the pieces keep the grid slots but in random order.
            int indexToReplace = Random.Range(0, DragObj.Count);
            Vector3 replaceValue = DragObj[indexToReplace].transform.position;
            DragObj[indexToReplace].transform.position = DragObj[i].transform.position;
            DragObj[i].transform.position = replaceValue;
        }
    }

    //獲取碰觸的物件，在放置物件前要知道已經碰觸到哪個塔區
    public void GetPutAreaIndex(int index)
    {
        putAreaIndex = index;
    }

    //離開塔區要清除已獲取的編號
    public void ClearPutAreaIndex()
    {
        putAreaIndex = -1;
    }

    //玩家拖曳物件要記錄物件編號，進而移動物件
    public void ClickDragObj(int index)
    {
        //不在遊戲進行中（遊戲未開始&遊戲已結束）確認要拿起物件搬運，則不執行任何事情
        if (status != GameStatus.START) { return; }
        //確認物件與滑鼠的相交情形
        isClick = true;
        dragObjIndex = index;

        //紀錄物件移動前的位置
        beforeMovePos = DragObj[dragObjIndex].transform.position;
        SE.clip = SE_Pick;
        SE.Play();
    }

    /// <summary>
    /// Runs every frame in START. The cursor's viewport point (0 to 1) is centred and scaled to
    /// 19.2 by 12 world units: the viewport centre maps to (0, 0, -1) and the top-right corner to
    /// (9.6, 6, -1).
    /// </summary>
    void MoveDragObj()
    {
        //判斷可以移動與否，再把要移動的物件進行將座標進行更改，達到拖移效果
        if (isClick)
        {
            //Unity的物件是依照世界座標來更換位置，白話而言是說「我要把物件移動到世界的某個"確切"的座標lol
            //依照設下的條件，再進一步思考遊戲內的角色會受到什麼影響，進而思考遊戲角色到底能不能放置
            //値得注意的是Unity如果設成2D模式，Z軸將會在遊戲畫面空間隱藏，不過實際上是看不到，但會被物理引擎判斷
            //官方建議可以用設置位置來取代更改Z軸讓物件在遊戲中消失，光宛如無形物件Collide物件(觸發隱形牆...)
            Vector2 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            //把玩家滑鼠的螢幕座標點轉換 用視口來看更簡單了解怎麼一回事
            //視口座標是把整個遊戲畫面切分成「＋字型」，如果以Scene場景視角來說就是以場景畫面右方為視口X軸，而上方為視口Y軸
            //常被用在判斷玩家目前滑鼠可以位置和操作與否，也方便處理不同解析度的螢幕空間偵測問題
            Vector2 pivotPos = new Vector2(pos.x - 0.5f, pos.y - 0.5f);
            //把原先的視口座標配合圖片大小我會說，設定出真正要放置的世界座標
            Vector3 endPos = new Vector3(pivotPos.x * 19.2f, pivotPos.y * 12, -1);
            //最後把最後確定要放置的世界座標放入物件的物理組件的座標屬性，讓玩家能視覺上接收到最後放置世界座標的位置，大功告成拉                     
            DragObj[dragObjIndex].transform.position = endPos;
        }
    }
    /// <summary>
    /// A drop counts only when the hovered area's index equals the piece's index, so -1 from
    /// ClearPutAreaIndex never matches.
    /// </summary>
    public void PutDragObj()
    {
        //不在遊戲進行中（遊戲未開始&遊戲已結束）確認要拿起物件搬運，則不執行任何事情
        if (status != GameStatus.START) { return; }
        //沒有拿起物件（例如在Ready動畫時按下）就放開，則不執行任何事情
        if (!isClick) { return; }
        //確認物件滑鼠相交的鎖放開
        isClick = false;
        //比對當前選擇的物件和找到的放置區域是否符合
        if (dragObjIndex == putAreaIndex)
        {
            // The piece snaps to its area, 2 units back on z, and its collider is disabled so it
            // cannot be picked up again.
            DragObj[dragObjIndex].transform.position =
                PutArea[dragObjIndex].transform.position + new Vector3(0, 0, 2);
            DragObj[dragObjIndex].GetComponent<BoxCollider2D>().enabled = false;
            DragObj[dragObjIndex].GetComponent<SpriteRenderer>().sortingOrder = 15;
            putAreaIndex = -1;
            // Time is truncated before scoring: with 87.6 seconds left, a placement adds 50 * 87 =
            // 4350.
            score += 50 * (int)time;
            UpdateUI();
            putObjCount++;

            //放置的當下，對應的動畫播放
            PutAreaAni[dragObjIndex].Play("Act");
            PutAreaEffect[dragObjIndex].Play("Act");
            SE.clip = SE_Put_Success;
            SE.Play();
        }
        else
        {
            DragObj[dragObjIndex].transform.position = beforeMovePos;
            SE.clip = SE_Put_Fail;
            SE.Play();
        }

        // Checked after both outcomes. The counter is cleared before LevelEnd starts, and END
        // stops MoveDragObj and further drops.
        if (putObjCount == DragObj.Count)
        {
            putObjCount = 0;

            StartCoroutine(LevelEnd());

            status = GameStatus.END;
        }
    }
    /// <summary>
    /// Runs the end-of-round reveal: end sound and voice, star and shine, then the fruit card with
    /// its voice, waiting for each voice clip to finish.
    /// </summary>
    IEnumerator LevelEnd()
    {
        SE.clip = SE_End;
        SE.Play();
        OS.clip = OS_End[Random.Range(0, OS_End.Length)];
        OS.Play();
        //稍微等一下再播放Shine
        yield return new WaitForSeconds(1.5f);
        Star.Play("Act");
        ShineEffect.Play("Act");
        while (OS.isPlaying)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        Star.Play("Idle");

        FruitCard.enabled = true;

        SE.clip = SE_ObjJump;
        SE.Play();
        OS.clip = OS_Fruit[fruitSequence[levelIndex]];
        OS.Play();
        Debug.Log(fruitSequence[levelIndex]);
        while (OS.isPlaying)
        {
            yield return null;
        }


        yield return new WaitForSeconds(2f);

        // 抽卡結束後切換下一次要玩的題目ResetScene(s)
        //  完成後重置，如果還沒完成三個拼圖就切換題目
        levelIndex++;
        if (levelIndex != 3)
        {
            FruitCard.enabled = false;
            ResetScene();
            Ready.Play("Act");

            status = GameStatus.READY;
        }
        else // 如果完成三個拼圖就會撥撥ChangeStage(2)，還有顯示吃素完成影片
        {
            StartCoroutine(LevelClear());

            status = GameStatus.CLEAR;
        }
    }
    /// <summary>
    /// Plays the ribbon, shows the clear video, and after about six seconds switches to stage 2.
    /// MENU then waits for PlayAgain or LeaveGame.
    /// </summary>
    IEnumerator LevelClear()
    {
        Ribbon.Play("Act");
        SE.clip = SE_Clap;
        SE.Play();
        yield return new WaitForSeconds(3f);
        Ribbon.Play("Idle");

        FruitCard.enabled = false;

        CallClearVideo(true);
        yield return new WaitForSeconds(3f);

        ChangeStage(2);

        status = GameStatus.MENU;
    }
    /// <summary>
    /// Only moves the video's parent, to the origin when true or 20 units to the right when false;
    /// it does not start or stop the player.
    /// </summary>
    void CallClearVideo(bool index)
    {
        if (index)
        {
            Video_Clear.transform.parent.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            Video_Clear.transform.parent.localPosition = new Vector3(20, 0, 0);
        }
    }

    void UpdateUI()
    {
        UpdateUITool(TimeUI, time);
        UpdateUITool(ScoreUI, score);
    }

    /// <summary>
    /// Writes the value as digits over the group's children, rightmost child for units, and clamps
    /// it to the largest number that fits. For example, 87.6 over three children shows 0, 8, 7, and
    /// 4350 over two children shows 99.
    /// </summary>
    void UpdateUITool(GameObject UIGroup, float UIIndex)
    {
        if (UIIndex >= Mathf.Pow(10, UIGroup.transform.childCount))
        {
            UIIndex = Mathf.Pow(10, UIGroup.transform.childCount) - 1;
        }

        for (int i = 0; i < UIGroup.transform.childCount; i++)
        {
            int index = UIGroup.transform.childCount - i - 1;
            UIGroup.transform.GetChild(index).GetComponent<SpriteRenderer>().sprite =
                NumSpr[(int)((UIIndex / Mathf.Pow(10, i)) % 10)];
        }
    }
}
