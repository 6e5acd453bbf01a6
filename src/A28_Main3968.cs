/*
 * Runs a word-tracing activity. After the curtain fades in it waits for Word_Click or
 * PushAutoPlay, and in homework mode it marks the homework done. A click drives the PlayWordAction
 * stage machine each frame: the word board grows, the word's animation and voice play, then
 * tracing opens, with A28_MoveFinger reporting point hits to CollideWord. Autoplay steps
 * AutoPlayWord through the words by index on the same board, without tracing. Both sequences share
 * the DelayTime and DelaySpeed counters, and ExitMain3968 fades the curtain out before changing
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class A28_Main3968 : MonoBehaviour
{
    //主程式3968

    public Camera cam;
    //宣告圖片
    public Image Curtain;
    public GameObject Word_Plate;
    public GameObject WordBoard;
    public GameObject BoardMask;
    public GameObject MoveFinger;
    public GameObject Word_Anim;
    public GameObject CorrectObj;
    public GameObject StrokeBtn;
    public GameObject RepeatBtn;
    public BoxCollider2D AtuoplayBtn;
    public Animator ContentAni;
    public GameObject[] WordCollisions;
    public GameObject[] WoraAniObj;
    public Sprite[] InitWordSr;
    public Sprite[] EndWordSr;
    //宣告聲音檔
    public AudioSource VOC_Player;
    public AudioSource SE_Player;
    public AudioSource BGM_Player;
    public AudioClip Main3968_Os;
    public AudioClip[] Word_Anim_Os;
    public AudioClip SE_Click;
    public AudioClip SE_Correct;

    //場景控制
    public ChangeScenes ChangeS;

    //宣告字卡結構
    public List<A28Word> WordDataList = new List<A28Word>();
    /// <summary>
    /// Per-word tracing data: Index maps each collision point, in order, to the entry of WordSr
    /// shown once that point is reached.
    /// </summary>
    [Serializable]
    public class A28Word
    {
        public Sprite[] WordSr;
        public int[] Index;
    }

    //數值宣告
    private float fadeInTime = 1f;
    /// <summary>
    /// Seconds for a full fade; each frame alpha moves by deltaTime / fade time, so at 60 fps a 0.5
    /// s fade-out adds about 0.033 per frame and reaches 1 after about 30 frames.
    /// </summary>
    private float fadeOutTime = 0.5f;
    bool WordClickFlag;
    bool AutoPlay_Flag;
    bool FadeInFlag;
    bool FadeOutFlag;

    /// <summary>
    /// DelayTime counts down the current step; DelaySpeed keeps its starting value so scales can be
    /// computed as fractions of the step.
    /// </summary>
    float DelayTime;
    float DelaySpeed;
    /// <summary>
    /// Selects the current word in WordCollisions, WoraAniObj, InitWordSr, EndWordSr, Word_Anim_Os
    /// and WordDataList, so these arrays must line up by index.
    /// </summary>
    public int WordClickIndex;
    /// <summary>
    /// Stage values: 0 setup, 1 board grows, 2 word animation plays, 3 pause, 4 tracing, 5 correct
    /// mark shown, 20 board shrinks after ClosePlayWord; 6 and 21 have no case and leave the word
    /// idle.
    /// </summary>
    int OneWordStage;
    int AutoWordStage;
    /// <summary>
    /// Index of the last point accepted by CollideWord; -1 means none yet, so only point 0 can
    /// begin a trace.
    /// </summary>
    int FillIndex;
    int OldFillIndex = -1;
    GameStatus Stage;
    //初始化
    void Start()
    {
        FadeInFlag = true;
        FadeOutFlag = false;
        // Collision between the two objects is ignored only when both carry 3D Collider
        // components.
        Collider boxColl = MoveFinger.GetComponent<Collider>();
        Collider sphereColl = StrokeBtn.GetComponent<Collider>();
        if (boxColl != null && sphereColl != null)
        {
            Physics.IgnoreCollision(boxColl, sphereColl);
        }
        Stage = GameStatus.READY;
    }

    void Update()
    {
        Main3968Loop();
        // 自動播放單字動畫

        if (AutoPlay_Flag && AutoPlayWord())
        {
            // AutoPlayWord returns true once per finished word; when the index reaches 37,
            // autoplay stops and the mask and autoplay button are released.
            WordClickIndex++;
            if (WordClickIndex >= 37)
            {
                BoardMask.SetActive(false);
                AtuoplayBtn.enabled = true;
                AutoPlay_Flag = false;
            }
        }

        // Set by ExitMain3968: alpha rises each frame until it reaches 1, then the scene changes
        // to MainLobby in homework mode or to Scenes_A28 otherwise.
        if (FadeOutFlag)
        {
            if (Curtain.color.a < 1)
            {
                Color tempC = Curtain.color;
                tempC += new Color(0f, 0f, 0f, Time.deltaTime / fadeOutTime);

                Curtain.color = tempC;
            }
            else
            {
                FadeOutFlag = false;
                if (SystemData.homeworkSystem)
                {
                    ChangeS.ScenesID = "MainLobby";
                }
                else
                {
                    ChangeS.ScenesID = "Scenes_A28";
                }
                ChangeS.GoScene();
            }
        }
    }
    //A28(ver1.0)作業主流程
    private void Main3968Loop()
    {
        // READY fades the curtain in; WAIT_USER runs PlayWordAction only while a clicked word is
        // open.
        switch (Stage)
        {
            case GameStatus.READY:
                //淡入遮幕
                if (FadeInFlag)
                {
                    if (Curtain.color.a > 0)
                    {
                        Color tempC = Curtain.color;
                        tempC -= new Color(0f, 0f, 0f, Time.deltaTime / fadeInTime);
                        Curtain.color = tempC;
                    }
                    else
                    {
                        //停用遮幕
                        Curtain.enabled = false;
                        FadeInFlag = false;
                        // Homework is recorded as done as soon as the fade-in ends, before any
                        // word is traced.
                        if (SystemData.homeworkSystem)
                        {
                            MainData.SetHomeworkDone("3968A28_3968");
                            MainData.SaveAll();
                        }
                        VOC_Player.clip = Main3968_Os;
                        VOC_Player.Play();
                        Stage = GameStatus.WAIT_USER;
                    }
                }
                break;

            case GameStatus.WAIT_USER:
                //開始
                if (WordClickFlag)
                {
                    #region 點選單字與發音動畫
                    PlayWordAction();
                    #endregion
                }

                break;
        }
    }
    //移動指示的
    void MoveFingerSub()
    {
        // 判斷滑鼠左鍵是否按下
        if (Input.GetMouseButton(0)) // 0表示左鍵，1表示右鍵，2表示中鍵 
        {
            // 把滑鼠坐標轉換為世界坐標系 
            // Vector3.z表示游戲對象到攝像機的距離
            MoveFinger.transform.position = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x,
                Input.mousePosition.y, 10));
        }
    }
    //單一單字動畫與發音
    private void PlayWordAction()
    {

        // The first clip of the word's controller sets how long stage 2 waits for the animation.
        AnimationClip[] Main_3968_WordAnimClips = WoraAniObj[WordClickIndex].GetComponent<Animator>().runtimeAnimatorController.animationClips;
        switch (OneWordStage)
        {
            case 0:
                Word_Plate.SetActive(true);
                BoardMask.SetActive(true);
                WordBoard.transform.localScale = new Vector3(0f, 0f, 0f);
                DelayTime = 0.3f;
                DelaySpeed = DelayTime;

                OneWordStage = 1;
                break;

            case 1:
                DelayTime -= Time.deltaTime;
                // Scale grows with elapsed time, for example 0.15 s left of 0.3 gives 0.5; once
                // DelayTime drops below 0 it is clamped to 1.
                WordBoard.transform.localScale = new Vector3((DelaySpeed - DelayTime) / DelaySpeed, (DelaySpeed - DelayTime) / DelaySpeed, 1f);
                if (DelayTime < 0f)
                {
                    // 啟動碰撞偵測
                    for (int TempIndex = WordCollisions[WordClickIndex].transform.childCount, num6 = 0; num6 < TempIndex; num6++)
                    {
                        // Every point collider is re-enabled for a fresh attempt; CollideWord
                        // disables each one as it is reached.
                        WordCollisions[WordClickIndex].transform.GetChild(num6).gameObject.GetComponent<BoxCollider2D>().enabled = true;
                    }
                    WordBoard.transform.localScale = new Vector3(1f, 1f, 1f);
                    ValueHandle.ListObjectAssignOpen(WoraAniObj, WordClickIndex);
                    WoraAniObj[WordClickIndex].GetComponent<Animator>().Play("Base Layer.act", 0, 0);
                    // Stage 2 counts down the animation's length before moving on.
                    DelayTime = Main_3968_WordAnimClips[0].length;
                    VOC_Player.clip = Word_Anim_Os[WordClickIndex];
                    VOC_Player.Play();

                    OneWordStage = 2;
                }
                break;

            case 2:
                DelayTime -= Time.deltaTime;
                if (DelayTime < 0f)
                {
                    // A further 1.5 s pause follows the animation before the tracing buttons
                    // appear.
                    DelayTime = 1.5f;

                    OneWordStage = 3;
                }
                break;

            case 3:
                DelayTime -= Time.deltaTime;
                if (DelayTime < 0f)
                {
                    StrokeBtn.SetActive(true);
                    RepeatBtn.SetActive(true);
                    Word_Anim.SetActive(true);
                    // Tracing starts from the word's initial sprite; in stage 4 only the finger
                    // moves, and progress comes from CollideWord.
                    Word_Anim.GetComponent<SpriteRenderer>().sprite = InitWordSr[WordClickIndex];

                    OneWordStage = 4;
                }
                break;
            case 4:
                MoveFingerSub();
                break;
            case 5:
                DelayTime -= Time.deltaTime;
                // One second after the correct sound, the mark hides and the word stays open at
                // stage 6 until ClosePlayWord.
                if (DelayTime < 0)
                {
                    CorrectObj.SetActive(false);

                    OneWordStage = 6;
                }
                break;
            // Entered from ClosePlayWord: the board shrinks from 1 to 0 over 0.3 s, then the plate
            // closes and WordClickFlag is cleared, which stops the PlayWordAction calls.
            case 20:
                DelayTime -= Time.deltaTime;
                WordBoard.transform.localScale = new Vector3(DelayTime / DelaySpeed, DelayTime / DelaySpeed, 1f);
                if (DelayTime < 0f)
                {
                    VOC_Player.Stop();
                    Word_Plate.SetActive(false);
                    BoardMask.SetActive(false);
                    WoraAniObj[WordClickIndex].SetActive(false);
                    AtuoplayBtn.enabled = true;
                    WordClickFlag = false;
                    OneWordStage = 21;
                }
                break;
        }
    }
    //自動播放
    private bool AutoPlayWord()
    {
        // Plays one word without the mask or point colliders and returns true only when its
        // closing shrink ends.
        AnimationClip[] Main_3968_WordAnimClips = WoraAniObj[WordClickIndex].GetComponent<Animator>().runtimeAnimatorController.animationClips;
        switch (AutoWordStage)
        {
            case 0:
                Word_Plate.SetActive(true);
                WordBoard.transform.localScale = new Vector3(0f, 0f, 0f);
                DelayTime = 0.5f;
                DelaySpeed = DelayTime;

                AutoWordStage = 1;
                break;

            case 1:
                DelayTime -= Time.deltaTime;
                WordBoard.transform.localScale = new Vector3((DelaySpeed - DelayTime) / DelaySpeed, (DelaySpeed - DelayTime) / DelaySpeed, 1f);
                if (DelayTime < 0f)
                {
                    WordBoard.transform.localScale = new Vector3(1f, 1f, 1f);
                    ValueHandle.ListObjectAssignOpen(WoraAniObj, WordClickIndex);
                    WoraAniObj[WordClickIndex].GetComponent<Animator>().Play("Base Layer.act", 0, 0);
                    DelayTime = Main_3968_WordAnimClips[0].length;
                    VOC_Player.clip = Word_Anim_Os[WordClickIndex];
                    VOC_Player.Play();

                    AutoWordStage = 2;
                }
                break;

            case 2:
                DelayTime -= Time.deltaTime;
                if (DelayTime < 0f)
                {
                    AutoWordStage = 3;
                }
                break;

            case 3:
                // Stage 3 waits until the voice ends, since the voice may outlast the animation.
                if (!VOC_Player.isPlaying)
                {
                    DelayTime = 1f;

                    AutoWordStage = 4;
                }
                break;

            case 4:
                DelayTime -= Time.deltaTime;
                if (DelayTime < 0f)
                {
                    DelayTime = 0.5f;

                    AutoWordStage = 5;
                }
                break;
            case 5:
                DelayTime -= Time.deltaTime;
                // Shrinks the board using the DelaySpeed set in stage 0 or by ClosePlayWord.
                WordBoard.transform.localScale = new Vector3(DelayTime / DelaySpeed, DelayTime / DelaySpeed, 1f);
                if (DelayTime < 0f)
                {
                    WoraAniObj[WordClickIndex].SetActive(false);
                    // When ClosePlayWord has put the clicked word into stage 20, autoplay ends
                    // after this word.
                    if (OneWordStage == 20)
                    {
                        AtuoplayBtn.enabled = true;
                        AutoPlay_Flag = false;
                    }
                    // Resetting to stage 0 lets the next call start the following word.
                    AutoWordStage = 0;
                    Word_Plate.SetActive(false);
                    return true;
                }
                break;
        }
        return false;
    }

    // 重畫
    public void PushRepeatBtn()
    {
        //聲音播出
        SE_Player.clip = SE_Click;
        SE_Player.Play();

        // Replay hides the buttons; stage 3 shows them again after the animation and pause.
        StrokeBtn.SetActive(false);
        RepeatBtn.SetActive(false);
        Word_Anim.SetActive(false);

        WordBoard.transform.localScale = new Vector3(1f, 1f, 1f);
        WoraAniObj[WordClickIndex].GetComponent<Animator>().Play("Base Layer.act", 0, 0);
        AnimationClip[] Temp_ClipInfo = WoraAniObj[WordClickIndex].GetComponent<Animator>().runtimeAnimatorController.animationClips;
        // Stage 2 waits for this clip length, as it does after a first open.
        DelayTime = Temp_ClipInfo[0].length;
        // 啟動碰撞偵測
        for (int TempIndex = WordCollisions[WordClickIndex].transform.childCount, num6 = 0; num6 < TempIndex; num6++)
        {
            WordCollisions[WordClickIndex].transform.GetChild(num6).gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
        // Clearing both indexes makes point 0 the only acceptable next hit.
        OldFillIndex = -1; FillIndex = -1;
        VOC_Player.clip = Word_Anim_Os[WordClickIndex];
        VOC_Player.Play();

        OneWordStage = 2;
    }

    // 逐筆
    public void PushStrokeBtn()
    {
        //聲音播出
        SE_Player.clip = SE_Click;
        SE_Player.Play();



        // 啟動碰撞偵測
        for (int TempIndex = WordCollisions[WordClickIndex].transform.childCount, num6 = 0; num6 < TempIndex; num6++)
        {
            WordCollisions[WordClickIndex].transform.GetChild(num6).gameObject.GetComponent<BoxCollider2D>().enabled = true;
        }
        Word_Anim.GetComponent<SpriteRenderer>().sprite = InitWordSr[WordClickIndex];
        // Returns straight to tracing with a reset sprite, re-enabled points and cleared progress,
        // without replaying the animation.
        OneWordStage = 4;
        CorrectObj.SetActive(false);
        OldFillIndex = -1; FillIndex = -1;
    }
    public void CollideWord(int index)
    {
        // Points are accepted only in order: point 0 first, then exactly one past the last
        // accepted point. For example, with OldFillIndex 2 a hit on 3 is accepted, while hits on 2
        // or 5 leave FillIndex at -1.
        if (OldFillIndex > index)
        {
            return;
        }
        int TempIndex = WordCollisions[WordClickIndex].transform.childCount;
        FillIndex = -1;
        if (OldFillIndex == -1)
        {
            if (index == 0)
            {
                FillIndex = index;
            }
        }
        else
        {
            if ((index - OldFillIndex) == 1)
            {
                FillIndex = index;
            }
        }
        if (FillIndex >= 0)
        {
            // The accepted point's collider is disabled so it cannot fire again, and the sprite
            // mapped to it is shown.
            int TempI = WordDataList[WordClickIndex].Index[FillIndex];
            WordCollisions[WordClickIndex].transform.GetChild(FillIndex).gameObject.GetComponent<BoxCollider2D>().enabled = false;
            Word_Anim.GetComponent<SpriteRenderer>().sprite = WordDataList[WordClickIndex].WordSr[TempI];
            // Reaching the last child point completes the word: the end sprite, the correct mark
            // and the sound appear, and stage 5 counts down 1 s.
            if ((FillIndex + 1) == TempIndex)
            {
                Word_Anim.GetComponent<SpriteRenderer>().sprite = EndWordSr[WordClickIndex];
                CorrectObj.SetActive(true);
                SE_Player.clip = SE_Correct;
                SE_Player.Play();
                DelayTime = 1f;
                OneWordStage = 5;
            }
            OldFillIndex = FillIndex;
        }
    }


    public void Word_Click(int index)
    {
        // Ignored while a word is already open or the mask is up, which includes a running
        // autoplay.
        if (WordClickFlag || BoardMask.activeSelf)
            return;

        WordClickFlag = true;
        WordClickIndex = index;
        AutoPlay_Flag = false;
        AtuoplayBtn.enabled = false;
        AutoWordStage = 0;
        SE_Player.clip = SE_Click;
        SE_Player.Play();
        StrokeBtn.SetActive(false);
        RepeatBtn.SetActive(false);
        ValueHandle.ListObjectAssignOpen(WordCollisions, WordClickIndex);
        OneWordStage = 0;
    }

    /// <summary>
    /// Starts the close: the clicked word's stage machine shrinks its board, and AutoWordStage 5
    /// makes a running autoplay shrink too.
    /// </summary>
    public void ClosePlayWord()
    {
        OneWordStage = 20;
        AutoWordStage = 5;
        DelayTime = 0.3f;
        DelaySpeed = DelayTime;
        SE_Player.clip = SE_Click;
        SE_Player.Play();
        VOC_Player.Stop();
        Word_Anim.SetActive(false);
        BoardMask.SetActive(false);
        CorrectObj.SetActive(false);
        OldFillIndex = -1; FillIndex = -1;
    }

    //自動播放
    public void PushAutoPlay()
    {
        // A second press, or any press while the mask is up, does nothing.
        if (AutoPlay_Flag || BoardMask.activeSelf)
            return;

        SE_Player.clip = SE_Click;
        SE_Player.Play();
        AutoPlay_Flag = true;
        AtuoplayBtn.enabled = false;
        AutoWordStage = 0;
        // Autoplay always restarts from the first word.
        WordClickIndex = 0;
        OneWordStage = 0;
        BoardMask.SetActive(true);
        StrokeBtn.SetActive(false);
        RepeatBtn.SetActive(false);
    }
    //跳出
    public void ExitMain3968()
    {
        SE_Player.clip = SE_Click;
        SE_Player.Play();
        BGM_Player.Stop();
        VOC_Player.Stop();
        // The curtain is re-enabled here because the fade-in disabled it; Update then raises its
        // alpha.
        FadeOutFlag = true;
        Curtain.enabled = true;
    }

    //內聯結構
    private enum GameStatus
    {
        /// <summary>
        /// Main3968Loop handles only READY and WAIT_USER.
        /// </summary>
        READY,
        WAIT_USER,
        EXIT,
        NONE,
    }
}
