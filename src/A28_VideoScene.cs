/*
 * Plays a video in up to three streamed parts chosen by the static playVideoID, then returns to
 * the scene named by exitScenesID. Start checks the ID, picks a button group and mask by finding
 * the ID in typeCheckList, opens part 0 and waits in a coroutine that leaves the scene after 3
 * seconds without video. Once video is present, the volume and mute state shared through
 * VideoScene are restored and the curtain fades out. Each frame, Update slides the control panels,
 * enforces the eye-rest pause and moves to the next part near the end of the current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.EventSystems;

public class A28_VideoScene : MonoBehaviour
{
    public static string playVideoID;
    public static string exitScenesID;

    /*----[淡入淡出]----*/
    public float fadeTime = 0.5f;

    /*----[遮幕]----*/
    [Header("Curtain")]
    public Image Curtain;

    /*----[讀取]----*/
    private GameObject LoadingObj;
    private float loadingTimer;

    /*----[MediaPlayer]----*/
    [Header("Video")]
    public MediaPlayer mediaPlayer;

    /*----[音量]----*/
    [Header("[Sound]")]
    public Slider VolumeSlider;
    public GameObject[] MuteBtn;

    /*----[控制面板]----*/
    [Header("[CtrlBoard]")]
    public bool ctrlBoardState = false;
    private float ctrlBoardTimer = 0.0f;
    public float ctrlBoardMaxShowTime = 5.0f;
    [Space(5)]
    public RectTransform[] SlideObj = null;
    private List<Vector3> SlideObjStartPos = new List<Vector3>();
    private List<Vector3> SlideObjEndPos = new List<Vector3>();
    public float slideTime = 0.25f;
    /// <summary>
    /// Runs from 0 (panels shown) to slideTime (panels hidden) and sets how far each panel sits
    /// along its start-to-end path.
    /// </summary>
    private float slideTimer;

    /*----[影片]----*/
    [Header("影片按鈕")]
    public GameObject[] VideoBtnGroup = null;
    public List<Sprite> VideoBtnSpr_0;
    public List<Sprite> VideoBtnSpr_1;
    public List<Sprite> VideoBtnSpr_2;
    /// <summary>
    /// One sprite list per scene type, indexed by sceneType; in a list, entries 0 to 2 are the
    /// normal button sprites and entry i + 3 is the highlighted sprite for button i.
    /// </summary>
    private List<List<Sprite>> VideoBtnSpr = new List<List<Sprite>>();
    private bool autoPlay = true;

    public GameObject VideoCurtain = null;
    public GameObject Mask = null;
    public Sprite[] MaskSpr = null;
    /// <summary>
    /// Row of typeCheckList that holds playVideoID, which picks the VideoBtnGroup, MaskSpr and
    /// VideoBtnSpr entries; stays 1 when the ID is in no row.
    /// </summary>
    private int sceneType = 1;

    private string[][] typeCheckList = new string[][] {
        new string[] { "3359", "3368", "3925", "3926", "3927", "3928", "3945", "3947", "4177", "4179" },
        new string[] { "3361", "3387", "3415", "3669", "3670", "3792", "3793", "3946" },
        new string[] { "3576", "3577", "3578", "3579", "3580", "3581", "3582", "3583", "3663", "3664", "3791", "3929" }

    };

    private int videoIndex;
    /// <summary>
    /// Stops the loading timeout from calling GoScene again on later frames while the wait loop
    /// keeps running.
    /// </summary>
    private bool isQuit;

    private bool isRest;


    private void Start()
    {
        // The homework is marked done with playVideoID as the caller set it, before it is cut to
        // four characters below.
        if (exitScenesID == "MainLobby")
        {
            MainData.SetHomeworkDone(playVideoID);
            MainData.SaveAll();
        }

        if ( exitScenesID == null)
        {
            exitScenesID = "Scenes_A28";
        }

        // Keeps the first four characters, e.g. 3359_2 becomes 3359, the form that typeCheckList
        // and CheckVideoID expect.
        if (playVideoID != null && playVideoID.Length > 4)
        {
            playVideoID = playVideoID.Remove(4);
        }

        // Set before the ID check so that an invalid ID still leaves to the right scene.
        GetComponent<ChangeScenes>().ScenesID = exitScenesID;

        Debug.Log(!CheckVideoID(playVideoID));

        if ( !CheckVideoID(playVideoID))
        {
            GetComponent<ChangeScenes>().GoScene();
            return;
        }

        VideoBtnSpr.Add(VideoBtnSpr_0);
        VideoBtnSpr.Add(VideoBtnSpr_1);
        VideoBtnSpr.Add(VideoBtnSpr_2);

        //找到依照校內生活/品德/閱讀分類
        for ( int i = 0; i < typeCheckList.Length; i++)
        {
            for ( int j = 0; j < typeCheckList[i].Length; j++)
            {
                // A match in row i sets sceneType to i, and a match in a later row would override
                // an earlier one.
                if ( playVideoID == typeCheckList[i][j])
                {
                    sceneType = i;
                }
            }
        }

        VideoBtnGroup[sceneType].SetActive(true);

        Mask.GetComponent<Image>().sprite = MaskSpr[sceneType];

        PlayVideo(0);
        Curtain.enabled = true;

        LoadingObj = Instantiate(Resources.Load<GameObject>("A00_loading"));
        StartCoroutine(CheckResourceWasLoaded());
    }

    private void Update()
    {
        // Returns until the player reports video, so the panel, eye-rest and auto-advance logic
        // all wait for each load.
        while ( !mediaPlayer.Info.HasVideo())
        {
            return;
        }

        /*----[控制面板]----*/
        CtrlBoardSystem();

        //休息
        RestEyesSystem();

        // Advances when within 0.1 seconds of the end; after part 2, or once CancelAutoPlay has
        // run, playback stays on the current part.
        if(mediaPlayer.Control.GetCurrentTime() >= mediaPlayer.Info.GetDuration() - 0.1f && autoPlay == true && videoIndex != 2)
        {
            PlayVideo(videoIndex + 1);
        }

    }

    /// <summary>
    /// If the first part still has no video after 3 seconds, the scene is left; the setup below
    /// runs only after video appears.
    /// </summary>
    private IEnumerator CheckResourceWasLoaded()
    {
        while( !mediaPlayer.Info.HasVideo())
        {
            loadingTimer += Time.deltaTime;
            if(loadingTimer >= 3.0f && isQuit == false)
            {
                isQuit = true;
                GetComponent<ChangeScenes>().GoScene();
            }

            yield return null;
        }

        /*----[音量偵測]----*/
        CreateVolumeSliderEvents();

        /*----[設定控制面板初始資料]----*/
        ResetCtrlBoard();

        //劃定音量
        VolumeSlider.value = VideoScene.volume;
        OnVolumeSliderDrag();

        //劃定靜音
        MuteAudio(VideoScene.mute);

        Destroy(LoadingObj);
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Started by every PlayVideo call: once the new part has video, VideoCurtain fades from opaque
    /// to clear over fadeTime seconds.
    /// </summary>
    private IEnumerator CheckVideoWasLoaded()
    {
        while (!mediaPlayer.Info.HasVideo())
        {
            yield return null;
        }

        while (VideoCurtain.GetComponent<Image>().color.a > 0.0f)
        {
            VideoCurtain.GetComponent<Image>().color -= new Color( 0, 0, 0, Time.deltaTime / fadeTime);
            yield return null;
        }
    }

    /*--------回呼音量改變調整--------*/
    private void CreateVolumeSliderEvents()
    {
        // Volume follows pointer-down and drag on the slider; without an EventTrigger component on
        // it, no listener is added.
        if (VolumeSlider != null)
        {
            EventTrigger trigger = VolumeSlider.gameObject.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
                pointerDownEntry.eventID = EventTriggerType.PointerDown;
                pointerDownEntry.callback.AddListener((data) => { OnVolumeSliderDrag(); });
                trigger.triggers.Add(pointerDownEntry);

                EventTrigger.Entry dragEntry = new EventTrigger.Entry();
                dragEntry.eventID = EventTriggerType.Drag;
                dragEntry.callback.AddListener((data) => { OnVolumeSliderDrag(); });
                trigger.triggers.Add(dragEntry);
            }
        }
    }

    private void OnVolumeSliderDrag()
    {
        if (mediaPlayer && mediaPlayer.Control != null)
        {
            VideoScene.volume = VolumeSlider.value;
            ApplyAudioVolume();
        }
    }

    private void ApplyAudioVolume()
    {
        if (mediaPlayer)
        {
            mediaPlayer.AudioVolume = VideoScene.volume;
        }
    }

    /*--------調整自動隱藏控制面板--------*/

    private void ResetCtrlBoard()
    {
        // Needs at least three SlideObj entries: the current layout becomes the shown positions,
        // then panels 0, 1 and 2 move 220 units up, right and down, and those become the hidden
        // positions.
        for( int i = 0; i < SlideObj.Length; i++)
        {
            SlideObjStartPos.Add(SlideObj[i].transform.localPosition);
        }

        SlideObj[0].transform.localPosition = SlideObjStartPos[0] + Vector3.up * 220;
        SlideObj[1].transform.localPosition = SlideObjStartPos[1] + Vector3.right * 220;
        SlideObj[2].transform.localPosition = SlideObjStartPos[2] + Vector3.down * 220;

        for ( int i = 0; i < SlideObj.Length; i++)
        {
            SlideObjEndPos.Add(SlideObj[i].transform.localPosition);
        }

        slideTimer = slideTime;
    }

    public void CallCtrlBoard()
    {
        // Toggles only when no slide is in progress, i.e. the timer rests at 0 or slideTime.
        if( slideTimer == slideTime || slideTimer == 0)
        {
            ctrlBoardState = !ctrlBoardState;
        }
    }

    /// <summary>
    /// Places each panel at start + (end - start) * slideTimer / slideTime; with slideTime 0.25 and
    /// slideTimer 0.125, a panel sits halfway, 110 units from its shown position.
    /// </summary>
    private void CtrlBoardSystem()
    {
        //下
        if ( ctrlBoardState == true)
        {
            if( slideTimer > 0)
            {
                slideTimer -= Time.deltaTime;
                if(slideTimer < 0)
                {
                    slideTimer = 0;
                }

                for (int i = 0; i < SlideObj.Length; i++)
                {
                    SlideObj[i].transform.localPosition = SlideObjStartPos[i] + ( SlideObjEndPos[i] - SlideObjStartPos[i]) * (slideTimer/ slideTime);
                }
            }

            ctrlBoardTimer += Time.deltaTime;
            // Hides the panels after ctrlBoardMaxShowTime seconds pass without the left mouse
            // button held.
            if ( ctrlBoardTimer >= ctrlBoardMaxShowTime)
            {
                ctrlBoardState = false;
            }
        }
        //上
        else
        {
            if ( slideTimer < slideTime)
            {
                slideTimer += Time.deltaTime;

                for (int i = 0; i < SlideObj.Length; i++)
                {
                    SlideObj[i].transform.localPosition = SlideObjStartPos[i] + (SlideObjEndPos[i] - SlideObjStartPos[i]) * (slideTimer / slideTime);
                }
            }
            else
            {
                // Snaps to exactly slideTime once reached, which CallCtrlBoard needs to allow the
                // next toggle.
                slideTimer = slideTime;
            }
        }

        if ( Input.GetMouseButton(0))
        {
            ctrlBoardTimer = 0;
        }
    }

    /*--------影片切換--------*/
    public void PlayVideo(int index)
    {
        videoIndex = index;

        //切換影片按鈕

        for ( int i = 0; i < VideoBtnGroup[sceneType].transform.childCount; i++)
        {
            VideoBtnGroup[sceneType].transform.GetChild(i).GetComponent<Image>().sprite = VideoBtnSpr[sceneType][i];
        }
        // Button index gets its highlighted sprite at index + 3 after all were reset, so index
        // must be 0 to 2.
        VideoBtnGroup[sceneType].transform.GetChild(index).GetComponent<Image>().sprite = VideoBtnSpr[sceneType][index + 3];

        //正式區
        string videoPath = string.Format("https://stream.example/streams/{0}_{1}.m3u8", playVideoID, (index+1));

        var mediaType = MediaPathType.AbsolutePathOrURL;

        // The stream address is built from playVideoID and index + 1, so index 0 opens part 1; the
        // second argument starts playback once opened.
        mediaPlayer.OpenMedia(new MediaPath(videoPath , mediaType), true);

        VideoCurtain.GetComponent<Image>().color = new Color(0, 0, 0, 1);
        StartCoroutine(CheckVideoWasLoaded());
    }

    /*--------取消自動撥放--------*/
    public void CancelAutoPlay()
    {
        // Nothing here sets autoPlay back to true, so auto-advance stays off for the rest of the
        // scene.
        autoPlay = false;
    }

    /*--------靜音--------*/
    public void MuteAudio(bool mute)
    {
        // MuteBtn[0] is shown while sound is on and MuteBtn[1] while muted.
        VideoScene.mute = mute;
        mediaPlayer.AudioMuted = mute;

        if ( mute == true)
        {
            MuteBtn[0].SetActive(false);
            MuteBtn[1].SetActive(true);
        }
        else
        {
            MuteBtn[0].SetActive(true);
            MuteBtn[1].SetActive(false);
        }
    }

    /*--------淡入/淡出--------*/
    private IEnumerator FadeIn()
    {
        // Alpha drops by Time.deltaTime / fadeTime each frame, so with fadeTime 0.5 the curtain
        // clears in about half a second.
        while (Curtain.color.a > 0.0f)
        {
            Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
            yield return null;
        }

        Curtain.enabled = false;
    }

    private IEnumerator FadeOut()
    {
        mediaPlayer.Pause();
        Curtain.enabled = true;

        while (Curtain.color.a < 1.0f)
        {
            Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
            yield return null;
        }

        VideoScene.volume = VolumeSlider.value;
        GetComponent<ChangeScenes>().GoScene();
    }

    public void CallFadeOut()
    {
        StartCoroutine(FadeOut());
    }

    /*--------檢測playVideoID是否為四位數字--------*/
    private bool CheckVideoID(string input)
    {
        // Accepts exactly four characters that parse as an int from 0 to 9999; for example, 3359
        // passes, while null, 335 and 33a9 fail, and -123 parses but fails the range check.
        if ( input == null)
        {
            return false;
        }

        if(input.Length != 4)
        {
            return false;
        }
        else
        {
            return int.TryParse(input, out int number) && number >= 0 && number <= 9999;
        }
    }

    /*--------休息--------*/
    private void RestEyesSystem()
    {
        // While eye rest is on, each frame rewinds to the start and pauses; when rest ends, Play
        // is called once.
        if (SystemData.eyeSystem)
        {
            isRest = true;
            mediaPlayer.Rewind(false);
            mediaPlayer.Pause();
        }
        else
        {
            if (isRest)
            {
                isRest = false;
                mediaPlayer.Play();
            }
        }
    }
}
