/*
 * Runs a toy delivery game through a GameStatus state machine that Update steps every frame. READY
 * fades the curtain after the video is prepared, SELECTBOX waits for ChooseBox, SHOWGAME runs the
 * drag and drop of four toys, CLOSEBOX plays the box closing, and EXIT shows the finish screens.
 * Toy sprites come in groups of four. ToyGroup holds each group's first index, and the group's
 * fourth toy is always the answer. A drop counts as delivered only while Fill_index is 1, which
 * ToyDeliveryTrashcan sets through GetFillColor from collision callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class ToyDeliveryGame : MonoBehaviour
{
    public Camera MainCamera;
    public Image Curtain;
    public GameObject Page01;
    public GameObject[] GamePage;
    public GameObject[] FrameToy;
    public GameObject MoveToy;
    public GameObject Firework;
    public GameObject[] BoxObj;
    public GameObject GoodJobBanner;
    public GameObject GameOver;
    public RuntimeAnimatorController[] Box;
    public Animator Trashcan;
    public Animator Bird;
    public Animator AboAnimator;
    public BoxCollider2D Mask;
    public Sprite BoxSr;
    public Sprite[] ToyObjs;
    public VideoPlayer myVideo;
    public AudioSource Voice;
    public AudioSource SE_Player;
    public AudioSource BGM_Player;
    public AudioClip[] VideoOS;
    public AudioClip SE_Click;
    public AudioClip SE_Get;
    public AudioClip SE_Sel;
    public AudioClip SE_Back;
    public AudioClip SE_Clap;
    public AudioClip SE_Pass;
    public AudioClip SE_Exit;
    public AudioClip BackgroundMusic;
    public AudioClip[] OS_Yes;
    public AudioClip[] WrongVoiceClips;
    public AudioClip OS_Pass;

    public ChangeScenes ChangeS;
    private bool TriggerFlag;
    private bool FadeInFlag;
    private bool FadeOutFlag;
    private bool ToyObjUP;
    private float DelayTime;
    /// <summary>
    /// 0 idle, 1 dragging, 2 waiting for the feedback voice to end.
    /// </summary>
    private int Game_Touch;
    private int OpenBoxCount;
    /// <summary>
    /// Group start indices 0, 4, ..., 44; entry i is the group for box i.
    /// </summary>
    private int[] ToyGroup = new int[12];
    /// <summary>
    /// Sprite index shown in each of the four frame slots.
    /// </summary>
    private int[] FrameToyIndex = new int[4];
    /// <summary>
    /// Wrong drops per frame slot, used to choose the wrong-answer voice.
    /// </summary>
    private int[] ErrorCount = new int[4];

    private GameStatus Stage;
    /// <summary>
    /// -1 not touching, 1 touching; a wrong drop sets it to 0.
    /// </summary>
    private int Fill_index = -1;
    private int NowBoxIndex = -1;
    private int FrameToyPos = -1;
    private int AnswerIndex = -1;

    private float fadeInTime = 1f;
    private float fadeOutTime = 0.5f;

    /// <summary>
    /// Builds ToyGroup as 0, 4, ..., 44 and passes it to ValueHandle.RandomArray before the READY
    /// stage begins.
    /// </summary>
    private void Start()
    {
        FadeInFlag = true;
        FadeOutFlag = false;
        OpenBoxCount = 0;
        DelayTime = 1f;
        this.myVideo.Pause();
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "魔法宅急便" });
        for (int i = 0; i < this.ToyGroup.Length; i++)
        {
            this.ToyGroup[i] = i * 4;
        }
        ValueHandle.RandomArray(this.ToyGroup);
        this.BGM_Player.clip = this.BackgroundMusic;
        this.BGM_Player.Play();
        Stage = GameStatus.READY;
    }

    /// <summary>
    /// Plays each clip in turn, waiting each clip's length before the next; StartGameBtn can cut it
    /// short with StopAllCoroutines.
    /// </summary>
    private IEnumerator VideoOs()
    {
        for (int i = 0; i < this.VideoOS.Length; i++)
        {
            this.Voice.clip = this.VideoOS[i];
            this.Voice.Play();
            yield return new WaitForSeconds(this.VideoOS[i].length);
        }
        yield break;
    }

    /// <summary>
    /// Once the curtain reaches full alpha the flag is cleared first, so GoScene is called once.
    /// </summary>
    private void Update()
    {
        GameLoop();
        if (FadeOutFlag)
        {
            if (Curtain.color.a < 1f)
            {
                this.Curtain.color += new Color(0f, 0f, 0f, Time.deltaTime / fadeOutTime);
            }
            else
            {
                FadeOutFlag = false;
                ChangeS.GoScene();
            }
        }
    }

    private void GameLoop()
    {
        switch (Stage)
        {
            // Fades over fadeInTime seconds. At zero alpha it starts the narration and the video
            // and gives box i the controller Box[ToyGroup[i] / 4]; a group start of 20 gives
            // Box[5].
            case GameStatus.READY:
                if (this.myVideo.isPrepared && FadeInFlag)
                {
                    if (Curtain.color.a > 0f)
                    {
                        this.Curtain.color -= new Color(0f, 0f, 0f, Time.deltaTime / fadeInTime);
                    }
                    else
                    {
                        this.Curtain.enabled = false;
                        FadeInFlag = false;
                        base.StartCoroutine(this.VideoOs());
                        this.myVideo.Play();
                        for (int i = 0; i < this.BoxObj.Length; i++)
                        {
                            this.BoxObj[i].GetComponent<Animator>().runtimeAnimatorController = this.Box[this.ToyGroup[i] / 4];
                        }
                        Stage = GameStatus.SELECTBOX;
                    }
                    return;
                }
                break;
            // Leaves for EXIT once every box has been opened; otherwise it waits for ChooseBox.
            case GameStatus.SELECTBOX:
                if (OpenBoxCount >= BoxObj.Length)
                {
                    this.Voice.clip = this.OS_Pass;
                    this.Voice.Play();
                    this.SE_Player.clip = this.SE_Pass;
                    this.SE_Player.Play();
                    this.GoodJobBanner.SetActive(true);
                    Stage = GameStatus.EXIT;
                }
                return;
            case GameStatus.SHOWGAME:
                StartGame();
                break;
            // DelayTime counts down from 1. When it falls below 0 it is set to exactly 0, so the
            // close trigger and WaitCloseBox run once, and later frames break until WaitCloseBox
            // changes Stage.
            case GameStatus.CLOSEBOX:
                if (DelayTime < 0f)
                {
                    DelayTime = 0f;
                    this.BoxObj[this.NowBoxIndex].GetComponent<Animator>().SetTrigger("Act");
                    base.StartCoroutine(this.WaitCloseBox());
                }
                else
                {
                    if (DelayTime <= 0f)
                    {
                        break;
                    }
                    DelayTime -= Time.deltaTime;
                }
                break;
            // Waits for the pass voice, shows the finish screens, turns off the collider of
            // Page01's third child, and moves to NONE so this runs once.
            case GameStatus.EXIT:
                if (!this.Voice.isPlaying)
                {
                    this.GameOver.SetActive(true);
                    this.GamePage[0].SetActive(true);
                    this.GamePage[1].SetActive(false);
                    this.Page01.SetActive(true);
                    this.Page01.transform.GetChild(2).gameObject.GetComponent<BoxCollider2D>().enabled = false;
                    this.myVideo.Pause();
                    Stage = GameStatus.NONE;
                }
                break;
        }
    }

    /// <summary>
    /// Each frame it runs up to three phases in order: follow the mouse while the button is held,
    /// judge the drop on release, then act once the feedback voice ends.
    /// </summary>
    private void StartGame()
    {
        if (Game_Touch == 1)
        {
            if (Input.GetMouseButton(0))
            {
                // The toy follows the pointer at depth 10 from the camera, and the trashcan
                // animation switches between open and idle with contact.
                MoveToy.transform.position = MainCamera.ScreenToWorldPoint( new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10f));
                if (TriggerFlag)
                {
                    if (Fill_index == 1)
                    {
                        if (!Trashcan.GetBool("Open"))
                        {
                            Trashcan.SetBool("No", false);
                            Trashcan.SetBool("Open", true);
                            Trashcan.SetBool("Idle", false);
                        }
                    }
                    else if (!Trashcan.GetBool("Idle"))
                    {
                        Trashcan.SetBool("No", false);
                        Trashcan.SetBool("Idle", true);
                        Trashcan.SetBool("Open", false);
                    }
                }
                ToyObjUP = false;
            }
            else
            {
                ToyObjUP = true;
            }
        }

        // Without contact the toy goes back to its frame slot and the drag ends; otherwise the
        // drop is judged and Game_Touch becomes 2.
        if (ToyObjUP)
        {
            TriggerFlag = false;
            if (Fill_index == -1)
            {
                FrameToy[FrameToyPos].SetActive(true);
                SE_Player.clip = SE_Back;
                SE_Player.Play();
                Game_Touch = 0;
            }
            else
            {
                if (FrameToyIndex[FrameToyPos] == AnswerIndex)
                {
                    Trashcan.SetBool("No", false);
                    Trashcan.SetBool("Idle", true);
                    Trashcan.SetBool("Open", false);
                    Firework.GetComponent<Animator>().SetTrigger("Act");
                    Bird.SetTrigger("Yes");
                    AboAnimator.SetTrigger("Yes");
                    SE_Player.clip = SE_Clap;
                    SE_Player.Play();
                    // One praise clip per group: an AnswerIndex of 23 plays OS_Yes[5]. The toy
                    // stays hidden because its frame slot is not reactivated.
                    Voice.clip = OS_Yes[AnswerIndex / 4];
                }
                else
                {
                    Fill_index = 0;
                    Trashcan.SetBool("No", true);
                    Trashcan.SetBool("Idle", false);
                    Trashcan.SetBool("Open", false);
                    FrameToy[FrameToyPos].SetActive(true);
                    Bird.SetTrigger("No");
                    AboAnimator.SetTrigger("No");
                    // The first error picks clip 0 or 1, the second clip 1 or 2, and later errors
                    // always clip 2, so WrongVoiceClips needs at least three clips.
                    if (ErrorCount[FrameToyPos] == 0)
                    {
                        Voice.clip = WrongVoiceClips[UnityEngine.Random.Range(0, 2)];
                    }
                    else if (ErrorCount[FrameToyPos] == 1)
                    {
                        Voice.clip = WrongVoiceClips[UnityEngine.Random.Range(1, 3)];
                    }
                    else
                    {
                        Voice.clip = WrongVoiceClips[2];
                    }
                    this.ErrorCount[this.FrameToyPos]++;
                }
                this.Voice.Play();
                this.Game_Touch = 2;
            }
            this.MoveToy.SetActive(false);
            this.ToyObjUP = false;
        }
        // After a correct drop it returns to the box page, masks input, disables this box's
        // collider so it cannot be chosen again, and starts the one-second close delay.
        if (this.Game_Touch == 2 && !this.Voice.isPlaying)
        {
            if (this.FrameToyIndex[this.FrameToyPos] == this.AnswerIndex)
            {
                this.GamePage[0].SetActive(true);
                this.GamePage[1].SetActive(false);
                this.Mask.enabled = true;
                this.BoxObj[this.NowBoxIndex].GetComponent<BoxCollider2D>().enabled = false;
                this.DelayTime = 1f;
                this.Stage = GameStatus.CLOSEBOX;
            }
            this.Game_Touch = 0;
        }
    }

    /// <summary>
    /// After a second it restores the frame toys, gives the box the closed sprite and disables its
    /// animator so that sprite stays, then counts the box as opened.
    /// </summary>
    private IEnumerator WaitCloseBox()
    {
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < this.FrameToy.Length; i++)
        {
            this.FrameToy[i].SetActive(true);
        }
        this.BoxObj[this.NowBoxIndex].GetComponent<SpriteRenderer>().sprite = this.BoxSr;
        this.BoxObj[this.NowBoxIndex].GetComponent<Animator>().enabled = false;
        this.Mask.enabled = false;
        this.OpenBoxCount++;
        this.Stage = GameStatus.SELECTBOX;
        yield break;
    }

    /// <summary>
    /// Rewinds the video and stops the narration coroutine and the voice.
    /// </summary>
    public void StartGameBtn()
    {
        this.myVideo.time = 0.0;
        base.StopAllCoroutines();
        this.Voice.Stop();
    }

    public void GetFillColor(int index)
    {
        this.Fill_index = index;
    }

    /// <summary>
    /// Ignored while a drag or feedback is in progress. It hides the toy in the frame slot and
    /// shows MoveToy with the same sprite.
    /// </summary>
    public void ToyTouchDown(int index)
    {
        if (this.Game_Touch > 0)
        {
            return;
        }
        this.SE_Player.clip = this.SE_Get;
        this.SE_Player.Play();
        this.Game_Touch = 1;
        this.Fill_index = -1;
        this.FrameToyPos = index;
        this.TriggerFlag = true;
        this.MoveToy.SetActive(true);
        this.FrameToy[this.FrameToyPos].SetActive(false);
        this.MoveToy.GetComponent<SpriteRenderer>().sprite = this.ToyObjs[this.FrameToyIndex[index]];
    }

    /// <summary>
    /// A group start of 8 gives frame toys 8 to 11 and answer 11; the four indices go through
    /// ValueHandle.RandomArray before the sprites are assigned.
    /// </summary>
    public void ChooseBox(int index)
    {
        this.SE_Player.clip = this.SE_Sel;
        this.SE_Player.Play();
        this.NowBoxIndex = index;
        this.AnswerIndex = this.ToyGroup[this.NowBoxIndex] + 3;
        for (int i = 0; i < this.FrameToyIndex.Length; i++)
        {
            this.FrameToyIndex[i] = this.ToyGroup[this.NowBoxIndex] + i;
        }
        ValueHandle.RandomArray(this.FrameToyIndex);
        for (int j = 0; j < this.FrameToy.Length; j++)
        {
            this.FrameToy[j].GetComponent<SpriteRenderer>().sprite = this.ToyObjs[this.FrameToyIndex[j]];
        }
        Stage = GameStatus.SHOWGAME;
    }

    /// <summary>
    /// Resets the counters and boxes and goes straight to SELECTBOX, skipping the READY fade; the
    /// controllers are reassigned from the new ToyGroup.
    /// </summary>
    public void AgainGame()
    {
        this.SE_Player.clip = this.SE_Exit;
        this.SE_Player.Play();
        this.GameOver.SetActive(false);
        this.GoodJobBanner.SetActive(false);
        FadeInFlag = true;
        FadeOutFlag = false;
        OpenBoxCount = 0;
        this.myVideo.time = 0.0;
        base.StartCoroutine(this.VideoOs());
        this.myVideo.Play();
        this.Page01.transform.GetChild(2).gameObject.GetComponent<BoxCollider2D>().enabled = true;
        for (int i = 0; i < this.ToyGroup.Length; i++)
        {
            this.ToyGroup[i] = i * 4;
        }
        ValueHandle.RandomArray(this.ToyGroup);
        for (int j = 0; j < this.BoxObj.Length; j++)
        {
            this.BoxObj[j].GetComponent<BoxCollider2D>().enabled = true;
            this.BoxObj[j].GetComponent<Animator>().enabled = true;
            this.BoxObj[j].GetComponent<Animator>().runtimeAnimatorController = this.Box[this.ToyGroup[j] / 4];
        }
        Stage = GameStatus.SELECTBOX;
    }

    /// <summary>
    /// Mutes video audio track 0 and sets FadeOutFlag, so Update fades the curtain in and then
    /// changes scene.
    /// </summary>
    public void ExitGame()
    {
        this.SE_Player.clip = this.SE_Exit;
        this.SE_Player.Play();
        this.BGM_Player.Stop();
        this.Voice.Stop();
        this.myVideo.SetDirectAudioMute(0, true);
        FadeOutFlag = true;
        this.Curtain.enabled = true;
    }

    private enum GameStatus
    {
        READY,
        SELECTBOX,
        SHOWGAME,
        CLOSEBOX,
        EXIT,
        NONE
    }
}
