/*
 * Shows one dinosaur's introduction and a short picture quiz between card levels, driven by a
 * state machine polled each frame. It waits in IDLE until the DinosaurGame component on the same
 * object enters INTRIDUCE_LEVEL, then sets up the level's pictures and plays the dinosaur's info
 * voice. If the game is not all clear, the quiz button leads to QUIZ, and a right answer leads to
 * ANSWER. After 3 seconds ANSWER hands control back by setting DinosaurGame to CARD_LEVEL. When
 * all is clear the quiz is hidden and control returns once the voice ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//顯示關卡的UI

//顯示各個關卡的功能

public class g240_IntroduceLevel : MonoBehaviour
{
    private DinosaurGame dinosaurGame;
    private g240_Audio Audio;
    //介紹Ani
    public Animator ScenesAni;

    [Header("[Introduce]")]
    //OSBtn
    public GameObject OSBtn;
    public GameObject QuizSceneBtn;

    public SpriteRenderer DinosaurSprRen;
    public Sprite[] DinosaurSpr;
    public SpriteRenderer InfoSprRen;
    public Sprite[] InfoSpr;

    [Header("[Quiz]")]
    public SpriteRenderer QuizSprRen;
    public Sprite[] QuizSpr;
    private int quizIndex;
    /// <summary>
    /// One entry per level from 0 to 5, each holding that level's three quiz pictures.
    /// </summary>
    private List<List<Sprite>> QuizSpr_Group = new List<List<Sprite>>();

    [Header("[Answer]")]
    public SpriteRenderer[] AnswerSprRen;
    public Sprite[] AnswerSpr;
    /// <summary>
    /// Per level and per quiz, the three answer pictures; index 0 of each triple is placed on
    /// AnswerSprRen[0].
    /// </summary>
    private List<List<List<Sprite>>> AnswerSpr_Group = new List<List<List<Sprite>>>();

    /// <summary>
    /// Seconds spent in ANSWER; reset when it reaches 3.
    /// </summary>
    private float answerTimder;

    //遊戲狀態
    enum GameStatus
    {
        IDLE,
        INTRODUCE,
        QUIZ,
        ANSWER,
        INTRODUCE_VIEW,
    }
    private GameStatus status = GameStatus.IDLE;

    void Start()
    {
        dinosaurGame = GetComponent<DinosaurGame>();
        Audio = GetComponent<g240_Audio>();

        GetStartComponent();
    }

    void Update()
    {
        GameLoop();
    }

    void GameLoop()
    {
        switch (status)
        {
            case (GameStatus.IDLE):
                if(dinosaurGame.status == DinosaurGame.GameStatus.INTRIDUCE_LEVEL)
                {
                    ResetLevel();
                    Introduce();

                    if (!dinosaurGame.isAllClear)
                    {
                        OSBtn.SetActive(true);
                        QuizSceneBtn.GetComponent<SpriteRenderer>().enabled = true;
                        QuizSceneBtn.GetComponent<BoxCollider2D>().enabled = true;

                        status = GameStatus.INTRODUCE;
                    }
                    else
                    {
                        OSBtn.SetActive(false);
                        QuizSceneBtn.GetComponent<SpriteRenderer>().enabled = false;
                        QuizSceneBtn.GetComponent<BoxCollider2D>().enabled = false;

                        status = GameStatus.INTRODUCE_VIEW;
                    }
                }

                break;

            case (GameStatus.ANSWER):

                answerTimder += Time.deltaTime;
                if(answerTimder >= 3)
                {
                    answerTimder = 0;

                    ScenesAni.Play("Idle_0");
                    status = GameStatus.IDLE;
                    dinosaurGame.status = DinosaurGame.GameStatus.CARD_LEVEL;
                }

                break;

            case (GameStatus.INTRODUCE_VIEW):

                // In review mode there is no quiz; the state ends as soon as the info voice stops
                // playing.
                if (!Audio.OS.isPlaying)
                {
                    status = GameStatus.IDLE;
                    dinosaurGame.level = 5;
                    dinosaurGame.status = DinosaurGame.GameStatus.CARD_LEVEL;
                }

                break;

            case (GameStatus.INTRODUCE):

                break;

            case (GameStatus.QUIZ):

                break;
        }
    }

    //[初始化]儲存介紹題目各陣列
    void GetStartComponent()
    {
        // Splits the flat QuizSpr array by level: quiz i of level q is QuizSpr[q*3+i], so 18
        // sprites are read.
        for(int q = 0; q < 6; q++)
        {
            //儲存題目圖片陣列
            List<Sprite> QuizSprData = new List<Sprite>();

            for (int i = 0; i < 3; i++)
            {
                QuizSprData.Add(QuizSpr[q * 3 + i]);
            }

            QuizSpr_Group.Add(QuizSprData);
        }

        for (int q = 0; q < 6; q++)
        {
            //儲存問題圖片陣列
            List<List<Sprite>> AnswerSpr_GData = new List<List<Sprite>>();

            for (int w = 0; w < 3; w++)
            {
                //儲存問題圖片陣列
                List<Sprite> AnswerSprData = new List<Sprite>();

                for (int i = 0; i < 3; i++)
                {
                    //計算陣列位移
                    int count = q * (int)Mathf.Pow(3, 2) + w * (int)Mathf.Pow(3, 1) + i;
                    AnswerSprData.Add(AnswerSpr[count]);
                }

                AnswerSpr_GData.Add(AnswerSprData);
            }

            AnswerSpr_Group.Add(AnswerSpr_GData);
        }
    }

    //重設關卡
    void ResetLevel()
    {
        ScenesAni.Play("Act_0");

        // dinosaurGame.level indexes every array here, so it must stay within 0 to 5 for the
        // grouped lists.
        DinosaurSprRen.sprite = DinosaurSpr[dinosaurGame.level];
        InfoSprRen.sprite = InfoSpr[dinosaurGame.level];

        //隨機題目
        quizIndex = Random.Range(0, 3);
        QuizSprRen.sprite = QuizSpr_Group[dinosaurGame.level][quizIndex];

        for (int i = 0;i < AnswerSprRen.Length; i++)
        {
            AnswerSprRen[i].sprite = AnswerSpr_Group[dinosaurGame.level][quizIndex][i];
        }

        //亂數位置交換
        for (int i = 0; i < AnswerSprRen.Length; i++)
        {
            int rand = Random.Range(0, AnswerSprRen.Length);
            Vector3 ranPos = AnswerSprRen[rand].gameObject.transform.position;

            AnswerSprRen[rand].gameObject.transform.position = AnswerSprRen[i].gameObject.transform.position;
            AnswerSprRen[i].gameObject.transform.position = ranPos;
        }
    }

    //簡介恐龍
    void Introduce()
    {
        Audio.OS.clip = Audio.OS_DinosaurInfo[dinosaurGame.level];
        Audio.OS.Play();
    }

    //意圖音檔
    public void IntroduceBtn()
    {
        Introduce();
        Audio.PlaySE(Audio.SE_Click);
    }

    //進入Quiz場景
    public void ClickQuizSceneBtn()
    {
        // Only the INTRODUCE state accepts this; in review mode or during the quiz the tap is
        // ignored.
        if(status != GameStatus.INTRODUCE)
        {
            return;
        }

        ScenesAni.Play("Act_1");

        //撥放題目
        Audio.OS.clip = Audio.OS_DinosaurQuizGroup[dinosaurGame.level][quizIndex];
        Audio.OS.Play();
        Audio.PlaySE(Audio.SE_Click);

        status = GameStatus.QUIZ;
    }

    //點擊回答按鈕
    public void ClickAnswerBtn(int index)
    {
        if(status != GameStatus.QUIZ)
        {
            return;
        }

        // Only index 0 is a right answer and moves on to ANSWER. A wrong one plays fail sounds and
        // stays in QUIZ so the player can try again.
        if(index == 0)
        {
            //答對
            Audio.RandomPlay(Audio.OS, Audio.OS_ChooseSuccess);
            Audio.PlaySE(Audio.SE_Right);

            status = GameStatus.ANSWER;
        }
        else
        {
            //答錯
            Audio.RandomPlay(Audio.OS, Audio.OS_ChooseFail);
            Audio.PlaySE(Audio.SE_Wrong);
        }

        Audio.PlaySE(Audio.SE_Click);
    }
}
