/*
 * A drag-and-drop matching game, run as a state machine that Update drives each frame. A curtain
 * fades in, an intro voice sequence plays, and then come three rounds: face, body and viscera. In
 * each round a voice prompt names a target, the player drags a piece onto it, and a correct drop
 * plays an answer clip before the next target. Stage holds the current state, GameLoop advances
 * it, and StartGame judges the drag and drop during the answer states. TopicData (the round's
 * target order), GameIndex (the position in it), PageIndex (which round's arrays are in use) and
 * Game_Touch (drag lock) are shared by GameLoop, StartGame and the public handlers. Rounds end
 * after 5, 3 and 5 correct drops, each followed by a page video, and the game closes with an end
 * voice and the GameOver object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class OrganMatchGame : MonoBehaviour
{
    /// <summary>
    /// GameLoop has no case for PLAY_PAGE01 or NONE, so it idles in them until a coroutine or a
    /// button handler sets another state.
    /// </summary>
    enum GameStatus { READY, PLAY_PAGE01, READY_GO, FACEGAME_TOPIC, FACEGAME_ANSWER, FACE_THANKYOU, NEXT_PAGE, BODYGAME_TOPIC, BODYGAME_ANSWER,
                      BODY_THANKYOU, NEXT_PAGE_2, VISCERAGAME_TOPIC, VISCERAGAME_ANSWER, VISCERA_THANKYOU, GAME_END, GAMEOVER, EXIT, NONE }
    
    public Camera cam;
    public Image Curtain;
    /// <summary>
    /// GamePage[PageIndex] is the parent for dragged copies. ValueHandle.ListObjectAssignOpen gets
    /// 0 from AgainGame, 1 to 3 as each round begins and 4 at the end.
    /// </summary>
    public GameObject[] GamePage;
    public Sprite ThankSr;
    public GameObject WinEffect;
    /// <summary>
    /// Set to the origin together with every PageVideo.Play, and set back to (-30,0,0) once that
    /// video stops.
    /// </summary>
    public Transform M_Video;
    public VideoPlayer PageVideo;
    public VideoClip[] PageMovie;
    public AudioClip[] Page01_OS;
    public AudioClip GameEnd;
    public GameObject GameOver;
    public Sprite[] VoiceBtnSr;
    [Header("臉")]
    public GameObject FaceHint;
    /// <summary>
    /// Within a group, the ObjSr, Quiz, Collider, Answer and both clip arrays are all indexed by
    /// the same item number taken from TopicData, so entry i of each must describe the same item.
    /// </summary>
    public Sprite[] FaceObjSr;
    public GameObject[] FaceQuiz;
    public GameObject[] FaceCollider;
    public GameObject[] FaceAnswer;
    public AudioClip[] Face_TopicOS;
    public AudioClip[] Face_AnswerOS;
    public GameObject FaceVocBtn;
    [Header("身體")]
    public GameObject BodyHint;
    public Sprite[] BodyObjSr;
    public GameObject[] BodyQuiz;
    public GameObject[] BodyCollider;
    public GameObject[] BodyAnswer;
    public AudioClip[] Body_TopicOS;
    public AudioClip[] Body_AnswerOS;
    public GameObject BodyVocBtn;
    [Header("器官")]
    public GameObject VisceraHint;
    public Sprite[] VisceraObjSr;
    public GameObject[] VisceraQuiz;
    public GameObject[] VisceraCollider;
    public GameObject[] VisceraAnswer;
    public AudioClip[] Viscera_TopicOS;
    public AudioClip[] Viscera_AnswerOS;
    public GameObject VisceraVocBtn;
    
    public AudioSource BGM_Player;
    public AudioSource VOC_Player;
    public AudioSource SE_Player;
    public AudioClip SE_Click;
    public AudioClip[] SE_ReadyGo;
    public AudioClip SE_END;
    public AudioClip SE_Win;
    public AudioClip SE_Get;
    public AudioClip SE_Error;
    public AudioClip SE_Yes;
    public AudioClip HelpBGM;
    public AudioClip GameBGM;
    
    public ChangeScenes ChangeS;
    /// <summary>
    /// OrganUP is set in StartGame when the button is released during a drag, and it is consumed
    /// later in that same call.
    /// </summary>
    private bool FadeInFlag, FadeOutFlag, OrganUP;
    /// <summary>
    /// DelayTime is the pause after the answer voice ends and before the next target. Each correct
    /// drop sets it to 1 second.
    /// </summary>
    private float fadeInTime = 1f, fadeOutTime = .5f, DelayTime;
    /// <summary>
    /// Game_Touch is 1 from pickup until the drop is judged. After a correct drop it stays 1 until
    /// the THANKYOU delay ends, which blocks new pickups and voice replays in between.
    /// </summary>
    private int GameIndex, GetOrganIndex, Game_Touch, PageIndex;
    /// <summary>
    /// Fill_index is -1 when no target is touched. OrganTouchDown resets it, so a target left over
    /// from an earlier drag cannot count.
    /// </summary>
    private int Fill_index = -1;
    /// <summary>
    /// TopicData holds the item numbers for the current round, and TopicData[GameIndex] is the item
    /// now asked.
    /// </summary>
    private List<int> TopicData = new List<int>();
    private GameObject MoveOrgan;  
    GameStatus Stage;

    /// <summary>
    /// Stage starts at READY with FadeInFlag set, so GameLoop runs the curtain fade-in before
    /// anything else.
    /// </summary>
    void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "小木偶"});
        FadeInFlag = true;
        FadeOutFlag = false;
        M_Video.localPosition = new Vector3(-30,0,0);
        PageVideo.Pause();
        Stage = GameStatus.READY;
    }

    /// <summary>
    /// The fade-out is handled here rather than in GameLoop, so it runs whatever Stage holds.
    /// FadeOutFlag is cleared before GoScene, so the scene change fires once; with fadeOutTime 0.5,
    /// alpha rises about 2 per second and goes from 0 to 1 in half a second.
    /// </summary>
    void Update()
    {
        GameLoop();
        if (FadeOutFlag)
        {
            if (Curtain.color.a < 1)
                Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            else
            {
                FadeOutFlag = false;
                ChangeS.GoScene();
            }
        }
    }

    /// <summary>
    /// Each clip plays for its own length in turn. The final NONE leaves GameLoop idle until
    /// ChangeGamePage sets READY_GO.
    /// </summary>
    IEnumerator VideoOs()
    {        
        for (int i=0; i<Page01_OS.Length; i++)
        {
            VOC_Player.clip = Page01_OS[i];
            VOC_Player.Play();
            yield return new WaitForSeconds(Page01_OS[i].length);
        }
        Stage = GameStatus.NONE;
    }

    /// <summary>
    /// Runs while Stage is PLAY_PAGE01, which has no case. After 0.5 s, every ready-go clip and one
    /// more second, it shows FaceHint and hands control to FACEGAME_TOPIC.
    /// </summary>
    IEnumerator ReadyGoSE()
    {
        yield return new WaitForSeconds(.5f);
        for (int i=0; i<SE_ReadyGo.Length; i++)
        {
            SE_Player.clip = SE_ReadyGo[i];
            SE_Player.Play();
            yield return new WaitForSeconds(SE_ReadyGo[i].length);
        }
        yield return new WaitForSeconds(1);
        FaceHint.SetActive(true);
        Stage = GameStatus.FACEGAME_TOPIC;
    }

    void GameLoop()
    {
        switch (Stage)
        {
            case GameStatus.READY:
                // Alpha drops by deltaTime/fadeInTime per frame, so with fadeInTime 1 the fade
                // lasts about a second. The help music and intro voice start only once it is done.
                if (FadeInFlag)
                {
                    if (Curtain.color.a > 0)
                        Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeInTime);
                    else
                    {
                        Curtain.enabled = false;
                        FadeInFlag = false;

                        BGM_Player.clip = HelpBGM;
                        BGM_Player.Play();
                        StartCoroutine(VideoOs());
                    }
                }
                break;

            // GetFaceTopic runs here, before ReadyGoSE ends, because FACEGAME_TOPIC reads the
            // TopicData and PageIndex it sets.
            case GameStatus.READY_GO:
                FaceHint.SetActive(false);
                GetFaceTopic();
                StartCoroutine(ReadyGoSE());
                Stage = GameStatus.PLAY_PAGE01;
                break;

            case GameStatus.FACEGAME_TOPIC:
                SetFaceTopic();
                Stage = GameStatus.FACEGAME_ANSWER;
                break;
                
            // Waits first for the answer voice to end and then for DelayTime to run out. Five face
            // targets are asked: the drop that raises GameIndex to 5 plays the page video instead,
            // so TopicData needs at least five items.
            case GameStatus.FACE_THANKYOU:
                if (!VOC_Player.isPlaying)
                {
                    DelayTime -= Time.deltaTime;
                    if (DelayTime < 0)
                    {
                        Game_Touch = 0;
                        GameIndex += 1;
                        WinEffect.SetActive(false);
                        if (GameIndex < 5)
                            Stage = GameStatus.FACEGAME_TOPIC;
                        else
                        {
                            PageVideo.Play();
                            M_Video.localPosition = new Vector3(0, 0, 0);
                            SE_Player.clip = SE_Win;
                            SE_Player.Play();
                            Stage = GameStatus.NEXT_PAGE;
                        }
                    }
                }
                break;

            // Body setup waits for the video to stop. GetBodyTopic then resets GameIndex to 0 for
            // the new round.
            case GameStatus.NEXT_PAGE:
                if (!PageVideo.isPlaying)
                {
                    M_Video.localPosition = new Vector3(-30, 0, 0);
                    GetBodyTopic();
                    Stage = GameStatus.BODYGAME_TOPIC;
                }
                break;

            // All three answer states share StartGame, which picks its arrays by PageIndex.
            case GameStatus.FACEGAME_ANSWER:
            case GameStatus.BODYGAME_ANSWER:
            case GameStatus.VISCERAGAME_ANSWER:
                StartGame();
                break;
                
            case GameStatus.BODYGAME_TOPIC:
                SetBodyTopic();
                Stage = GameStatus.BODYGAME_ANSWER;
                break;

            // Same flow as FACE_THANKYOU, but the body round asks three targets before its page
            // video.
            case GameStatus.BODY_THANKYOU:
                if (!VOC_Player.isPlaying)
                {
                    DelayTime -= Time.deltaTime;
                    if (DelayTime < 0)
                    {
                        Game_Touch = 0;
                        GameIndex += 1;
                        WinEffect.SetActive(false);
                        if (GameIndex < 3)
                            Stage = GameStatus.BODYGAME_TOPIC;
                        else
                        {
                            PageVideo.Play();
                            M_Video.localPosition = new Vector3(0, 0, 0);
                            SE_Player.clip = SE_Win;
                            SE_Player.Play();
                            Stage = GameStatus.NEXT_PAGE_2;
                        }
                    }
                }
                break;

            case GameStatus.NEXT_PAGE_2:
                if (!PageVideo.isPlaying)
                {
                    M_Video.localPosition = new Vector3(-30, 0, 0);
                    GetVisceraTopic();
                    Stage = GameStatus.VISCERAGAME_TOPIC;
                }
                break;

            case GameStatus.VISCERAGAME_TOPIC:
                SetVisceraTopic();
                Stage = GameStatus.VISCERAGAME_ANSWER;
                break;

            // The viscera round asks five targets, then plays its video and moves to GAME_END.
            case GameStatus.VISCERA_THANKYOU:
                if (!VOC_Player.isPlaying)
                {
                    DelayTime -= Time.deltaTime;
                    if (DelayTime < 0)
                    {
                        Game_Touch = 0;
                        GameIndex += 1;
                        WinEffect.SetActive(false);
                        if (GameIndex < 5)
                            Stage = GameStatus.VISCERAGAME_TOPIC;
                        else
                        {
                            PageVideo.Play();
                            M_Video.localPosition = new Vector3(0, 0, 0);
                            SE_Player.clip = SE_Win;
                            SE_Player.Play();
                            Stage = GameStatus.GAME_END;
                        }
                    }
                }
                break;

            // The end page, voice and sound start only after the last page video stops. GAMEOVER
            // then waits on that voice before showing GameOver.
            case GameStatus.GAME_END:
                if (!PageVideo.isPlaying)
                {
                    M_Video.localPosition = new Vector3(-30, 0, 0);
                    ValueHandle.ListObjectAssignOpen(GamePage, 4);
                    VOC_Player.clip = GameEnd;
                    VOC_Player.Play();
                    SE_Player.clip = SE_END;
                    SE_Player.Play();
                    Stage = GameStatus.GAMEOVER;
                }
                break;
                
            case GameStatus.GAMEOVER:
                if (!VOC_Player.isPlaying)
                {
                    GameOver.SetActive(true);
                    Stage = GameStatus.NONE;
                }
                break;
                                
            default:
                break;
        }
    }

    /// <summary>
    /// Called every frame in an answer state. While a piece is dragged and the left button is held,
    /// the copy follows the mouse at depth 10 from cam. On the first frame with the button up, the
    /// drop is judged in this same call.
    /// </summary>
    void StartGame()
    {
        if (Game_Touch == 1)
        {
            if (Input.GetMouseButton(0))
            {
                MoveOrgan.transform.position = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
                OrganUP = false;
            }
            else
                OrganUP = true;
        }
        if (OrganUP)
        {
            // Fill_index comes from the collision script, 0 to 4 while the drop touches the
            // target. The drop counts only when that is the asked target and the dragged piece is
            // the asked one too.
            if (Fill_index == TopicData[GameIndex] && GetOrganIndex == TopicData[GameIndex])
            {
                // The Stage change ends StartGame for this target. The answer clip is played just
                // below, after the page-specific settings; WinEffect offsets differ per page.
                if (PageIndex == 1)
                {
                    FaceAnswer[GetOrganIndex].SetActive(true);
                    FaceCollider[GetOrganIndex].SetActive(false);
                    FaceHint.GetComponent<SpriteRenderer>().sprite = ThankSr;
                    VOC_Player.clip = Face_AnswerOS[GetOrganIndex];
                    WinEffect.SetActive(true);
                    WinEffect.transform.localPosition = new Vector3(-4.76f, -1.42f, 0);
                    Stage = GameStatus.FACE_THANKYOU;
                }
                else if (PageIndex == 2)
                {
                    BodyAnswer[GetOrganIndex].SetActive(true);
                    BodyCollider[GetOrganIndex].SetActive(false);
                    BodyHint.GetComponent<SpriteRenderer>().sprite = ThankSr;
                    VOC_Player.clip = Body_AnswerOS[GetOrganIndex];
                    WinEffect.SetActive(true);
                    WinEffect.transform.localPosition = new Vector3(-3.95f, -2.43f, 0);
                    Stage = GameStatus.BODY_THANKYOU;
                }
                else
                {
                    VisceraAnswer[GetOrganIndex].SetActive(true);
                    VisceraCollider[GetOrganIndex].SetActive(false);
                    VisceraHint.GetComponent<SpriteRenderer>().sprite = ThankSr;
                    VOC_Player.clip = Viscera_AnswerOS[GetOrganIndex];
                    WinEffect.SetActive(true);
                    WinEffect.transform.localPosition = new Vector3(-3.95f, -1.05f, 0);
                    Stage = GameStatus.VISCERA_THANKYOU;
                }
                VOC_Player.Play();
                DelayTime = 1;
                SE_Player.clip = SE_Yes;
                SE_Player.Play();
            }
            else
            {
                // A wrong drop frees the drag lock and shows the hidden original piece again,
                // because only a copy was dragged.
                Game_Touch = 0;
                if (PageIndex == 1)
                    FaceQuiz[GetOrganIndex].SetActive(true);
                else if (PageIndex == 2)
                    BodyQuiz[GetOrganIndex].SetActive(true);
                else
                    VisceraQuiz[GetOrganIndex].SetActive(true);
                SE_Player.clip = SE_Error;
                SE_Player.Play();
            }
            // The copy goes in both cases. On a correct drop, the Answer object stands in for the
            // placed piece.
            Destroy(MoveOrgan);
            OrganUP = false;
        }

        // Once no voice plays, the current page's voice button gets its collider and the
        // VoiceBtnSr[0] sprite back after PlayVoiceOS or topic setup turned it off.
        if(!VOC_Player.isPlaying)
        {
            if (!FaceVocBtn.GetComponent<BoxCollider2D>().enabled && PageIndex==1)
            {
                FaceVocBtn.GetComponent<SpriteRenderer>().sprite = VoiceBtnSr[0];
                FaceVocBtn.GetComponent<BoxCollider2D>().enabled = true;
            }
            if (!BodyVocBtn.GetComponent<BoxCollider2D>().enabled && PageIndex == 2)
            {
                BodyVocBtn.GetComponent<SpriteRenderer>().sprite = VoiceBtnSr[0];
                BodyVocBtn.GetComponent<BoxCollider2D>().enabled = true;
            }
            if (!VisceraVocBtn.GetComponent<BoxCollider2D>().enabled && PageIndex == 3)
            {
                VisceraVocBtn.GetComponent<SpriteRenderer>().sprite = VoiceBtnSr[0];
                VisceraVocBtn.GetComponent<BoxCollider2D>().enabled = true;
            }
        }
    }
    
    /// <summary>
    /// OrganMatchGameCollide sends 0 to 4 while a contact lasts and -1 when one ends. The last call
    /// before the drop decides.
    /// </summary>
    public void GetFillColor(int index)
    {
        Fill_index = index;
    }

    public void OrganTouchDown(int index)
    {
        // Returns at once while Game_Touch is 1, so only one piece can be dragged and none during
        // the post-answer wait.
        if (Game_Touch > 0) return;
        VOC_Player.Stop();
        SE_Player.clip = SE_Get;
        SE_Player.Play();
        Game_Touch = 1;
        Fill_index = -1;
        GetOrganIndex = index;        
        if (PageIndex == 1)
        {
            FaceQuiz[index].SetActive(false);
            // The copy is made after the original is hidden, so it comes out inactive. It is then
            // put on sorting layer "Layer03" and activated explicitly.
            MoveOrgan = Instantiate(FaceQuiz[index], GamePage[PageIndex].transform);
        }
        else if (PageIndex == 2)
        {
            BodyQuiz[index].SetActive(false);
            MoveOrgan = Instantiate(BodyQuiz[index], GamePage[PageIndex].transform);
        }
        else
        {
            VisceraQuiz[index].SetActive(false);
            MoveOrgan = Instantiate(VisceraQuiz[index], GamePage[PageIndex].transform);
        }
        MoveOrgan.GetComponent<SpriteRenderer>().sortingLayerName = "Layer03";
        MoveOrgan.SetActive(true);
    }

    /// <summary>
    /// Example: with five face sprites, TopicData starts as [0,1,2,3,4] before
    /// ValueHandle.RandomArray. If it then reads [3,0,4,1,2], item 3 is asked first. The video is
    /// paused at time 0 so it is ready for PageVideo.Play when the round ends.
    /// </summary>
    void GetFaceTopic()
    {
        TopicData.Clear();
        for (int i=0; i<FaceObjSr.Length; i++)
            TopicData.Add(i);
        for (int i=0; i<FaceQuiz.Length; i++)
            FaceQuiz[i].SetActive(true);
        for (int i = 0; i < FaceAnswer.Length; i++)
            FaceAnswer[i].SetActive(false);
        PageVideo.clip = PageMovie[0];
        PageVideo.time = 0;
        PageVideo.Pause();
        ValueHandle.ListObjectAssignOpen(GamePage, 1);
        ValueHandle.RandomArray(TopicData);
        GameIndex = 0;
        PageIndex = 1;
        FaceVocBtn.GetComponent<BoxCollider2D>().enabled = false;
    }
    /// <summary>
    /// Turns on only the asked item's collider object, which a correct drop turns off again.
    /// </summary>
    void SetFaceTopic()
    {
        FaceCollider[TopicData[GameIndex]].SetActive(true);
        FaceHint.GetComponent<SpriteRenderer>().sprite = FaceObjSr[TopicData[GameIndex]];
        FaceVocBtn.GetComponent<BoxCollider2D>().enabled = false;
        VOC_Player.clip = Face_TopicOS[TopicData[GameIndex]];
        VOC_Player.Play();
    }

    /// <summary>
    /// Same setup as GetFaceTopic, using the body arrays, PageMovie[1] and PageIndex 2.
    /// </summary>
    void GetBodyTopic()
    {
        TopicData.Clear();
        for (int i = 0; i < BodyObjSr.Length; i++)
            TopicData.Add(i);
        for (int i = 0; i < BodyQuiz.Length; i++)
            BodyQuiz[i].SetActive(true);
        for (int i = 0; i < BodyAnswer.Length; i++)
            BodyAnswer[i].SetActive(false);
        PageVideo.clip = PageMovie[1];
        PageVideo.time = 0;
        PageVideo.Pause();
        ValueHandle.ListObjectAssignOpen(GamePage, 2);
        ValueHandle.RandomArray(TopicData);
        GameIndex = 0;
        PageIndex = 2;
        BodyVocBtn.GetComponent<BoxCollider2D>().enabled = false;
    }
    void SetBodyTopic()
    {
        BodyCollider[TopicData[GameIndex]].SetActive(true);
        BodyHint.GetComponent<SpriteRenderer>().sprite = BodyObjSr[TopicData[GameIndex]];
        VOC_Player.clip = Body_TopicOS[TopicData[GameIndex]];
        VOC_Player.Play();
    }

    /// <summary>
    /// Same setup again for the viscera arrays, PageMovie[2] and PageIndex 3.
    /// </summary>
    void GetVisceraTopic()
    {
        TopicData.Clear();
        for (int i = 0; i < VisceraObjSr.Length; i++)
            TopicData.Add(i);
        for (int i = 0; i < VisceraQuiz.Length; i++)
            VisceraQuiz[i].SetActive(true);
        for (int i = 0; i < VisceraAnswer.Length; i++)
            VisceraAnswer[i].SetActive(false);
        PageVideo.clip = PageMovie[2];
        PageVideo.time = 0;
        PageVideo.Pause();
        ValueHandle.ListObjectAssignOpen(GamePage, 3);
        ValueHandle.RandomArray(TopicData);
        GameIndex = 0;
        PageIndex = 3;
        VisceraVocBtn.GetComponent<BoxCollider2D>().enabled = false;
    }
    void SetVisceraTopic()
    {
        VisceraCollider[TopicData[GameIndex]].SetActive(true);
        VisceraHint.GetComponent<SpriteRenderer>().sprite = VisceraObjSr[TopicData[GameIndex]];
        VOC_Player.clip = Viscera_TopicOS[TopicData[GameIndex]];
        VOC_Player.Play();
    }

    /// <summary>
    /// Replays the current prompt unless a voice is playing or a drag is in progress. The button
    /// stays disabled with VoiceBtnSr[1] until StartGame sees the voice end.
    /// </summary>
    public void PlayVoiceOS()
    {
        if (VOC_Player.isPlaying || Game_Touch == 1) return;
        if (PageIndex == 1)
        {
            VOC_Player.clip = Face_TopicOS[TopicData[GameIndex]];
            FaceVocBtn.GetComponent<BoxCollider2D>().enabled = false;
            FaceVocBtn.GetComponent<SpriteRenderer>().sprite = VoiceBtnSr[1];
        }
        else if (PageIndex == 2)
        {
            VOC_Player.clip = Body_TopicOS[TopicData[GameIndex]];
            BodyVocBtn.GetComponent<BoxCollider2D>().enabled = false;
            BodyVocBtn.GetComponent<SpriteRenderer>().sprite = VoiceBtnSr[1];
        }
        else
        {
            VOC_Player.clip = Viscera_TopicOS[TopicData[GameIndex]];            
            VisceraVocBtn.GetComponent<BoxCollider2D>().enabled = false;
            VisceraVocBtn.GetComponent<SpriteRenderer>().sprite = VoiceBtnSr[1];
        }
        VOC_Player.Play();
    }

    /// <summary>
    /// StopAllCoroutines first cancels VideoOs, whose final NONE would otherwise overwrite
    /// READY_GO.
    /// </summary>
    public void ChangeGamePage()
    {
        StopAllCoroutines();
        VOC_Player.Stop();
        SE_Player.clip = SE_Click;
        SE_Player.Play();
        ValueHandle.ListObjectAssignOpen(GamePage, 1);
        BGM_Player.clip = GameBGM;
        BGM_Player.Play();
        Stage = GameStatus.READY_GO;
    }

    /// <summary>
    /// Restarts the intro voice without changing Stage, so VideoOs ends by setting NONE once more.
    /// </summary>
    public void AgainGame()
    {
        SE_Player.clip = SE_Click;
        SE_Player.Play();
        ValueHandle.ListObjectAssignOpen(GamePage, 0);
        BGM_Player.clip = HelpBGM;
        BGM_Player.Play();
        StartCoroutine(VideoOs());
    }

    /// <summary>
    /// Starts the curtain fade-out that Update runs; the scene changes when the curtain is opaque.
    /// </summary>
    public void ExitGame()
    {
        BGM_Player.Stop();
        SE_Player.clip = SE_Click;
        SE_Player.Play();
        VOC_Player.Stop();
        FadeOutFlag = true;
        Curtain.enabled = true;
    }
    
}
