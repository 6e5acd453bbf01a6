/*
 * Plays one streamed video chosen through static fields set before the scene loads, and runs a
 * per-frame state machine around it. Start checks the ID, opens the stream and shows a loading
 * object. GameLoop then waits up to five seconds for video, clears the curtain and watches for the
 * end. On an error, a timeout or a leave request, it closes the curtain and hands over to
 * ChangeScenes.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The generic video player scene "VideoScene": plays playVideoID and returns to exitScenesID.
/// Status moves LOADING → FADEIN → START, or to FADEOUT on error or timeout, then to EXIT, which
/// loads exitScenesID. CtrlBoard is its control overlay.
/// </summary>
public class VideoScene : MonoBehaviour
{
    /// <summary>
    /// Must be exactly four digits, such as "0042", or the scene leaves at once.
    /// </summary>
    public static string playVideoID;
    public static string exitScenesID;
    /// <summary>
    /// Static so that volume and mute carry over to the next visit of this scene.
    /// </summary>
    public static float volume = 1f;
    public static bool mute;

    [Header("[Curtain]")]
    public Image Curtain;
    private GameObject LoadingObj;
    public float fadeTime = 0.5f;
    /// <summary>
    /// Counts only frames that have no video, and is never reset.
    /// </summary>
    float loadingTimer;
    private enum GameStatus { LOADING, FADEIN, START, FADEOUT, EXIT }
    private GameStatus status;
    private bool isExit;
    /// <summary>
    /// Limits homework completion to the first finish of this visit; replays do not repeat it.
    /// </summary>
    bool firstVideo = true;
    /// <summary>
    /// Stops the finish check from reopening the end board every frame until ReplayVideo clears it.
    /// </summary>
    bool isEnd;

    [Header("[Video]")]
    public MediaPlayer mediaPlayer;     //場景中的 "Video Player AVPro"

    [Header("[CtrlBoard]")]
    public CtrlBoard ctrlBoard;

    void Start()
    {
        // Set first so that EXIT goes to the right scene even when the ID is rejected.
        GetComponent<ChangeScenes>().ScenesID = exitScenesID;
        // 控制板找到場景中的播放器
        StartCoroutine(ctrlBoard.FindComponent());
        ctrlBoard.CallEndBoard(false);

        // 確認影片ID合法性
        if (!CheckVideoID(playVideoID))
        {
            Debug.Log("影片ID錯誤!");
            // Skips LOADING entirely; otherwise status starts at LOADING, the enum's first value.
            status = GameStatus.FADEOUT;
        }
        else
        {
            LoadVideo();

            LoadingObj = Instantiate(Resources.Load<GameObject>("A00_loading"));
        }
    }

    void Update()
    {
        GameLoop();
    }

    void GameLoop()
    {
        switch (status)
        {
            case GameStatus.LOADING:
                // 5 秒內沒有影片就離開
                if (mediaPlayer.Info.HasVideo() == false)
                {
                    loadingTimer += Time.deltaTime;
                    // Five seconds of accumulated frame time, which is about 300 frames at 60 fps.
                    if (loadingTimer >= 5)
                    {
                        status = GameStatus.FADEOUT;
                    }
                }
                else
                {
                    Destroy(LoadingObj);
                    // 沿用上次的聲量與靜音
                    mediaPlayer.AudioVolume = volume;
                    ctrlBoard.ClickMuteBtn(mute);
                    ctrlBoard.ClearCtrlBoard(false);
                    status = GameStatus.FADEIN;
                }
                break;

            case GameStatus.FADEIN:
                if (Curtain.color.a > 0)
                {
                    Curtain.enabled = true;
                    // Alpha drops by deltaTime/fadeTime each frame, so with 0.5 a full curtain
                    // clears in about half a second.
                    Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    Curtain.enabled = false;
                    status = GameStatus.START;
                }
                break;

            case GameStatus.START:
                CheckVideoFinishi();
                break;

            case GameStatus.FADEOUT:
                if (Curtain.color.a < 1)
                {
                    // Pausing every frame keeps the stream still while the curtain closes.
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
                if (!isExit)
                {
                    // EXIT repeats every frame, so this flag makes the scene change happen once.
                    isExit = true;
                    GetComponent<ChangeScenes>().GoScene();
                }
                break;
        }
    }

    //影片播完:開結束板，收起控制板
    void CheckVideoFinishi()
    {
        if (!isEnd && mediaPlayer.Control.IsFinished())
        {
            isEnd = true;
            // 從功課表進來的，看完第一次就完成功課
            if (firstVideo)
            {
                firstVideo = false;
                // Only a return to MainLobby marks homework, using playVideoID as its id and
                // saving at once.
                if (exitScenesID == "MainLobby")
                {
                    MainData.SetHomeworkDone(playVideoID);
                    MainData.SaveAll();
                }
            }
            ctrlBoard.ClearCtrlBoard(true);
            ctrlBoard.CallEndBoard(true);
        }
    }

    /// <summary>
    /// 結束板:重看
    /// </summary>
    public void ReplayVideo()
    {
        // isEnd is reset but firstVideo is not, so a replayed ending opens the board again without
        // marking homework a second time.
        isEnd = false;
        ctrlBoard.CallEndBoard(false);
        ctrlBoard.ClearCtrlBoard(false);
        mediaPlayer.Control.Rewind();
        ctrlBoard.ClickCtrlBtn("Play");
    }

    /// <summary>
    /// 結束板或返回鍵:離開
    /// </summary>
    public void LeaveScenes()
    {
        mediaPlayer.Pause();
        // Works from any state; the curtain closes from its current alpha.
        status = GameStatus.FADEOUT;
    }

    bool CheckVideoID(string input)
    {
        if (input == null) { return false; }
        if (input.Length != 4) { return false; }
        // Length was already checked, so this accepts any four characters that parse as a
        // non-negative int.
        return int.TryParse(input, out int Data) && Data >= 0 && Data <= 9999;
    }

    //讀取影片
    void LoadVideo()
    {
        string mediaPath = "https://media.example/streams/" + playVideoID + ".m3u8";
        // The second argument makes playback start as soon as the media opens.
        mediaPlayer.OpenMedia(new MediaPath(mediaPath, MediaPathType.AbsolutePathOrURL), true);
    }
}
