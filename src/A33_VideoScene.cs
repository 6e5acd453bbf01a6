/*
 * Plays one course as a series of streamed step clips chosen with step buttons. It reads the
 * static playVideoID and stepCount set by the menu before the scene change. Start points the
 * ChangeScenes component back to the menu, spawns a loading object and opens step 0. Update then
 * runs a state machine: LOADING waits for the clip with a five-second timeout, FADEIN clears the
 * curtains, START idles, FADEOUT pauses and darkens, and EXIT changes scene. Each step, replay or
 * continue click opens a new clip and returns to LOADING.
 */
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using UnityEngine.Networking;

public class A33_VideoScene : MonoBehaviour
{
    /// <summary>
    /// Static values that must be set before this scene loads; they decide the stream address and
    /// the number of steps.
    /// </summary>
    public static string playVideoID;
    public static int stepCount;
    //
    [Header("[Curtain]")]
    public Image Curtain;
    private GameObject LoadingObj;
    private float loadingTimer;
    public Image VideoCurtain;
    /// <summary>
    /// False until the first clip has faded in; that first time both curtains fade and ResetScenes
    /// lays out the step buttons.
    /// </summary>
    private bool isClipFadeIn;
    private Image currentCurtain;
    /// <summary>
    /// Guards the EXIT state, which runs every frame, so GoScene is called once.
    /// </summary>
    private bool isExit;
    //
    [Header("[AVPro]")]
    public MediaPlayer AVProPlayer;
    public RectTransform VideoUI;
    private string exitScenesID = "Scenes_A33"; //場景退出時要返回的場景
    //
    [Header("[StepBtn]")]
    public GameObject[] StepBtn;
    public Sprite[] StepBtnSpr, StepBtnSpr_Choose;
    private int stepIndex;
    //
    [Header("[FunctionBtn]")]
    public GameObject ReplayBtn, ContinueBtn;
    //
    public float fadeTime = 0.5f;
    /// <summary>
    /// Vertical gap between step buttons: step 3 sits at y = -285 with the default 95.
    /// </summary>
    public float stepBtnSpacing = 95f;
    //
    #region 流程控制用
    private enum GameStatus { LOADING, FADEIN, START, FADEOUT, EXIT };
    /// <summary>
    /// Starts as LOADING, the first enum member, which matches the clip that Start opens.
    /// </summary>
    private GameStatus status;
    #endregion
    void Awake()
    {
        
    }
    void Start()
    {
        this.GetComponent<ChangeScenes>().ScenesID = exitScenesID;
        GetStartComponent();
        SetStartComponent();
    }
    void Update()
    {
        GameLoop();
    }
    //
    private void GetStartComponent()
    {
        
    }
    private void SetStartComponent()
    {
        LoadingObj = Instantiate(Resources.Load<GameObject>("A00_loading"));
        // Opens the first clip right after the loading object exists; ResetScenes destroys that
        // object once the clip has video.
        ClickStepBtn(0);
    }
    //
    private void GameLoop()
    {
        switch (status)
        {
            case GameStatus.LOADING:
                if (!AVProPlayer.Info.HasVideo())
                {
                    // Time counts only while no video is present; after 5 seconds the scene fades
                    // out and returns to the menu. PlayVideoClip resets the timer for each clip.
                    loadingTimer += Time.deltaTime;
                    if(loadingTimer >= 5f)
                    {
                        status = GameStatus.FADEOUT;
                    }
                }
                else
                {
                    currentCurtain = (isClipFadeIn == false) ? Curtain : VideoCurtain;
                    if (!isClipFadeIn)
                    {
                        ResetScenes();
                    }
                    status = GameStatus.FADEIN;
                }
                break;
            case GameStatus.FADEIN:
                // Fading is driven by VideoCurtain's alpha; on the first clip the main curtain
                // drops at the same rate, and the rest only clear VideoCurtain.
                if (VideoCurtain.color.a > 0)
                {
                    if (!isClipFadeIn)
                    {
                        Curtain.enabled = true;
                        Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                    }
                    VideoCurtain.enabled = true;
                    VideoCurtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    isClipFadeIn = true;
                    Curtain.enabled = false;
                    VideoCurtain.enabled = false;
                    status = GameStatus.START;
                }
                break;
            case GameStatus.FADEOUT:
                if (Curtain.color.a < 1)
                {
                    // Pauses on every frame of the fade so playback stays stopped while the screen
                    // darkens.
                    AVProPlayer.Pause();
                    Curtain.enabled = true;
                    Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    status = GameStatus.EXIT;
                }
                break;
            case GameStatus.EXIT:
                if (!isExit)
                {
                    isExit = true;
                    this.GetComponent<ChangeScenes>().GoScene();
                }
                break;
        }
    }
    public void LeaveScenes()
    {
        AVProPlayer.Pause();
        status = GameStatus.FADEOUT;
    }
    public void ResetScenes()
    {
        SetStepBtn();
        Destroy(LoadingObj);
    }
    //
    public void PlayVideoClip(int index)
    {
        // The stream address combines the course ID and the zero-based step index.
        string VideoPath = $"https://stream.media.example/streams/{playVideoID}_{index}.m3u8";
        MediaPathType type = MediaPathType.AbsolutePathOrURL;
        AVProPlayer.OpenMedia(new MediaPath(VideoPath, type), true);
        //
        VideoCurtain.enabled = true;
        // Resets the video curtain to opaque black so each new clip fades in from dark.
        VideoCurtain.color = Color.black;
        loadingTimer = 0;
        status = GameStatus.LOADING;
    }
    //
    private void SetStepBtn()
    {
        ValueHandle.ListObjectQuantityOpen(StepBtn, stepCount);
        // Positions only the first stepCount buttons, stacked downward from y = 0.
        for(int i = 0; i < stepCount; i++)
        {
            StepBtn[i].transform.localPosition = new Vector3(0, -stepBtnSpacing * i, 0);
        }
    }
    public void ClickStepBtn(int index)
    {
        // Clamps into 0..stepCount - 1; with 7 steps, Continue from step 6 asks for 7 and replays
        // step 6.
        if (index <= 0)
        {
            index = 0;
        }
        else if (index >= stepCount)
        {
            index = stepCount - 1;
        }
        stepIndex = index;
        //
        if(stepIndex != stepCount - 1)
        {
            ReplayBtn.transform.localPosition = new Vector3(540, -360, 0);
            ContinueBtn.transform.localPosition = new Vector3(750, -360, 0);
            ContinueBtn.SetActive(true);
        }
        else
        {
            ReplayBtn.transform.localPosition = new Vector3(750, -360, 0);
            ContinueBtn.SetActive(false);
        }
        //
        for(int i = 0; i < StepBtn.Length; i++)
        {
            StepBtn[i].GetComponent<Image>().sprite = StepBtnSpr[i];
        }
        StepBtn[index].GetComponent<Image>().sprite = StepBtnSpr_Choose[index];
        //播放影片
        PlayVideoClip(index);
    }
    public void ClickReplayBtn()
    {
        ClickStepBtn(stepIndex);
    }
    public void ClickContinueBtn()
    {
        ClickStepBtn(stepIndex + 1);
    }
}
