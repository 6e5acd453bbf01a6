/*
 * Plays a streamed video chosen by the static playVideoID, then offers buttons that each play a
 * follow-up clip. Start trims and validates the ID, reads button data from data_ENVideo, sets the
 * exit scene, and either opens the stream or goes straight to fading out. Each frame, Update runs
 * a status machine (LOADING, FADEIN, START, FADEOUT, EXIT), then the eye-rest pause and the test
 * skip. When the stream first reports video, ResetScenes wires up volume, the sliding control
 * board and the buttons. In START, a finished video shows the buttons, and a button press opens a
 * numbered stream behind a curtain fade run by a coroutine.
 */
using RenderHeads.Media.AVProVideo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class A44_VideoScene : MonoBehaviour
{
    /// <summary>
    /// Read in Start, so it must be set before this scene loads. Start cuts it to its first four
    /// characters.
    /// </summary>
    public static string playVideoID;
    /// <summary>
    /// Names the scene to return to. When it is "MainLobby", finishing the first video also marks
    /// the homework as done.
    /// </summary>
    public static string exitScenesID;
    public Data_EnglishVideoList data_ENVideo;
    
    [Header("[Curtain]")]
    public Image Curtain;
    private GameObject LoadingObj;
    public float fadeTime = 0.5f;
    /// <summary>
    /// Counts seconds in LOADING without video. Reaching 5 s fades out to the exit scene.
    /// </summary>
    float loadingTimer;
    private enum GameStatus { LOADING ,FADEIN, START, FADEOUT, EXIT }
    private GameStatus status;
    private bool isExit;
    /// <summary>
    /// Makes sure the homework mark and save happen only when the first video finishes, not on
    /// every later frame or clip.
    /// </summary>
    bool firstVideo = true;

    [Header("[Video]")]
    public MediaPlayer mediaPlayer;

    [Header("[Sound]")]
    public Slider VolumeSlider;
    public GameObject[] MuteBtn;

    [Header("[CtrlBoard]")]
    public bool ctrlBoardState;
    public float ctrlBoardMaxShowTime = 5;
    float ctrlBoardTimer;
    [Header("[SlideObj]")]
    public RectTransform[] SlideObj;
    /// <summary>
    /// Authored panel positions, where the panels sit when shown. SlideObjEndPos holds the same
    /// positions pushed 220 units outward, where the panels hide.
    /// </summary>
    List<Vector3> SlideObjStartPos = new List<Vector3>();
    List<Vector3> SlideObjEndPos = new List<Vector3>();
    /// <summary>
    /// Equals slideTime when the panels are fully hidden and 0 when they are fully shown.
    /// </summary>
    float slideTimer;
    public float slideTime = 0.25f;

    [Header("[Button]")]
    public GameObject BtnGroup;
    /// <summary>
    /// Layout choice from the data. Values other than 0 and 1 leave position, size and gap at zero.
    /// </summary>
    int btnType;
    public Image ButtonBG;
    int btnCount;
    List<Sprite> BtnSpr = new List<Sprite>();
    public Sprite BtnBoardSpr;

    [Header("[Test]")]
    public TMPro.TextMeshProUGUI TestText;
    /// <summary>
    /// Toggled by Test_SuperSkip. While it is on, every frame seeks the playing stream to its end.
    /// </summary>
    private bool superSkipMod;

    void Start()
    {
        // Keeps the first four characters as the base ID. A null or shorter ID is left as it is
        // for CheckVideoID to reject.
        if (playVideoID != null && playVideoID.Length > 4)
            playVideoID = playVideoID.Remove(4);
        GetData();
        // Set before validation, so an invalid ID still fades out to exitScenesID.
        GetComponent<ChangeScenes>().ScenesID = exitScenesID;

        // 確認影片ID合法性
        if (!CheckVideoID(playVideoID))
        {
            Debug.Log("影片ID錯誤!");
            // No stream is opened and no loading object is created. FADEOUT starts from the
            // curtain's current alpha.
            status = GameStatus.FADEOUT;
        }
        else
        {
            LoadVideo();

            LoadingObj = Instantiate(Resources.Load<GameObject>("A00_loading"));
        }
    }
    void GetData() 
    {
        // Scans every entry. Each match appends its sprites to BtnSpr, and btnType, the background
        // and btnCount come from the last match. With no match btnCount stays 0, so no buttons
        // show and PlayVideoClip ignores every index.
        for (int i = 0; i < data_ENVideo.datas.Count; i++)
        {
            if (data_ENVideo.datas[i].ID == playVideoID)
            {
                btnType = data_ENVideo.datas[i].BtnType;
                ButtonBG.sprite = data_ENVideo.datas[i].BGImage;
                btnCount = data_ENVideo.datas[i].BtnSpr.Count;
                for (int j = 0; j < data_ENVideo.datas[i].BtnSpr.Count; j++)
                {
                    BtnSpr.Add(data_ENVideo.datas[i].BtnSpr[j]);
                }
            }
        }
    }
    void Update()
    {
        GameLoop();
        RestEyesSystem();
        Test_SuperSkipMod();
    }
    void GameLoop() 
    {
        switch (status)
        {
            case GameStatus.LOADING:
                // Uses HasVideo as the ready signal. ResetScenes runs once, on the move to FADEIN.
                if (mediaPlayer.Info.HasVideo() == false)
                {
                    loadingTimer += Time.deltaTime;
                    if (loadingTimer >= 5)
                    {
                        status = GameStatus.FADEOUT;
                    }
                }
                else
                {
                    ResetScenes();
                    status = GameStatus.FADEIN;
                }
                break;

            case GameStatus.FADEIN:
                // Alpha falls by deltaTime / fadeTime each frame, so the default 0.5 gives a
                // half-second fade.
                if (Curtain.color.a > 0)
                {
                    Curtain.enabled = true;
                    Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    Curtain.enabled = false;
                    status = GameStatus.START;
                }

                break;

            case GameStatus.START:
                CtrlBoardSystem();
                CheckVideoFinishi();
                break;

            case GameStatus.FADEOUT:
                if (Curtain.color.a < 1)
                {
                    // The player is paused on every frame of the fade-out.
                    mediaPlayer.Pause();
                    Curtain.enabled = true;
                    Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    status = GameStatus.EXIT;
                }
                break;

            case GameStatus.EXIT:
                // isExit makes sure GoScene runs only once, even though EXIT is hit on every
                // following frame.
                if (!isExit)
                {
                    isExit = true;
                    GetComponent<ChangeScenes>().GoScene();
                }
                break;
        }
    }
    public void LeaveScenes() 
    {
        // Can be called from any status, including LOADING, to fade out to exitScenesID.
        mediaPlayer.Pause();
        status = GameStatus.FADEOUT;
    }
    public void ResetScenes() 
    {
        SetVolumeEvents();
        SetCtrlBoard();
        SetButton();
        // Restores the stored mute state to both the player and the mute buttons.
        MuteAudio(VideoScene.mute);
        Destroy(LoadingObj);

        // 設置初始聲量
        VolumeSlider.value = VideoScene.volume;
        OnVolumeSliderDrag();
    }
    bool CheckVideoID(string input) 
    {
        // Needs exactly four characters that int.TryParse accepts. "0123" passes as 123, while
        // "-123" parses but fails the range test.
        if (input == null) { return false; }
        if (input.Length != 4) { return false; }
        if (int.TryParse(input, out int Data))
        {
            if (Data < 0 || Data > 9999) { return false; }
            else { return true; }
        }
        else{ return false; }
    }
    //讀取影片
    void LoadVideo() 
    {
        // Builds the stream path from the ID. The second OpenMedia argument starts playback on its
        // own, and TestText shows the path.
        string mediaPath = "https://media.example/streams/" + playVideoID + ".m3u8";
        MediaPathType pathType = MediaPathType.AbsolutePathOrURL;
        mediaPlayer.OpenMedia(new MediaPath(mediaPath, pathType), true);
        TestText.text = mediaPath;
    }
    /// <summary>
    /// 依照按鈕播放不同影片
    /// </summary>
    public void PlayVideoClip(int index) 
    {
        // Indexes at or above btnCount are ignored. The suffix is index + 1 padded to two digits:
        // index 0 gives "_01" and index 9 gives "_10".
        if (index >= btnCount) { return; }
        // 依照index播放對應影片
        string mediaPath,suffix;
        MediaPathType pathType;
        suffix = (index + 1).ToString().PadLeft(2, '0');
        mediaPath = "https://media.example/streams/" + playVideoID + "_" + suffix + ".m3u8";
        pathType = MediaPathType.AbsolutePathOrURL;
        mediaPlayer.OpenMedia(new MediaPath(mediaPath, pathType), true);
        TestText.text = mediaPath;

        // Status stays START while the coroutine fades, so the control board and the finish check
        // keep running.
        StartCoroutine(ChangeVideoFadeEffect());
    }
    void CheckVideoFinishi() 
    {
        // Runs on every frame while finished, which keeps the button group and its background
        // shown.
        if (mediaPlayer.Control.IsFinished()) {
            if (firstVideo) 
            {
                firstVideo = false;
                if (exitScenesID == "MainLobby") 
                {
                    // The homework key is the four-character ID followed by "A44".
                    MainData.SetHomeworkDone(playVideoID + "A44");
                    MainData.SaveAll();
                }
            }
            ButtonBG.enabled = true;
            BtnGroup.SetActive(true);
        } 
    }
    /// <summary>
    /// 換影片時的淡出淡入效果
    /// </summary>
    IEnumerator ChangeVideoFadeEffect() 
    {
        // Hides the buttons but keeps their background under the curtain while the next stream
        // loads.
        Curtain.enabled = true;
        ButtonBG.enabled = true;
        BtnGroup.SetActive(false);

        while (Curtain.color.a < 1)
        {
            Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
            yield return null;
        }
        // Waits under an opaque curtain until the new stream has video; as with the first load,
        // 5 s without video fades out to exitScenesID.
        float waitTimer = 0;
        // Waits under the opaque curtain until the new stream has video, as in the first load.
        // After 5 s without video it fades out to exitScenesID.
        while (mediaPlayer.Info.HasVideo() == false)
        {
            waitTimer += Time.deltaTime;
            if (waitTimer >= 5)
            {
                status = GameStatus.FADEOUT;
                yield break;
            }
            yield return null;
        }
        while (Curtain.color.a > 0)
        {
            Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
            yield return null;
        }
        // The button background is hidden only once the new clip is fully visible.
        Curtain.enabled = false;
        ButtonBG.enabled = false;
    }

    #region 聲量控制
    /// <summary>
    /// 設置聲量Slider事件觸發，改設聲量
    /// </summary>
    void SetVolumeEvents()
    {
        // Adds PointerDown and Drag listeners that both route to OnVolumeSliderDrag. Nothing is
        // wired unless the slider already has an EventTrigger component.
        if (VolumeSlider != null)
        {
            EventTrigger trigger = VolumeSlider.gameObject.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                // 添加 Pointer Down 事件觸發，按下Slider時
                EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry();
                pointerDownEntry.eventID = EventTriggerType.PointerDown;
                pointerDownEntry.callback.AddListener((data) => { OnVolumeSliderDrag(); });
                trigger.triggers.Add(pointerDownEntry);

                // 添加 Drag 事件觸發，拖曳Slider時
                pointerDownEntry = new EventTrigger.Entry();
                pointerDownEntry.eventID = EventTriggerType.Drag;
                pointerDownEntry.callback.AddListener((data) => { OnVolumeSliderDrag(); });
                trigger.triggers.Add(pointerDownEntry);
            }
        }
    }
    void OnVolumeSliderDrag()
    {
        VideoScene.volume = VolumeSlider.value;
        ApplyAudioVolume();
    }
    void ApplyAudioVolume()
    {
        mediaPlayer.AudioVolume = VideoScene.volume;
    }
    /// <summary>
    /// 靜音按鈕設置
    /// </summary>
    public void MuteAudio(bool mute)
    {
        VideoScene.mute = mute;
        mediaPlayer.AudioMuted = mute;
        // 顯示/隱藏音量按鈕
        int index = (mute == false) ? 0 : 1;
        ValueHandle.ListObjectAssignOpen(MuteBtn, index);
    }
    #endregion

    #region 操控面板
    void SetCtrlBoard() 
    {
        // 取得所有物件的起始位置
        for (int i = 0; i < SlideObj.Length; i++)
        {
            // Expects at least three SlideObj entries, because the next lines index 0 to 2.
            SlideObjStartPos.Add(SlideObj[i].transform.localPosition);
        }
        // 設定初始位置
        SlideObj[0].transform.localPosition = SlideObjStartPos[0] + (Vector3.up * 220);
        SlideObj[1].transform.localPosition = SlideObjStartPos[1] + (Vector3.right * 220);
        SlideObj[2].transform.localPosition = SlideObjStartPos[2] + (Vector3.down * 220);
        // 設定出現位置
        for (int i = 0; i < SlideObj.Length; i++)
        {
            SlideObjEndPos.Add(SlideObj[i].transform.localPosition);
        }
        // 設定Slide初始時間
        slideTimer = slideTime;
    }
    /// <summary>
    /// 按下叫出操控面板
    /// </summary>
    public void CallCtrlBoard() 
    {
        ctrlBoardState = !ctrlBoardState;
    }
    void CtrlBoardSystem()
    {
        if (ctrlBoardState)
        {
            if (slideTimer > 0)
            {
                slideTimer -= Time.deltaTime;
                if (slideTimer < 0)
                {
                    slideTimer = 0;
                }

                for (int i = 0; i < SlideObj.Length; i++)
                {
                    // Interpolates from shown to hidden by slideTimer / slideTime. With slideTime
                    // 0.25 and slideTimer 0.125, a panel sits halfway.
                    Vector3 tempDis = (SlideObjEndPos[i] - SlideObjStartPos[i]) * (slideTimer / slideTime);
                    SlideObj[i].transform.localPosition = SlideObjStartPos[i] + tempDis;
                }
            }
            // 一定時間自動關閉面板
            ctrlBoardTimer += Time.deltaTime;
            if (ctrlBoardTimer >= ctrlBoardMaxShowTime)
            {
                ctrlBoardState = false;
            }
        }
        else
        {
            if (slideTimer < slideTime)
            {
                slideTimer += Time.deltaTime;
                for (int i = 0; i < SlideObj.Length; i++)
                {
                    // Skips a panel that has no recorded start position.
                    if (SlideObjStartPos.Count >= i + 1)
                    {
                        Vector3 tempDis = (SlideObjEndPos[i] - SlideObjStartPos[i]) * (slideTimer / slideTime);
                        SlideObj[i].transform.localPosition = SlideObjStartPos[i] + tempDis;
                    }
                }
            }
            else
            {
                // Clamps any overshoot so the hidden state is exactly slideTime.
                slideTimer = slideTime;
            }
        }
        // 點擊螢幕時重設關閉計時器
        if (Input.GetMouseButton(0))
        {
            ctrlBoardTimer = 0;
        }
    }
    #endregion

    #region Button
    void SetButton() 
    {
        Vector2 ButtonPos = Vector2.zero;
        // The grid has 5 columns and 2 rows, so BtnGroup needs at least ten children.
        Vector2 ButtonCol = new Vector2(5, 2);
        Vector2 ButtonScale = Vector2.zero;
        Vector2 ButtonGap = Vector2.zero;
        switch (btnType)
        {
            case 0:
                ButtonPos = new Vector2(0, -367);
                ButtonScale = new Vector2(350, 90);
                ButtonGap = Vector2.zero;
                BtnGroup.GetComponent<Image>().enabled = false;
                break;
            case 1:
                ButtonPos = new Vector2(4, -390);
                ButtonScale = new Vector2(360, 115);
                ButtonGap = new Vector2(6, -8);
                BtnGroup.GetComponent<Image>().sprite = BtnBoardSpr;
                break;
        }
        BtnGroup.transform.localPosition = ButtonPos;

        for (int i = 0; i < ButtonCol.y; i++)
        {
            for (int j = 0; j < ButtonCol.x; j++)
            {
                // Children are numbered row by row: row 1, column 2 is child 7.
                int NowX = (i * (int)ButtonCol.x) + j;
                // Centers the grid on zero. For type 0 with width 350, column 0 is at -700 and
                // column 4 at 700, and the rows are at 45 and -45; type 1 then adds its gap.
                float tempX = (-ButtonScale.x) * (ButtonCol.x - 1) / 2 + (ButtonScale.x * j);
                float tempY = (ButtonScale.y) * (ButtonCol.y - 1) / 2 - (ButtonScale.y * i);
                Vector3 tempV = new Vector3((tempX + ButtonGap.x), (tempY + ButtonGap.y), 0);
                BtnGroup.transform.GetChild(NowX).localPosition = tempV;
            }
        }
        for (int i = 0; i < BtnGroup.transform.childCount; i++)
        {
            GameObject thisChild = BtnGroup.transform.GetChild(i).gameObject;
            // Only the first btnCount children are shown, each with its sprite from BtnSpr.
            if (i < btnCount)
            {
                thisChild.SetActive(true);
                thisChild.GetComponent<Image>().sprite = BtnSpr[i];
            }
            else 
            {
                thisChild.SetActive(false);
            }
        }
    }
    public void Test_Skip(GameObject gameObject) 
    {
        gameObject.GetComponent<Button>().enabled = false;
        gameObject.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().color = Color.gray;
        // Greys out and disables the test button, then plays the last clip.
        PlayVideoClip(btnCount - 1);
    }
    public void Test_SuperSkip(GameObject gameObject) 
    {
        superSkipMod = !superSkipMod;
        Color _newColor = superSkipMod ? Color.green : Color.white;
        gameObject.transform.GetChild(0).GetComponent<TMPro.TMP_Text>().color = _newColor;
    }

    /// <summary>
    /// 開啟後讓影片快轉到最後
    /// </summary>
    void Test_SuperSkipMod() 
    {
        if (superSkipMod && !mediaPlayer.Control.IsFinished())
        {
            // Jumps to the duration on every frame until the player reports the video as finished.
            mediaPlayer.Control.Seek(mediaPlayer.Info.GetDuration());
        }
    }
    #endregion

    /// <summary>
    /// 開啟護眼模式:暫停影片
    /// </summary>
    bool pause = false;
    /// <summary>
    /// While SystemData.eyeSystem is true, sets timeScale to 0, which freezes every
    /// deltaTime-driven fade, timer and slide here. Once it turns false after a pause, timeScale is
    /// set back to 1 on every frame, because pause is never cleared.
    /// </summary>
    void RestEyesSystem() 
    {
        //True:開啟護眼模式
        //False:關閉護眼模式
        if (SystemData.eyeSystem)
        {
            pause = true;
            Time.timeScale = 0f;
        }
        //此判斷避免關閉護眼模式導致無法播放影片
        else
        {
            if (pause)
            {
                Time.timeScale = 1f;
            }
        }
    }
}
