/*
 * Runs the quiz battle: a shuffled list of 400 question indices is played one topic at a time, and
 * each right answer damages a monster, while a wrong answer or a timeout ends the run. Update
 * drives every sequence from countdown timers: winTimer with winOrder, loseTimer with loseOrder,
 * and skillTimer with skillOrder, each stepping one stage per frame at fixed thresholds. Update
 * also runs the question voice and card reveal (questTimer, voiceCount), the entrance slides and
 * the HP bar easing. The shared state is topic, score, Timer, CanAnswer, the monster HP values and
 * the questVoice slots. Every few topics the controller hands off to the spin controller and
 * disables itself; rollKeep keeps the run intact on return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Debug = UnityEngine.Debug;

public class KP_GamePlayController : MonoBehaviour
{
    public KP_MainData mainData;

    /// <summary>
    /// 現在題目編號
    /// </summary>
    public int topic = 1;
    /// <summary>
    /// 魔法卡張數
    /// </summary>
    public int[] SkillCard = new int[3];

    /// <summary>
    /// Filled by SetCharactorVoice from the chosen character; only indices 0 and 1 are picked for a
    /// win voice.
    /// </summary>
    private AudioClip[] ac_p_win = new AudioClip[2];
    private AudioClip[] ac_p_attack = new AudioClip[3];
    /// <summary>
    /// 怪物最大血量
    /// </summary>
    private float monsterHPMax = 10;

    [SerializeField]
    private List<int> questName = new List<int>();
    /// <summary>
    /// Filled in Awake from the book holder in its order; questName holds indices into this list.
    /// </summary>
    public QuestsList Quests;
    public KP_BookHolder quests;
    UnityWebRequest UWR;
    /// <summary>
    /// 每幾回合一次轉盤
    /// </summary>
    [Header("每幾回合一次轉盤")]
    public int rollTurn = 10;
    public KP_LuckySpinController spinController;
    /// <summary>
    /// Set just before handing off to the spin controller, so that the next OnEnable resumes the
    /// run instead of resetting it.
    /// </summary>
    private bool rollKeep;

    [System.Serializable]
    public class QuestsList
    {
        public List<KP_Quest> QList = new List<KP_Quest>();
    }

    public bool CanAnswer;
    public bool CanUseSkill;
    /// <summary>
    /// 玩家得分
    /// </summary>
    public int score;

    /// <summary>
    /// 題目編號顯示面板
    /// </summary>
    public ImageNumber d_topic;
    /// <summary>
    /// 得分顯示面板
    /// </summary>
    public ImageNumber d_score;
    /// <summary>
    /// 時間剩餘顯示面板
    /// </summary>
    public ImageNumber d_sec;
    /// <summary>
    /// 魔法卡張數顯示
    /// </summary>
    public ImageNumber d_c_p, d_c_c, d_c_t;
    /// <summary>
    /// 題目圖片區塊
    /// </summary>
    public SpriteRenderer sp_quest;
    /// <summary>
    /// 題目類型
    /// </summary>
    public KP_QuestType sp_type;
    #region ScoreBoard
    /// <summary>
    /// 玩家名稱輸入區
    /// </summary>
    public TMP_InputField playerName;

    #endregion
    #region Player
    /// <summary>
    /// 玩家控制器
    /// </summary>
    public KP_Player PlayerController;
    /// <summary>
    /// 玩家語音物件
    /// </summary>
    public AudioSource PlayerVoice;
    /// <summary>
    /// 玩家受傷語音
    /// </summary>
    private AudioClip ac_p_hited;
    /// <summary>
    /// 玩家輸掉語音
    /// </summary>
    private AudioClip ac_p_lose;
    /// <summary>
    /// 玩家答對提示
    /// </summary>
    public GameObject ac_bingo;
    /// <summary>
    /// 玩家答錯提示
    /// </summary>
    public GameObject ac_no;
    #endregion
    #region Monster
    /// <summary>
    /// 怪物控制器
    /// </summary>
    public KP_Monster MonsterController;


    /// <summary>
    /// 怪物血條消減計時器
    /// </summary>
    private float HPBarTimer;
    /// <summary>
    /// 怪物血條框
    /// </summary>
    public GameObject monsterHPBase;
    /// <summary>
    /// 怪物血條條
    /// </summary>
    public SpriteRenderer monsterHPBar;
    public SpriteRenderer monsterHPBarRed;
    public Transform monsterHPPosition;
    /// <summary>
    /// 怪物血條量
    /// </summary>
    private float monsterHP;
    /// <summary>
    /// HP before the latest hit; the HP bar animation eases from this value down to monsterHP.
    /// </summary>
    private float monsterHPsave;
    #endregion
    #region 答題區塊
    /// <summary>
    /// 答題卡片控制器
    /// </summary>
    public KP_Windowmove[] QAwindows;
    /// <summary>
    /// 答題卡物件區塊
    /// </summary>
    public GameObject[] AnswerWindow;
    /// <summary>
    /// 三個答案
    /// </summary>
    public TextMeshPro AnswerLabel1, AnswerLabel2, AnswerLabel3;
    /// <summary>
    /// 題目文字區塊
    /// </summary>
    public TextMeshPro QuestionText;
    #endregion
    #region 各種聲音物件
    /// <summary>
    /// 玩家攻擊音效
    /// </summary>
    public GameObject PlayerAttackSE;
    /// <summary>
    /// 魔王攻擊音效
    /// </summary>
    public GameObject MonsterAttackSE;
    /// <summary>
    /// 打魔王音效1
    /// </summary>
    public GameObject Hurt1SE;
    /// <summary>
    /// 打魔王音效2
    /// </summary>
    public GameObject Hurt2SE;
    /// <summary>
    /// 打魔王音效3
    /// </summary>
    public GameObject Hurt3SE;
    /// <summary>
    /// 打死魔王音效
    /// </summary>
    public GameObject winSE;
    /// <summary>
    /// 被魔王打音效
    /// </summary>
    public GameObject loseSE;
    /// <summary>
    /// 作弊音效
    /// </summary>
    public GameObject cheatSE;
    /// <summary>
    /// 開始遊戲音效
    /// </summary>
    public GameObject startSE;
    /// <summary>
    /// 拿新卡片音效
    /// </summary>
    public GameObject getRollSE;


    #endregion

    #region BGM
    public AudioSource BGMPlayer;
    public AudioClip[] BGM;
    #endregion
    #region Explain區塊
    /// <summary>
    /// Explain物件
    /// </summary>
    public GameObject Explain;
    /// <summary>
    /// Explain圖片
    /// </summary>
    public SpriteRenderer e_image;
    /// <summary>
    /// Explain問題
    /// </summary>
    public TextMeshPro e_q;
    /// <summary>
    /// Explain答案
    /// </summary>
    public TextMeshPro e_a;
    /// <summary>
    /// Explain語音
    /// </summary>
    public AudioSource e_voice;
    #endregion

    /// <summary>
    /// 答案編號
    /// </summary>
    public int answer;

    public GameObject skipWindow;
    /// <summary>
    /// While above zero, counts down to the next question voice and card reveal.
    /// </summary>
    private float questTimer;
    private float Timer;
    private float PlayerDieTimer;
    /// <summary>
    /// Counts down from 5 for a won round; winOrder records which stage has already fired, and 99
    /// marks the spin branch.
    /// </summary>
    private float winTimer;
    private float loseTimer;
    private int winOrder;
    private int loseOrder;
    private AudioSource audioPlayer;
    public KP_SelectCharacterControl select;
    private int voiceCount;
    public GameObject rollImage;
    private float playerComeTimer;
    private float enemyComeTimer;
    public Transform playerComeStart;
    public Transform playerComeEnd;
    public Transform enemyComeStart;
    public Transform enemyComeEnd;
    public Transform[] questReady;
    public Transform[] questPlay;
    public GameObject ShowScoreDisplay;
    public ImageNumber s_quest;
    public ImageNumber s_score;
    /// <summary>
    /// Set by the add-time card so that answer scoring ignores the 30 granted seconds.
    /// </summary>
    private bool addTimeFlag;

    /// <summary>
    /// Copies the book's quests into Quests.QList, so list positions follow the book's order.
    /// </summary>
    private void Awake()
    {
        foreach (KP_Quest Q in quests.quests)
        {
            Quests.QList.Add(Q);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        audioPlayer = GetComponent<AudioSource>();
    }
    void OnEnable()
    {
        // A fresh enable resets the whole run; a re-enable after the spin only clears rollKeep,
        // keeping topic, score and monster.
        if (!rollKeep)
        {
            for (int i = 0; i < mainData.CharactorList.charactor.Count; i++)
            {
                if (i == mainData.PlayerType)
                {
                    foreach (var child in PlayerController.GetComponentsInChildren<Transform>(true))
                        child.gameObject.layer = 0;
                }
                else
                {
                    foreach (var child in PlayerController.GetComponentsInChildren<Transform>(true))
                        child.gameObject.layer = 0;
                }
            }
            // Shuffles the questions and restarts at topic 1, which also loads the first question
            // and spawns a monster.
            QuestReset();
            rollImage.transform.localScale = new Vector3(0, 0, 1);
            ExWindow(false);
            ShowScoreDisplay.SetActive(false);
            PlayerDieTimer = 0;
            winTimer = 0;
            winOrder = 0;
            loseTimer = 0;
            loseOrder = 0;
            HPBarTimer = 0;
            playerComeTimer = 0.5f;
            enemyComeTimer = 0.5f;
            skipWindow.SetActive(false);
            skillCardEffect.gameObject.SetActive(false);
            PlayerController.moveLayer(0);
            Instantiate(startSE);
        }
        else
        {
            rollKeep = false;
        }
        // A BGM clip is picked at random on every enable, including the return from the spin.
        RandomBGM();
    }
    // Update is called once per frame
    void Update()
    {
        // Keeps the HP bar frame 4.5 units above whichever monster is current.
        if (MonsterController.nowMonster != null)
        {
            monsterHPBase.transform.position = new Vector3(MonsterController.nowMonster.transform.position.x, MonsterController.nowMonster.transform.position.y + 4.5f, -1f);
        }

        // The answer clock only runs while answering is allowed, so it pauses during voices,
        // skills and result sequences; running out records the run and starts the same 8-second
        // lose sequence as a wrong answer.
        if (Timer > 0 && CanAnswer)
        {
            Timer -= Time.deltaTime;
            UpdateTimeDisplay();
            if (Timer <= 0)
            {
                AddRankData();
                CanAnswer = false;
                CanUseSkill = false;
                loseTimer = 8;
                loseOrder = 0;
            }
        }
        if (PlayerDieTimer > 0)
        {
            PlayerDieTimer -= Time.deltaTime;
            if (PlayerDieTimer < 0)
            {
                PlayerDieTimer = 0;
            }
        }

        // Reveal sequence: each time questTimer reaches zero the next voice plays with its card,
        // until all four have played.
        if (questTimer > 0)
        {
            skipWindow.SetActive(true);
            questTimer -= Time.deltaTime;
            if (questTimer < 0)
            {
                questTimer = 0;
            }
            if (questTimer == 0)
            {
                // Slots 0 to 3 are the question and the three answer voices in display order; slot
                // 4 is saved for the explanation.
                if (voiceCount < 4)
                {
                    SequentialPlayQuestVoice();
                    // voiceCount was just incremented, so voiceCount - 1 is the clip that started.
                    // The next step waits for its length plus 0.5 seconds; a clip still loading or
                    // failed is null here and counts as no length.
                    questTimer = (questVoice[voiceCount - 1] != null ? questVoice[voiceCount - 1].length : 0f) + 0.5f;
                }
                else if (voiceCount == 4)
                {
                    // PlayQuest left CanAnswer false, so this toggle turns answering on;
                    // questTimer stays at zero, so this runs once.
                    ChangeCanAnswer();
                    skipWindow.SetActive(false);
                }
            }
        }
        // The else-if chain fires at most one stage per frame, and each stage needs both its time
        // threshold and the previous winOrder.
        if (winTimer > 0)
        {
            winTimer -= Time.deltaTime;
            if (winTimer < 0)
            {
                winTimer = 0;
            }
            // Stage 0: cards retreat, the player attacks and the monster loses 1 HP.
            if (winTimer <= 4f && winOrder == 0)
            {
                WindowsMoveToReady();
                WinTheQuest();
                winOrder++;
            }
            else if (winTimer <= 3.8f && winOrder == 1)
            {
                Instantiate(PlayerAttackSE);
                winOrder++;
                // Adding 0.2 s delays the following stages, which makes the gap to the 3.1 stage
                // 0.9 s instead of 0.7 s.
                winTimer += 0.2f;
            }
            else if (winTimer <= 3.1f && winOrder == 2)
            {
                WinTheQuestSec();
                // Preloads the next question while the hit plays; LoadNextData(0) reads
                // questName[topic], which is the next topic's question because topic t shows
                // questName[t-1].
                if (topic < 400)
                {
                    LoadNextData(0);
                }
                winOrder++;
            }
            else if (winTimer <= 3f && winOrder == 3)
            {
                Instantiate(Hurt2SE);
                winOrder++;
            }
            else if (winTimer <= 2.5f && winOrder == 4)
            {
                // Starts the 1.25 s HP bar animation; a monster at 0 HP dies here and its kill
                // score is added.
                HPBarTimer = 1.25f;
                if (monsterHP <= 0)
                {
                    MonsterController.MonsterDie();
                    score += MonsterController.GetKillScore();
                }
                winOrder++;
            }
            else if (winTimer <= 1f && winOrder == 5)
            {
                // On a kill the sequence is stretched by the win voice's length, and the new
                // monster stays off-screen for that time.
                if (monsterHP <= 0)
                {
                    Instantiate(winSE);
                    int randomVoice = Random.Range(0, 2);
                    PlayerVoicePlay(ac_p_win[randomVoice]);//打死怪物的語音
                    winTimer += ac_p_win[randomVoice].length;
                    if (topic <= questName.Count)
                    {
                        RespawnEnemy();
                    }
                    enemyComeTimer = ac_p_win[randomVoice].length;
                    UpdateDisplay();
                }
                else if (topic % 50 == 40)
                {
                    // A surviving monster is still replaced when the topic is 40 past a multiple
                    // of 50, e.g. topics 40, 90 or 140, and RespawnEnemy then spawns a boss.
                    enemyComeTimer = 1f;
                    RespawnEnemy();
                }
                else
                {
                    MonsterController.SetMonsterAnimate("Idle");
                }
                winOrder++;
            }
            else if (winTimer <= 0.5f && winOrder == 6)
            {
                skipWindow.SetActive(false);
                // Stage 6 ends the run after the last question, goes to the spin every rollTurn
                // topics, or else advances to the next question.
                if (topic >= questName.Count)
                {
                    topic++;
                    winOrder++;
                    AddRankData();
                    ShowTheScore();
                }
                else if (topic % rollTurn == 0)
                {
                    // With rollTurn 10, topic 20 gives 20 % 10 == 0; the added 2.5 s leaves time
                    // to grow the spin icon before GotoRoll fires at 0.5 s.
                    winTimer += 2.5f;
                    Instantiate(getRollSE);
                    winOrder = 99;
                }
                else
                {
                    nextQuest();
                    winOrder++;
                }
                //如果完成rollTurn回合，那就進行轉盤操作
            }
            else if (winTimer <= 0.5f && winOrder == 99)
            {
                GotoRoll();
                winOrder++;
            }
            // Between 2.25 s and 1.75 s the spin icon scale grows linearly from 0 to 0.8, because
            // (2.25 - 1.75) * 1.6 = 0.8.
            if (winOrder == 99 && winTimer < 2.25f && winTimer >= 1.75f)
            {
                //轉盤圖示放大
                rollImage.transform.localScale = new Vector3((2.25f - winTimer) * 0.8f * 2, (2.25f - winTimer) * 0.8f * 2, 1);
            }
        }

        // Lose sequence from 8 s: cards retreat, then the monster attack, the player hit and the
        // sounds, and finally the explanation panel below 1 s.
        if (loseTimer > 0)
        {
            loseTimer -= Time.deltaTime;
            if (loseTimer < 0)
            {
                loseTimer = 0;
            }
            if (loseTimer <= 7f && loseOrder == 0)
            {
                WindowsMoveToReady();
                AnswerLose();
                loseOrder++;
            }
            else if (loseTimer <= 6.6f && loseOrder == 1)
            {
                Instantiate(MonsterAttackSE);
                loseOrder++;
            }
            else if (loseTimer <= 6.2f && loseOrder == 2)
            {
                StartCoroutine(AnswerLoseSec());
                PlayerVoicePlay(ac_p_lose);
                loseOrder++;
            }
            else if (loseTimer <= 6f && loseOrder == 3)
            {
                Instantiate(Hurt1SE);
                loseOrder++;
            }
            else if (loseTimer <= 4.5f && loseOrder == 4)
            {
                Instantiate(loseSE);
                loseOrder++;
            }
            else if (loseTimer < 1f && loseOrder == 5)
            {
                LoseDisport();
                loseOrder++;
            }
        }

        // The skill effect applies at 1 s and the skill ends at 0 s; skillOrder starts at 99, so
        // nothing fires until UseSkill resets it.
        if (skillTimer > 0)
        {
            skillTimer -= Time.deltaTime;
            if (skillTimer <= 1f && skillOrder == 0)
            {
                skillContent();
                skillOrder++;
            }
            else if (skillTimer <= 0f && skillOrder == 1)
            {
                skillTimer = 0f;
                skillOrder++;
                UseSkillEnd();
            }
        }
        if (playerComeTimer > 0)
        {
            playerComeTimer -= Time.deltaTime;
            if (playerComeTimer < 0)
            {
                playerComeTimer = 0;
            }
            // The lerp factor is 1 - 2 * timer, so a 0.5 s timer slides the player from start to
            // end, e.g. 0.25 s left places it halfway.
            PlayerController.transform.position = Vector3.Lerp(playerComeStart.position, playerComeEnd.position, 1f - playerComeTimer * 2);
        }
        if (enemyComeTimer > 0)
        {
            enemyComeTimer -= Time.deltaTime;
            if (enemyComeTimer < 0)
            {
                enemyComeTimer = 0;
            }
            // Movement only starts in the last 0.5 s, so a longer timer keeps the new monster
            // parked at enemyComeStart, where RespawnEnemy placed it.
            if (enemyComeTimer < 0.5f)
            {
                MonsterController.nowMonster.transform.position = Vector3.Lerp(enemyComeStart.position, enemyComeEnd.position, 1f - enemyComeTimer * 2);
            }
        }
        // Bar width is 15.49 times the HP fraction, and x is shifted by 1.549 times the missing
        // fraction, so the bar shrinks from one side.
        if (HPBarTimer > 0)
        {
            HPBarTimer -= Time.deltaTime;
            if (HPBarTimer < 0)
            {
                HPBarTimer = 0;
            }
            // The red bar holds the old HP until 0.8 s remain and then eases to the new HP; e.g.
            // saved 10, HP 9, max 10 at 0.4 s gives (1 * 0.5 + 9) / 10 = 0.95 of full width.
            if (HPBarTimer < 0.8f)
            {
                monsterHPBarRed.size = new Vector2((15.49f) * ((monsterHPsave - monsterHP) * HPBarTimer * 1.25f + monsterHP) / monsterHPMax, monsterHPBarRed.size.y);
                monsterHPBarRed.transform.position = new Vector3(monsterHPPosition.position.x + 1.549f * (1f - (((monsterHPsave - monsterHP) * HPBarTimer * 1.25f + monsterHP) / monsterHPMax)), monsterHPPosition.position.y, -1.5f);
            }
            else
            {
                monsterHPBarRed.size = new Vector2((15.49f) * monsterHPsave / monsterHPMax, monsterHPBarRed.size.y);
                monsterHPBarRed.transform.position = new Vector3(monsterHPPosition.position.x + 1.549f * (1f - (monsterHPsave / monsterHPMax)), monsterHPPosition.position.y, -1.5f);
            }
            // The main bar eases from the old HP to the new HP during the first 0.25 s (factor
            // (timer - 1) * 4 goes from 1 to 0), ahead of the red bar.
            if (HPBarTimer > 1)
            {
                monsterHPBar.size = new Vector2((15.49f) * ((monsterHPsave - monsterHP) * ((HPBarTimer - 1) * 4) + monsterHP) / monsterHPMax, monsterHPBarRed.size.y);
                monsterHPBar.transform.position = new Vector3(monsterHPPosition.position.x + 1.549f * (1f - (((monsterHPsave - monsterHP) * ((HPBarTimer - 1) * 4) + monsterHP) / monsterHPMax)), monsterHPPosition.position.y, -2);
            }
            else
            {
                monsterHPBar.size = new Vector2((15.49f) * monsterHP / monsterHPMax, monsterHPBar.size.y);
                monsterHPBar.transform.position = new Vector3(monsterHPPosition.position.x + 1.549f * (1f - (monsterHP / monsterHPMax)), monsterHPPosition.position.y, -2);
            }
        }
    }
    #region 更新全域資料
    /// <summary>
    /// 計時器更新顯示
    /// </summary>
    private void UpdateTimeDisplay()
    {
        d_sec.ValueOverride((int)Timer);
    }
    /// <summary>
    /// 怪物血條更新顯示
    /// </summary>
    private void UpdateMonsterHPLine()
    {
        // Snaps the main bar to the current HP without animation.
        monsterHPBar.size = new Vector2((15.49f) * monsterHP / monsterHPMax, monsterHPBar.size.y);
        monsterHPBar.transform.position = new Vector3(monsterHPPosition.position.x + 1.549f * (1f - (monsterHP / monsterHPMax)), monsterHPPosition.position.y, -2);
    }
    #endregion
    #region 劇本與題目資料
    /// <summary>
    /// 讀取下一個題目
    /// </summary>
    /// <param name="plus"></param>
    private void LoadNextData(int plus)
    {
        // plus lets RestartTheGame load topic 1 from questName[0]; the win sequence passes 0 to
        // preload the next topic.
        int topics = topic + plus;
        // The quest name's character at index 2 and its two characters at indices 4 to 5 are
        // parsed as numbers, e.g. '3' and "07" give type 3 and picture 7; a non-digit there makes
        // int.Parse throw.
        int qUsingType = int.Parse(Quests.QList[questName[topics]].name.Substring(2, 1));
        int qPicNum = int.Parse(Quests.QList[questName[topics]].name.Substring(4, 2));
        for (int i = 0; i < 3; i++)//先把答案區塊顏色變色
        {
            ansBtn[i].sr.sprite = ansBtn[i].image_normal;
        }
        QuestionText.text = Quests.QList[questName[topics]].quest;
        // The correct answer's position is random; answerTheQuest compares the pressed button's
        // Index with this value.
        answer = Random.Range(0, 3);
        e_q.text = Quests.QList[questName[topics]].quest;
        e_a.text = Quests.QList[questName[topics]].illustrate;
        // The fourth argument is the questVoice slot: slot 0 holds the question voice and slot 4
        // the explanation voice.
        StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 0, 0));
        StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 4, 4));
        // Answer voice files are numbered 1 for the correct answer and 2 and 3 for the others;
        // each is stored in the slot of the label showing it, e.g. answer 2 puts file 2 in slot 1,
        // file 3 in slot 2 and file 1 in slot 3.
        switch (answer)
        {
            case 0:
                AnswerLabel1.text = Quests.QList[questName[topics]].answer;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 1, 1));
                AnswerLabel2.text = Quests.QList[questName[topics]].select2;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 2, 2));
                AnswerLabel3.text = Quests.QList[questName[topics]].select3;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 3, 3));
                break;
            case 1:
                AnswerLabel1.text = Quests.QList[questName[topics]].select2;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 2, 1));
                AnswerLabel2.text = Quests.QList[questName[topics]].answer;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 1, 2));
                AnswerLabel3.text = Quests.QList[questName[topics]].select3;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 3, 3));
                break;
            case 2:
                AnswerLabel1.text = Quests.QList[questName[topics]].select2;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 2, 1));
                AnswerLabel2.text = Quests.QList[questName[topics]].select3;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 3, 2));
                AnswerLabel3.text = Quests.QList[questName[topics]].answer;
                StartCoroutine(DownloadQuestVoice(qUsingType, qPicNum, 1, 3));
                break;
        }
        sp_type.setTypeSprite(qUsingType - 1);
        StartCoroutine(ChangeQImage(qUsingType, qPicNum));
    }
    /// <summary>
    /// 答題展開開啟時間計時器
    /// </summary>
    private void PlayQuest()
    {
        for (int i = 0; i < QAwindows.Length; i++)
        {
            QAwindows[i].transform.position = questReady[i].position;
        }
        addTimeFlag = false;
        CanAnswer = false;
        Timer = mainData.p_sec;
        skipWindow.SetActive(true);
        UpdateDisplay();
        voiceCount = 0;
        questTimer = 0.5f;
        if (topic == 1)
        {
            questTimer = 1.5f;
        }
    }


    /// <summary>
    /// 下載並更換題目圖片
    /// </summary>
    /// <param name="type"></param>
    /// <param name="qNum"></param>
    /// <returns></returns>
    IEnumerator ChangeQImage(int type, int qNum)
    {
        // The picture number is zero-padded to four digits, e.g. type 3, picture 7 gives
        // QPic_3_0007.png.
        string url = "Assets/Images/KnowledgePlayer/quest/" + type + "/QPic_" + type + "_" + qNum.ToString().PadLeft(4, '0') + ".png";
        AsyncOperationHandle<Sprite> dl = Addressables.LoadAssetAsync<Sprite>(url);
        yield return dl;
        sp_quest.sprite = dl.Result;
        e_image.sprite = dl.Result;
    }

    /// <summary>
    /// 下載遊戲語音
    /// </summary>
    /// <param name="type">題卡大類</param>
    /// <param name="qNum">題型類別</param>
    /// <param name="num">類別</param>
    /// <param name="save">暫存編號</param>
    /// <returns></returns>
    IEnumerator DownloadQuestVoice(int type, int qNum, int num, int save)
    {
        // The slot is cleared first, so a voice played before its load completes is null and the
        // reveal step treats it as zero length; audio numbers are padded to two digits, e.g.
        // kn3q07os01.mp3.
        questVoice[save] = null;
        string url = "Assets/Audio/KnowledgePlayer/quest/kn" + type + "/kn" + type + "q" + qNum.ToString().PadLeft(2, '0') + "os" + num.ToString().PadLeft(2, '0') + ".mp3";
        AsyncOperationHandle<AudioClip> dl = Addressables.LoadAssetAsync<AudioClip>(url);
        yield return dl;
        questVoice[save] = dl.Result;
    }
    /// <summary>
    /// 語音與答題卡出現
    /// </summary>
    private void SequentialPlayQuestVoice()
    {
        // Plays the clip and moves card voiceCount into view together; this requires at least four
        // QAwindows, questReady and questPlay entries.
        audioPlayer.clip = questVoice[voiceCount];
        audioPlayer.Play();
        QAwindows[voiceCount].MoveWindow(questReady[voiceCount], questPlay[voiceCount]);
        voiceCount++;
    }
    /// <summary>
    /// 跳過題目產生題目時間按鈕(Button)
    /// </summary>
    public void skipQuestVoice()
    {
        // Dropping the timer to 0.01 makes the next reveal step fire on the next frame; the check
        // on winOrder 6 leaves the end-of-round stage untouched.
        if (winOrder != 6)
        {
            questTimer = 0.01f;
        }
    }
    /// <summary>
    /// 轉換作答啟用狀態
    /// </summary>
    private void ChangeCanAnswer()
    {
        // Because this is a toggle, each call flips answering, so it depends on CanAnswer being
        // false beforehand.
        CanAnswer = !CanAnswer;
        CanUseSkill = true;
    }
    /// <summary>
    /// 更新顯示項目
    /// </summary>
    private void UpdateDisplay()
    {
        d_topic.ValueOverride(topic);
        d_score.ValueOverride(score);
        UpdateTimeDisplay();
        d_c_p.ValueOverride(SkillCard[0]);
        d_c_c.ValueOverride(SkillCard[1]);
        d_c_t.ValueOverride(SkillCard[2]);
    }
    #endregion
    /// <summary>
    /// 跳到下一題
    /// </summary>
    public void nextQuest()
    {
        topic++;
        // Ends the run by recording the rank and showing the score once the topic passes the
        // number of loaded quests.
        if (topic <= Quests.QList.Count)
        {
            questTimer = 0;
            UpdateDisplay();
            PlayQuest();
        }
        else
        {
            AddRankData();
            ShowTheScore();
        }
    }
    /// <summary>
    /// 玩家解答
    /// </summary>
    /// <param name="p_answer">按下的按鈕參考</param>
    public void answerTheQuest(KP_AnswerButton p_answer)
    {
        CanAnswer = false;
        CanUseSkill = false;
        // Score is topic * 100 + whole seconds left * 50 * scoreFix + 1000, e.g. topic 3 with 12 s
        // left and scoreFix 1 gives 300 + 600 + 1000 = 1900.
        if ((p_answer).Index == answer)
        {
            Instantiate(ac_bingo);
            if (addTimeFlag)
            {
                // With the 30-second card used, 30 s are taken off before scoring, clamped to
                // 0..p_sec, e.g. 40 s left counts as 10.
                int tempsec = Mathf.Clamp((int)Timer - 30, 0, mainData.p_sec);
                score += topic * 100 + (int)(tempsec * 50 * scoreFix) + 1000;
            }
            else
            {
                score += topic * 100 + (int)((int)Timer * 50 * scoreFix) + 1000;
            }
            p_answer.a_o.SetActive(true);
            winTimer = 5;
            winOrder = 0;
        }
        else
        {
            AddRankData();
            Instantiate(ac_no);
            loseTimer = 8;
            loseOrder = 0;
            p_answer.a_x.SetActive(true);
        }
    }
    /// <summary>
    /// 答題卡片回到預備位置
    /// </summary>
    private void WindowsMoveToReady()
    {
        for (int i = 0; i < QAwindows.Length; i++)
        {
            QAwindows[i].MoveWindow(questPlay[i], questReady[i]);
        }
    }
    /// <summary>
    /// 玩家獲勝區塊
    /// </summary>
    private void WinTheQuest()
    {
        // Stores the pre-hit HP for the bar animation before taking 1 HP per right answer.
        int randomVoice = Random.Range(0, 2);
        PlayerVoicePlay(ac_p_attack[randomVoice]);//攻擊怪物的語音
        monsterHPsave = monsterHP;
        monsterHP -= 1;
        UpdateDisplay();
        PlayerController.SetPlayerAnimate("Attack");
        //玩家攻擊動畫
    }
    private void WinTheQuestSec()
    {
        MonsterController.SetMonsterAnimate("Hited");
    }
    /// <summary>
    /// 前往輪盤
    /// </summary>
    private void GotoRoll()
    {
        // Deactivating this object stops Update, so all sequences pause until it is enabled again.
        rollKeep = true;
        rollImage.transform.localScale = new Vector3(0, 0, 1);
        spinController.gameObject.SetActive(true);
        spinController.GetComponent<AudioSource>().Play();
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// 顯示解說並播放解說語音
    /// </summary>
    private void LoseDisport()
    {
        ExWindow(true);
        e_voice.clip = questVoice[4];
        e_voice.Play();
    }
    /// <summary>
    /// 讓怪物進場(勝利時)
    /// </summary>
    private void RespawnEnemy()
    {
        // Same topic rule as in the win sequence: topic 40 past a multiple of 50 spawns a boss;
        // the respawn call's return value becomes the new max HP.
        if (topic % 50 == 40)
        {
            monsterHPMax = MonsterController.RespawnBOSS();
        }
        else
        {
            monsterHPMax = MonsterController.RespawnMonster();
        }
        MonsterController.nowMonster.transform.position = enemyComeStart.position;
        monsterHP = monsterHPMax;
        // The HP bar is redrawn 0.1 s later rather than now.
        Invoke("UpdateMonsterHPLine", .1f);
    }
    /// <summary>
    /// 玩家答錯
    /// </summary>
    private void AnswerLose()
    {
        ///怪物攻擊動畫
        MonsterController.SetMonsterAnimate("Attack");
    }
    /// <summary>
    /// 動畫音效
    /// </summary>
    /// <returns></returns>
    private IEnumerator AnswerLoseSec()
    {
        PlayerVoicePlay(ac_p_hited);
        PlayerController.SetPlayerAnimate("Hited");
        // The hit coroutine waits 2.5 s before moving the player to layer 7.
        PlayerDieTimer = 2.2f;
        yield return new WaitForSeconds(2.5f);
        PlayerController.moveLayer(7);
    }
    #region 遊戲流程
    /// <summary>
    /// 重新開始
    /// </summary>
    public void RestartTheGame()
    {
        ////怪物被移除物件再重新生成
        topic = 1;
        // topic is 1 here, so -1 loads questName[0].
        LoadNextData(-1);
        PlayQuest();
        UpdateDisplay();
        monsterHPMax = MonsterController.RespawnMonster();
        monsterHP = monsterHPMax;
        UpdateMonsterHPLine();
    }
    #endregion
    #region 角色語音與選擇相關
    /// <summary>
    /// 變更角色語音
    /// </summary>
    /// <param name="main"></param>
    public void SetCharactorVoice(KP_MainData.charactor main)
    {
        for (int i = 0; i < ac_p_attack.Length; i++)
        {
            ac_p_attack[i] = main.ac_attack[i];
        }
        ac_p_lose = main.ac_lose;
        for (int i = 0; i < 2; i++)
        {
            ac_p_win[i] = main.ac_win[i];
        }
        ac_p_hited = main.ac_hited;
        for (int i = 0; i < SkillCard.Length; i++)
        {
            SkillCard[i] = main.skillCard[i];
        }
        UpdateDisplay();
    }
    /// <summary>
    /// 播放玩家語音
    /// </summary>
    /// <param name="audioClip"></param>
    private void PlayerVoicePlay(AudioClip audioClip)
    {
        PlayerVoice.clip = audioClip;
        PlayerVoice.Play();
    }
    #endregion
    #region 遊戲地城建立
    /// <summary>
    /// 重新排列遊戲題目
    /// </summary>
    public void QuestReset()
    {
        topic = 0;
        score = 0;
        questName.Clear();
        // Builds the indices 0 to 399 and swaps each position with a random one; Quests.QList must
        // hold at least 400 quests for LoadNextData to index it.
        for (int i = 0; i < 400; i++)
        {
            questName.Add(i);
        }
        for (int i = 0; i < 400; i++)
        {
            int temp = 0;
            int randomIndex = Random.Range(0, 400);
            temp = questName[i];
            questName[i] = questName[randomIndex];
            questName[randomIndex] = temp;
        }
        RestartTheGame();
    }
    #endregion

    #region 魔法卡區塊
    private AudioClip[] questVoice = new AudioClip[5];
    /// <summary>
    /// 魔法牌效果顯示
    /// </summary>
    public SpriteRenderer skillCardEffect;
    /// <summary>
    /// 魔法牌效果圖片參考
    /// </summary>
    public Sprite[] skillCardImage;

    private float skillTimer;
    private int useingSkill;
    private int skillOrder = 99;
    /// <summary>
    /// 魔法牌音效
    /// </summary>
    public GameObject[] skillSE;
    /// <summary>
    /// 使用魔法牌
    /// </summary>
    /// <param name="skill"></param>
    public void UseSkill(int skill)
    {
        // A card is only used if one is left; answering and further cards are blocked until
        // UseSkillEnd.
        if (SkillCard[skill] > 0)
        {
            useingSkill = skill;
            skillCardEffect.gameObject.SetActive(true);
            skillCardEffect.sprite = skillCardImage[useingSkill];
            skillTimer = 2;
            skillOrder = 0;
            CanAnswer = false;
            CanUseSkill = false;
            skillCardEffect.GetComponent<EffectController>().PlaySlip();
            Instantiate(skillSE[skill]);
            // Card 0 lights the correct answer's button at once; skillContent later starts the win
            // sequence.
            if (skill == 0)
            {
                ansBtn[answer].sr.sprite = ansBtn[answer].image_light;
            }
        }
    }
    /// <summary>
    /// 魔法牌使用效果
    /// </summary>
    private void skillContent()
    {

        if (SkillCard[useingSkill] > 0)
        {
            switch (useingSkill)
            {
                case 0:
                    // Card 0 starts the win sequence without going through answerTheQuest, so no
                    // answer score is added for this question.
                    winTimer = 5;
                    winOrder = 0;
                    break;
                case 1:
                    int k;
                    do
                    {
                        k = Random.Range(0, 3);
                    } while (k == answer);
                    // Hides one random wrong answer; questReady index k + 1 is used because index
                    // 0 belongs to the question card.
                    AnswerWindow[k].transform.position = questReady[k + 1].position;
                    break;
                case 2:
                    // Card 2 adds 30 s, and addTimeFlag removes them again when the answer is
                    // scored.
                    Timer += 30;
                    addTimeFlag = true;
                    break;
            }
            SkillCard[useingSkill]--;
            UpdateDisplay();
        }
    }
    /// <summary>
    /// 魔法牌使用結束
    /// </summary>
    private void UseSkillEnd()
    {
        // Card 0 leaves answering off, because its win sequence is already running.
        if (useingSkill != 0)
        {
            CanAnswer = true;
        }
        skillCardEffect.gameObject.SetActive(false);
    }
    #endregion
    #region 排行榜相關
    /// <summary>
    /// 顯示分數
    /// </summary>
    public void ShowTheScore()
    {
        e_voice.Stop();
        ExWindow(false);
        ShowScoreDisplay.SetActive(true);
        // Shows topic - 1, the number of questions answered before the run ended.
        s_quest.ValueOverride(topic - 1);
        s_score.ValueOverride(score);
        StartCoroutine(ShowTheScoreDownload());
    }
    IEnumerator ShowTheScoreDownload()
    {
        yield return new AsyncOperation();
        mainData.GetServerRankData();
    }
    /// <summary>
    /// 新增遊戲結果資料
    /// </summary>
    public void AddRankData()
    {
        var insert = new RankData();
        // Caps the score at 99999999 before it is stored.
        if (score>99999999)
        {
            score = 99999999;
        }
        insert.score = score;
        insert.questCount = topic - 1;
        insert.useCharactor = select.nowselect;
        // The rank name is limited to 7 characters; the record is added locally, marked as this
        // run's entry and sent through DataUpdateDownload.
        if (MainData.GetNowUserName().Length > 7)
        {
            insert.name = MainData.GetNowUserName().Substring(0, 7);
        }
        else
        {
            insert.name = MainData.GetNowUserName();
        }
        insert.highlight = true;
        mainData.RankDatas.Add(insert);
        mainData.thisRankData = insert;
        mainData.gameObject.GetComponent<DataUpdateDownload>().RankDataUpdate(insert);
    }
    #endregion
    #region 作弊相關
    public void Cheat()
    {
        CanAnswer = false;
        CanUseSkill = false;
        Instantiate(cheatSE);
        // Same score formula as a right answer but without scoreFix; the game then runs at five
        // times speed.
        score += topic * 100 + (int)Timer * 50 + 1000;
        winTimer = 5;
        winOrder = 0;
        Time.timeScale = 5;
    }
    public void SuperCheat(int ctt)
    {
        CanAnswer = false;
        CanUseSkill = false;
        Instantiate(cheatSE);
        if (ctt > questName.Count)
        {
            ctt = questName.Count;
        }
        // Adds a right-answer score for each topic until topic is a multiple of ctt, capped at the
        // question count, e.g. topic 7 and ctt 10 score topics 7, 8 and 9 and stop at 10.
        while ((topic % ctt) != 0)
        {
            score += topic * 100 + (int)Timer * 50 + 1000;
            topic++;
        }
        winTimer = 5;
        winOrder = 0;
    }
    #endregion
    public void RandomBGM()
    {
        int randomBGM = Random.Range(0, BGM.Length);
        BGMPlayer.clip = BGM[randomBGM];
        BGMPlayer.Play();
    }
    public void ExWindow(bool enable)
    {
        // Shows the explanation by putting every child on layer 0 and hides it with layer 7.
        int layerType = enable ? 0 : 7;

        foreach (var child in Explain.GetComponentsInChildren<Transform>(true))
            child.gameObject.layer = layerType;
    }
    public List<KP_AnswerButton> ansBtn = new List<KP_AnswerButton>();
    public float scoreFix = 1;
}
