/*
 * Drives the on-screen control board for an AVPro video. It slides groups of UI elements in and
 * out and keeps a time slider, volume slider, mute buttons and a time label in step with the
 * MediaPlayer. It also turns button clicks into play, pause and seek calls. Awake sets the lock
 * flags from MainLobby and SystemData, Start records slide positions and wires EventTrigger
 * entries, and each Update blends the slide groups, refreshes the slider and text, and hides the
 * board after a period without the mouse held. Volume and mute are read from and written back to
 * static fields on VideoScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using RenderHeads.Media.AVProVideo;
using TMPro;

public class CtrlBoard : MonoBehaviour
{
    //****************************************************************************************************
    #region 參數
    //****************************************************************************************************

    public Audio audio;
    //音效音樂內容
    [System.Serializable]
    public class Audio
    {
        //音效物件陣列
        public AudioSource[] SE;          //音效物件
        public AudioClip SE_Click;        //按鈕點擊聲
    }


    [Header("[AVPro]")]
    public MediaPlayer AVProPlayer;


    [Header("[CtrlBoard]")]
    public bool ctrlBoardState = false;          //控制板狀態(開 E 關 D)
    float ctrlBoardMaxShowTime = 5f;            //控制板最大顯示時間
    float ctrlBoardTimer = 0;                   //控制板顯示計時器

    [Header("[SlideObj]")]
    public SlideObj slideObj;
    /// <summary>
    /// Keyed by the array reference taken from slideObj, so each of the four groups has its own
    /// list, in the same order as the array's elements.
    /// </summary>
    Dictionary<RectTransform[], List<Vector3>> SlideObjStartPos = new Dictionary<RectTransform[], List<Vector3>>();     //可滑動物件開始位置
    Dictionary<RectTransform[], List<Vector3>> SlideObjEndPos = new Dictionary<RectTransform[], List<Vector3>>();     //可滑動物件結束位置
    float slideTime = 0.25f;                    //移動時間(秒)
    /// <summary>
    /// Runs from 0, where every element sits at its start position (board shown), to slideTime,
    /// where every element sits at its end position; SlideObjSystem divides it by slideTime to get
    /// the blend factor.
    /// </summary>
    float slideTimer;                           //移動計時器

    //可滑動物件內容
    [System.Serializable]
    public class SlideObj
    {
        public RectTransform[] Top;         //上方物件陣列
        public RectTransform[] Bottom;      //下方物件陣列
        public RectTransform[] Left;        //左方物件陣列
        public RectTransform[] Right;       //右方物件陣列
    }


    [Header("[TimeSlider]")]
    public Slider TimeSlider;
    /// <summary>
    /// Set only by the Play and Pause buttons, so a timeline drag resumes playback only if the
    /// video was playing before the drag.
    /// </summary>
    bool isPlaying = true;     //目前是否正在播放影片
    /// <summary>
    /// While true, UpdateTimeSlider stops writing the slider value, so the user's drag is not
    /// overwritten each frame.
    /// </summary>
    bool isDragTimeline = false;   //是否正在拖動時間軸


    [Header("[Sound]")]
    public Slider VolumeSlider;
    public GameObject[] MuteBtn;                //靜音按鈕陣列(0:靜音 1:有聲)

    [Header("[CtrlBtn]")]
    public GameObject CtrlBtnGroup;             //控制按鈕群組(父物件)
    public CtrlBtn ctrlBtn;
    //控制按鈕物件內容
    [System.Serializable]
    public class CtrlBtn
    {
        public RectTransform RewindBtn;          //倒轉按鈕(0:可操作 1:不可操作)
        public Sprite[] RewindBtnSpr;
        public RectTransform TimeBackBtn;        //倒退按鈕(0:可操作 1:不可操作)
        public Sprite[] TimeBackBtnSpr;
        public RectTransform PlayBtn;            //播放按鈕(0:可操作 1:不可操作)
        public Sprite[] PlayBtnSpr;
        public RectTransform PauseBtn;           //暫停按鈕(0:可操作 1:不可操作)
        public Sprite[] PauseBtnSpr;
        public RectTransform TimeForwardBtn;     //快進按鈕(0:可操作 1:不可操作)
        public Sprite[] TimeForwardBtnSpr;
    }


    [Header("[TimerText]")]
    public TextMeshProUGUI TimerText;

    [Header("[EndBoard]")]
    public GameObject EndBoard;


    [Header("開關功能(開場讀取)")]
    [Tooltip("是否鎖定時間拉條")]
    public bool lockTimeSlider;
    [Tooltip("是否隱藏時間拉條")]
    public bool hideTimeSlider;
    [Tooltip("是否鎖定控制按鈕")]
    public bool lockCtrlBtn;
    [Tooltip("是否隱藏控制按鈕")]
    public bool hideCtrlBtn;
    [Tooltip("是否隱藏影片時間")]
    public bool hideVideoTime;

    #endregion

    //****************************************************************************************************
    #region 開始與更新
    //****************************************************************************************************
    // Start is called before the first frame update
    void Awake()
    {
        // Overrides the Inspector values: homework mode outside exhibit mode locks both the
        // timeline and the buttons, and any other case unlocks both. This has to happen before
        // Start, which reads these flags when wiring events.
        if (MainLobby.HomeWorkFlag == true && SystemData.exhibitMode == false)//功課頁
        {
            lockTimeSlider = true;
            lockCtrlBtn = true;
        }
        else
        {
            lockTimeSlider = false;
            lockCtrlBtn = false;
        }
    }

    void Start()
    {
        // Must run before the first Update, because SlideObjSystem reads the position lists built
        // here.
        SetSlideObj();                  //設置可滑動物件參數

        SetTimelineEvents();           //設置時間拉條事件

        SetAudioComponent();            //設置聲音元件

        SetCtrlBtn();                  //設置控制按鈕

        SetTimerText();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTimeSlider();

        CtrlBoardSystem();
        UpdateTimerText();
    }

    /// <summary>
    /// Starting slideTimer at slideTime puts every group at its end position, so the board begins
    /// slid out.
    /// </summary>
    void SetSlideObj()//設置可滑動物件參數
    {
        //Top
        SetSlideObjTool(slideObj.Top, Vector3.up);

        //Bottom        
        SetSlideObjTool(slideObj.Bottom, Vector3.down);

        //Left
        SetSlideObjTool(slideObj.Left, Vector3.left);

        //Right
        SetSlideObjTool(slideObj.Right, Vector3.right);


        //移動計時器
        slideTimer = slideTime;
    }

    /// <summary>
    /// Records each element's current local position as its start, and that position plus vector *
    /// 220 as its end. An empty array adds no dictionary entry, and SlideObjSystem then never
    /// indexes it. Calling this twice for the same array would append a second set of positions.
    /// </summary>
    void SetSlideObjTool(RectTransform[] SlideObj, Vector3 vector)
    {
        foreach (var item in SlideObj)
        {
            if (!SlideObjStartPos.ContainsKey(SlideObj))
            {
                SlideObjStartPos[SlideObj] = new List<Vector3>();
                SlideObjEndPos[SlideObj] = new List<Vector3>();
            }

            SlideObjStartPos[SlideObj].Add(item.transform.localPosition);
            SlideObjEndPos[SlideObj].Add(item.transform.localPosition + vector * 220);
        }
    }
    #endregion

    //****************************************************************************************************
    #region 控制板與滑動物件
    //****************************************************************************************************

    //呼叫控制板
    public void CallCtrlBoard()
    {
        // Only flips the flag; the slide itself happens over the following frames in
        // CtrlBoardSystem, and the show timer is not cleared here.
        ctrlBoardState = !ctrlBoardState;   //控制板狀態
    }

    void CtrlBoardSystem()
    {
        if (ctrlBoardState)
        {
            // Counting down slides the groups toward their start positions. For example, with
            // slideTime 0.25, after 0.1 s the timer is 0.15 and the factor is 0.6, so each element
            // is still 60% of the way toward its end position.
            if (slideTimer > 0) //移動時間大於0
            {
                slideTimer -= Time.deltaTime;
                if (slideTimer < 0) slideTimer = 0; //移動時間小於0 補貨上限(移動時間等於0)
            }

            // Counts only while the board is shown; at 5 s the board hides itself.
            ctrlBoardTimer += Time.deltaTime;
            if (ctrlBoardTimer >= ctrlBoardMaxShowTime)
            {
                ctrlBoardState = false;
            }
        }
        else
        {
            // While the board is hidden, the timer climbs back to slideTime, sliding the groups
            // out again.
            if (slideTimer < slideTime) //移動時間小於上限
            {
                slideTimer += Time.deltaTime;

            }
            else
            {
                slideTimer = slideTime; //移動時間達到上限(移動時間等於上限)
            }
        }


        // Holding the left mouse button anywhere clears the show timer each frame, whether or not
        // the board is shown.
        if (Input.GetMouseButton(0))
        {
            ctrlBoardTimer = 0;
        }


        SlideObjSystem(slideObj.Top);
        SlideObjSystem(slideObj.Bottom);
        SlideObjSystem(slideObj.Left);
        SlideObjSystem(slideObj.Right);

    }

    /// <summary>
    /// Linear blend between the recorded start and end positions. Index i matches the order in
    /// which SetSlideObjTool added positions, so the arrays must keep their order after Start.
    /// </summary>
    void SlideObjSystem(RectTransform[] SlideObj)
    {
        for (int i = 0; i < SlideObj.Length; i++)
        {
            SlideObj[i].transform.localPosition = SlideObjStartPos[SlideObj][i] + (SlideObjEndPos[SlideObj][i] - SlideObjStartPos[SlideObj][i]) * (slideTimer / slideTime);
        }
    }

    /// <summary>
    /// Passing true hides the time slider and the button group; false shows them again.
    /// </summary>
    public void ClearCtrlBoard(bool index)
    {
        TimeSlider.gameObject.SetActive(!index);
        CtrlBtnGroup.SetActive(!index);
    }
    #endregion

    //****************************************************************************************************
    #region 時間拉條
    //****************************************************************************************************
    void SetTimelineEvents() //設置時間拉條事件
    {
        // When locked, no drag handlers are added, so isDragTimeline stays false and
        // UpdateTimeSlider keeps resetting the slider to the video position.
        if (lockTimeSlider == true) return;


        // Entries are added only if the slider already carries an EventTrigger; none is created
        // here.
        EventTrigger trigger = TimeSlider.gameObject.GetComponent<EventTrigger>();
        if (trigger != null)
        {
            //按下
            var beginDragEntry = new EventTrigger.Entry();
            beginDragEntry.eventID = EventTriggerType.PointerDown;
            beginDragEntry.callback.AddListener((data) => { OnTimeSliderBeginDrag(); });
            trigger.triggers.Add(beginDragEntry);

            //放開
            var endDragEntry = new EventTrigger.Entry();
            endDragEntry.eventID = EventTriggerType.PointerUp;
            endDragEntry.callback.AddListener((data) => { OnTimeSliderEndDrag(); });
            trigger.triggers.Add(endDragEntry);
        }
    }

    void OnTimeSliderBeginDrag() //拖動開始
    {
        // Pauses during the drag but leaves isPlaying unchanged, so OnTimeSliderEndDrag still
        // knows the state from before the drag.
        if (AVProPlayer && AVProPlayer.Control != null) //影片必須初始化完成
        {
            isDragTimeline = true;

            AVProPlayer.Pause();//暫停影片
        }
    }

    void OnTimeSliderEndDrag() //拖動結束
    {
        if (AVProPlayer && AVProPlayer.Control != null) //影片必須初始化完成
        {
            isDragTimeline = false;

            TimeRange timeRange = GetTimelineRange();

            // Maps the 0–1 slider value onto the seekable range; for example, start 0, duration
            // 120 and value 0.25 seek to 30 s.
            double newTime = timeRange.startTime + TimeSlider.value * timeRange.duration;  //取得改變的秒數
            AVProPlayer.Control.Seek(newTime);    //設定影片播放進度

            if (isPlaying) //如果拖曳前是播放狀態
            {
                AVProPlayer.Play(); //播放影片
            }
        }
    }

    void UpdateTimeSlider()
    {
        // Applied every frame, so while hideTimeSlider is set the slider cannot stay active.
        if (hideTimeSlider) { TimeSlider.gameObject.SetActive(false); }

        TimeRange timeRange = GetTimelineRange();

        if (TimeSlider && !isDragTimeline)
        {
            double percent = 0;
            // A zero duration leaves the fraction at 0 instead of dividing by it. Example: current
            // 45 s, start 0 and duration 90 give 0.5.
            if (timeRange.duration > 0)
            {
                percent = (AVProPlayer.Control.GetCurrentTime() - timeRange.startTime) / timeRange.duration;
            }

            TimeSlider.value = Mathf.Clamp01((float)percent); //限制在0到1之間
        }
    }

    TimeRange GetTimelineRange()
    {
        TimeRange timeRange = new TimeRange();
        // Without media info the default-constructed TimeRange is returned.
        if (AVProPlayer.Info != null)
        {
            timeRange = Helper.GetTimelineRange(AVProPlayer.Info.GetDuration(), AVProPlayer.Control.GetSeekableTimes());
        }

        return timeRange;
    }

    #endregion

    //****************************************************************************************************
    #region 音量
    //****************************************************************************************************

    void SetAudioComponent() //設置聲音元件
    {

        if (VolumeSlider != null)
        {
            // Restores the volume and mute state kept on VideoScene, so they carry over from
            // earlier uses.
            VolumeSlider.value = VideoScene.volume;     //設置音量
            AVProPlayer.AudioMuted = VideoScene.mute;   //設置最否靜音

            EventTrigger trigger = VolumeSlider.gameObject.GetComponent<EventTrigger>();
            if (trigger != null)
            {
                //按下
                var dragEntry = new EventTrigger.Entry();
                // Pointer down and drag both call OnVolumeSliderDrag, so a tap and a continuous
                // drag each update the player and the stored volume.
                dragEntry.eventID = EventTriggerType.PointerDown;
                dragEntry.callback.AddListener((data) => { OnVolumeSliderDrag(); });
                trigger.triggers.Add(dragEntry);

                //拖曳
                var endDragEntry = new EventTrigger.Entry();
                endDragEntry.eventID = EventTriggerType.Drag;
                endDragEntry.callback.AddListener((data) => { OnVolumeSliderDrag(); });
                trigger.triggers.Add(endDragEntry);
            }
        }

        // Pushes the restored slider value into the player even when no trigger was set up; with
        // no slider the player keeps its volume, and the stored mute state still applies.
        if (VolumeSlider != null) OnVolumeSliderDrag();
        // Runs whether or not a slider exists, applying the stored mute state to the player and
        // the mute buttons.
        ClickMuteBtn(VideoScene.mute); //呼叫靜音功能
    }

    void OnVolumeSliderDrag() //當音量條位置有改變
    {
        AVProPlayer.AudioVolume = VolumeSlider.value;   //設定聲音為音量條的值
        VideoScene.volume = VolumeSlider.value; //紀錄音量
    }

    public void ClickMuteBtn(bool mute) //靜音按鈕功能
    {
        AVProPlayer.AudioMuted = mute; //控制影片是否靜音
        // Muted selects index 1 and unmuted selects index 0 of MuteBtn, which is passed to
        // ValueHandle.ListObjectAssignOpen.
        int index = (mute == true) ? 1 : 0; //用物件順序來設定靜音按鈕圖片
        ValueHandle.ListObjectAssignOpen(MuteBtn, index);
        // Stored from the player's property after assignment, not from the argument.
        VideoScene.mute = AVProPlayer.AudioMuted; //紀錄靜音狀態
    }

    #endregion

    //****************************************************************************************************
    #region 控制按鈕
    //****************************************************************************************************
    void SetCtrlBtn()
    {
        //倒轉按鈕事件設置
        SetCtrlBtnTool(ctrlBtn.RewindBtn, ctrlBtn.RewindBtnSpr, "Rewind");

        //倒退按鈕事件設置
        SetCtrlBtnTool(ctrlBtn.TimeBackBtn, ctrlBtn.TimeBackBtnSpr, "TimeBack");

        //播放按鈕事件設置
        SetCtrlBtnTool(ctrlBtn.PlayBtn, ctrlBtn.PlayBtnSpr, "Play");

        //暫停按鈕事件設置
        SetCtrlBtnTool(ctrlBtn.PauseBtn, ctrlBtn.PauseBtnSpr, "Pause");

        //快進按鈕事件設置
        SetCtrlBtnTool(ctrlBtn.TimeForwardBtn, ctrlBtn.TimeForwardBtnSpr, "TimeForward");

        // Hiding comes after wiring, so the buttons keep their triggers if the group is shown
        // later.
        if (hideCtrlBtn) { CtrlBtnGroup.SetActive(false); }    
    }

    /// <summary>
    /// Adds a new EventTrigger whose click entry runs ClickCtrlBtn with the captured command string
    /// and plays the click sound. The sprite array needs element 0 when unlocked and element 1 when
    /// locked.
    /// </summary>
    void SetCtrlBtnTool(RectTransform ctrlBtn, Sprite[] ctrlBtnSpr, string command)
    {
        var newEventTrigger = ctrlBtn.gameObject.AddComponent<EventTrigger>();

        //新增按鈕自行點擊事件
        var entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback.AddListener((data) =>
        {
            ClickCtrlBtn(command);
            PlaySE(audio.SE_Click);
        });
        newEventTrigger.triggers.Add(entry);

        //設置按鈕圖片，可使用
        if (lockCtrlBtn == false)
        {
            ctrlBtn.GetComponent<Image>().sprite = ctrlBtnSpr[0];
            ctrlBtn.GetComponent<EventTrigger>().enabled = true;
        }
        //沒啟用
        else
        {
            ctrlBtn.GetComponent<Image>().sprite = ctrlBtnSpr[1];
            // With the trigger disabled, its click entry does not run, so a locked button only
            // shows its locked sprite.
            ctrlBtn.GetComponent<EventTrigger>().enabled = false;
        }
    }

    /// <summary>
    /// Commands match the strings passed in SetCtrlBtn; any other string does nothing.
    /// </summary>
    public void ClickCtrlBtn(string command)
    {
        switch (command)
        {
            case "Rewind"://倒轉功能
                AVProPlayer.Control.Rewind();
                break;
            case "TimeBack":
                // Seeks 5 s back from the current time; for example, from 12 s it seeks to 7 s.
                AVProPlayer.Control.SeekFast(AVProPlayer.Control.GetCurrentTime() - 5);
                break;
            case "Play"://播放功能
                // Play and Pause swap which of the two buttons is visible and set isPlaying, which
                // OnTimeSliderEndDrag reads.
                AVProPlayer.Control.Play();
                isPlaying = true;
                ctrlBtn.PlayBtn.gameObject.SetActive(false);
                ctrlBtn.PauseBtn.gameObject.SetActive(true);
                break;
            case "Pause"://按暫停按鈕
                AVProPlayer.Control.Pause();
                isPlaying = false;
                ctrlBtn.PlayBtn.gameObject.SetActive(true);
                ctrlBtn.PauseBtn.gameObject.SetActive(false);
                break;
            case "TimeForward":
                AVProPlayer.Control.SeekFast(AVProPlayer.Control.GetCurrentTime() + 5);
                break;
        }
    }
    #endregion

    //****************************************************************************************************
    #region 影片時間
    //****************************************************************************************************
    void SetTimerText()
    {
        // Only toggles the text component; UpdateTimerText still writes the text every frame.
        if (hideVideoTime == false) { TimerText.enabled = true; }
        else { TimerText.enabled = false; }
    }

    void UpdateTimerText()
    {
        // Runs every frame, so AVProPlayer, its Control and its Info must be available from the
        // first Update.
        string currentTime = Helper.GetTimeString(AVProPlayer.Control.GetCurrentTime(), false);         //目前時間一般轉成字串
        string endTime = Helper.GetTimeString(AVProPlayer.Info.GetDuration(), false);      //影片總時間一般轉成字串

        TimerText.text = string.Format("{0} / {1}", currentTime, endTime); //設置時間字串

        
    }
    #endregion

    //****************************************************************************************************
    #region 關閉影片結束板
    //****************************************************************************************************
    public void CallEndBoard(bool index)
    {
        EndBoard.SetActive(index);
    }
    #endregion

    //****************************************************************************************************
    #region 設置音效
    //****************************************************************************************************
    public void PlaySE(AudioClip SE_Clip)
    {
        // Uses the first AudioSource that is not playing; if all of them are busy, the clip is not
        // played.
        for (int i = 0; i < audio.SE.Length; i++)
        {
            if (!audio.SE[i].isPlaying)
            {
                audio.SE[i].clip = SE_Clip;
                audio.SE[i].Play();
                break;
            }
        }
    }

    #endregion


    /// <summary>
    /// Coroutine that must be started with StartCoroutine. It waits one frame, then looks up the
    /// object named "Video Player AVPro" and takes its MediaPlayer as AVProPlayer.
    /// </summary>
    public IEnumerator FindComponent()
    {
        yield return null;
        AVProPlayer = GameObject.Find("Video Player AVPro").GetComponent<MediaPlayer>();
    }
}
