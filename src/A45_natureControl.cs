/*
 * Runs one lesson screen that plays short intro videos with voice-overs, shows answer choices, and
 * opens an animated card that plays a pronunciation clip. Start finds the lesson's group and
 * position from the ID picked on the menu. It then loads sprites, videos and audio through
 * Addressables in coroutines and keeps each handle so OnDestroy can release it. Once the videos
 * and answer sprites are in, Update fills the choices, and GameLoop fades in and steps through the
 * stages that the button handlers set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Unity.VisualScripting;

public class A45_natureControl : MonoBehaviour
{
    /// <summary>
    /// Answer sprites: 3 for most groups and 9 for group 1. In group 1 each tab owns a run of
    /// three, so tab t uses indexes 3t to 3t+2.
    /// </summary>
    private List<Sprite> AnsTxtSr = new List<Sprite>();
    private List<VideoClip> videoClipList = new List<VideoClip>();
    /// <summary>
    /// Voice-overs paired by index with videoClipList. Audio file 00 is kept apart as PronounceOs.
    /// </summary>
    private List<AudioClip> videoOsList = new List<AudioClip>();
    /// <summary>
    /// Six tab sprites for group 1: indexes 0–2 are the normal look and 3–5 are shown for the
    /// selected tab.
    /// </summary>
    private List<Sprite> TitleBtnSr = new List<Sprite>();
    /// <summary>
    /// Every handle from this screen's loads, released together in OnDestroy.
    /// </summary>
    private List<AsyncOperationHandle> LoadHandles = new List<AsyncOperationHandle>();
    private string AnsTxtPath = "/ans_txt/ans_txt000";
    private string VideoClipPath = "/intro/";
    private string OsPath = "/OS/";
    private string TitleBtnPath = "/titlebtn/";   

    [Header("共用區")]
    public Image Curtain;
    public ChangeScenes ChangeS;
    public AudioSource BGM_Player; // 背景音效
    public AudioSource VOC_Player; // 背景中聲音
    public AudioSource SE_Player; // 音效


    [Header("控制區")]
    public GameObject[] mainFrame; //介面 1說明 2選擇
    public GameObject[] Exception;
    public SpriteRenderer[] ExceptionBtn;
    public GameObject[] Robot;
    public GameObject ReplayBtn;
    public GameObject TitleTextObj; //01-04,05-10
    public Sprite[] TitleTextSr;
    public SpriteRenderer Tip_Txt; //說明
    public SpriteRenderer[] ChooseTip; //選擇
    public SpriteRenderer BgTitleObj;
    public SpriteRenderer FrameTitleID;
    public Sprite[] FrameTitleIDSr;
    public SpriteRenderer FrameTitleObj;
    public Animator BaseFrameAni;
    public VideoPlayer TopicVideo;
    public List<TitleSr_Data> TitleSrList;
    public AudioClip[] Robot_OS;



    private GameObject LoadPrefab;
    private GameObject BaseFramePre;
    private AudioClip PronounceOs;
    private bool LoadFlag;
    private bool FadeInFlag;
    private bool FadeOutFlag;
    private bool EnterExitBtn;
    /// <summary>
    /// True from BaseFrameOpen until FRAME_DOWN ends. While set, it blocks the card's play and
    /// close buttons and the replay button.
    /// </summary>
    private bool ButtonFlag;
    private int MenuIndex;
    private int TitleIndex;
    /// <summary>
    /// The selected tab in group 1. Each step moves the answer and video indexes on by three.
    /// </summary>
    private int LongVowelsIndex;
    private int ChooseTipIndex;
    private int RobotIndex; //0B12,1B13
    private string TitleName;
    private float WaitTime;
    private float WaitAniTime;
    private float fadeInTime = 0.5f;
    private float fadeOutTime = 0.5f;
    private GameStatus Stage;

    [System.Serializable]
    public class TitleSr_Data
    {
        public string[] IdName;
        public Sprite[] TitleSr;
    }

    enum GameStatus
    {
        READY,          //讀取
        WAIT_ROBOTOS,   //機器開始說
        VIDEO_PLAY,     //影片播放
        FRAME_DOWN,     //問題底框下降
        FRAME_OSPLAY,   //重複撥放字卡
        EXIT,
        NONE
    }

    #region//initial
    /// <summary>
    /// Finds the TitleSrList entry and position that hold Id and sets MenuIndex and TitleIndex from
    /// them. If Id is absent, both keep their previous values (0 on a fresh load).
    /// </summary>
    void SearchSetIndex(string Id)
    {
        for (int x = 0; x < TitleSrList.Count; x++)
        {
            for (int y = 0; y < TitleSrList[x].IdName.Length; y++)
            {
                if (TitleSrList[x].IdName[y] == Id)
                {
                    MenuIndex = x;
                    TitleIndex = y;
                    return;
                }
            }
        }
    }
    void Start()
    {
        MainData.LoadAll();
        GameObject _Lod = Resources.Load<GameObject>("A00_loading");
        LoadPrefab = Instantiate(_Lod);
        TitleName = A45_natureMenu.A45_TitleName;
        SearchSetIndex(TitleName);

        // Integer division lets two groups share each robot: MenuIndex 1 gives 1 / 2 = 0, and
        // MenuIndex 3 gives 3 / 2 = 1.
        RobotIndex = MenuIndex / 2;
        ValueHandle.ListObjectAssignOpen(Robot, RobotIndex);
        // Group 1 picks the second Exception entry; all other groups pick the first.
        ValueHandle.ListObjectAssignOpen(Exception, (MenuIndex == 1) ? 1 : 0);
        TitleTextObj.GetComponent<SpriteRenderer>().sprite = TitleTextSr[MenuIndex];
        BgTitleObj.sprite = TitleSrList[MenuIndex].TitleSr[TitleIndex];
        FrameTitleObj.sprite = TitleSrList[MenuIndex].TitleSr[TitleIndex];
        FrameTitleID.sprite = FrameTitleIDSr[MenuIndex];
        //Load
        StartCoroutine(LoadAnsTxt());
        StartCoroutine(LoadVideoClip());
        StartCoroutine(LoadAudioOS());
        // Only group 1 has the tab buttons.
        if (MenuIndex == 1)
        {
            StartCoroutine(LoadTitleBtn());
        }
        // BaseFramePre stays null until this completes; the card does not open before then.
        Addressables.LoadAssetAsync<GameObject>(TitleName + "/jump_anim.prefab").Completed += LoadAniPrefab;
        Addressables.LoadAssetAsync<Sprite>(TitleName + "/tip_txt.png").Completed += LoadtxtSprite;
        Stage = GameStatus.READY;
    }

    IEnumerator LoadAnsTxt()
    {
        // Files are numbered from 1, so the loop loads max - 1 sprites: 3, or 9 for group 1.
        int max = (MenuIndex == 1) ? 10 : 4;
        for (int i = 1; i < max; i++)
        {
            AsyncOperationHandle<Sprite> aoh = Addressables.LoadAssetAsync<Sprite>(TitleName + AnsTxtPath + i.ToString() + ".png");
            LoadHandles.Add(aoh);
            // Checked after waiting, so a load that fails at once or along the way returns to the
            // menu scene.
            yield return aoh;
            if (aoh.Status == AsyncOperationStatus.Failed)
            {
                SceneManager.LoadScene("Scenes_A45");
                Debug.LogError(TitleName + "資料異常..");
                yield break;
            }
            AnsTxtSr.Add(aoh.Result);
        }
    }
    IEnumerator LoadVideoClip()
    {
        int max = (MenuIndex == 1) ? 10 : 4;
        for (int i = 1; i < max; i++)
        {
            // Video names are the lesson ID plus _0 and the number, such as _01 to _03; group 1
            // goes up to _09.
            AsyncOperationHandle<VideoClip> aoh = Addressables.LoadAssetAsync<VideoClip>(TitleName + VideoClipPath + TitleName + "_0" + i.ToString() + ".mp4");
            LoadHandles.Add(aoh);
            yield return aoh;
            if (aoh.Status == AsyncOperationStatus.Failed)
            {
                SceneManager.LoadScene("Scenes_A45");
                Debug.LogError(TitleName + "資料異常..");
                yield break;
            }
            videoClipList.Add(aoh.Result);
        }
        // The answer sprites load in their own coroutine; loading has finished once both lists
        // are full.
        yield return new WaitUntil(() => AnsTxtSr.Count == max - 1);
        LoadFlag = true;
    }
    IEnumerator LoadAudioOS()
    {
        int max = (MenuIndex == 1) ? 10 : 4;
        // Unlike the other loaders, this one starts at 0. File 00 becomes PronounceOs and files 01
        // onward go into videoOsList, so its count matches videoClipList.
        for (int i = 0; i < max; i++)
        {
            AsyncOperationHandle<AudioClip> aoh = Addressables.LoadAssetAsync<AudioClip>(TitleName + OsPath + "0" + i.ToString() + ".mp3");
            LoadHandles.Add(aoh);
            yield return aoh;
            if (aoh.Status == AsyncOperationStatus.Failed)
            {
                SceneManager.LoadScene("Scenes_A45");
                Debug.LogError(TitleName + "資料異常..");
                yield break;
            }
            if (i == 0)
            {
                PronounceOs = aoh.Result;
            }
            else
            {
                videoOsList.Add(aoh.Result);
            }
        }
    }
    IEnumerator LoadTitleBtn()
    {
        for (int i = 1; i <= 6; i++)
        {
            AsyncOperationHandle<Sprite> aoh = Addressables.LoadAssetAsync<Sprite>(TitleName + TitleBtnPath + "0" + i.ToString() + ".png");
            LoadHandles.Add(aoh);
            yield return aoh;
            if (aoh.Status == AsyncOperationStatus.Failed)
            {
                SceneManager.LoadScene("Scenes_A45");
                Debug.LogError(TitleName + "資料異常..");
                yield break;
            }
            TitleBtnSr.Add(aoh.Result);           
        }
        // Tab 0 starts selected, matching LongVowelsIndex's default of 0, so it gets its selected
        // sprite at index 3 while tabs 1 and 2 get 1 and 2.
        for (int i  = 0;i< 3; i++)
        {
            if(i == 0)
            {
                ExceptionBtn[i].sprite = TitleBtnSr[i + 3];
            }
            else
            {
                ExceptionBtn[i].sprite = TitleBtnSr[i];
            }
        }
    }
    /// <summary>
    /// Keeps the handle for OnDestroy and shows an instance of the loaded card prefab.
    /// </summary>
    void LoadAniPrefab(AsyncOperationHandle<GameObject> asyncOperationHandle)
    {
        LoadHandles.Add(asyncOperationHandle);
        BaseFramePre = Instantiate(asyncOperationHandle.Result);  
    }
    void LoadtxtSprite(AsyncOperationHandle<Sprite> asyncOperationHandle)
    {
        LoadHandles.Add(asyncOperationHandle);
        Tip_Txt.sprite = asyncOperationHandle.Result;
    }
    void OnDestroy()
    {
        // The screen is done with what it loaded, so every load handle is released.
        foreach (AsyncOperationHandle aoh in LoadHandles)
        {
            Addressables.Release(aoh);
        }
    }
    #endregion

    void Update()
    {
        // Runs once, after LoadVideoClip sets LoadFlag. The choice slots start with the first
        // answer sprites, which in group 1 belong to tab 0.
        if (LoadFlag)
        {
            LoadFlag = false;
            FadeInFlag = true;
            for (int i = 0; i < ChooseTip.Length; i++)
            {
                ChooseTip[i].sprite = AnsTxtSr[i];
            }
            Destroy(LoadPrefab.gameObject);
        }
        if (FadeOutFlag)
        {
            if (Curtain.color.a < 1f)
            {
                Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            }
            else
            {
                if (EnterExitBtn == false)
                {
                    EnterExitBtn = true;
                    ChangeS.GoScene();
                }
            }
        }
        GameLoop();
    }

    #region//GameLoop
    /// <summary>
    /// Runs every frame as a stage machine. READY fades in and plays the robot voice, WAIT_ROBOTOS
    /// and VIDEO_PLAY wait for VOC_Player to stop, and FRAME_DOWN counts down the card animation.
    /// FRAME_OSPLAY, EXIT and NONE have no case, so the screen waits for a button to change Stage.
    /// </summary>
    void GameLoop()
    {
        switch (Stage)
        {
            case GameStatus.READY:
                if (FadeInFlag)
                {
                    if (Curtain.color.a > 0)
                    {
                        Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeInTime);
                    }
                    else
                    {
                        Curtain.enabled = false;
                        FadeInFlag = false;
                        VOC_Player.clip = Robot_OS[RobotIndex];
                        VOC_Player.Play();

                        // A lesson opened as homework is marked done as soon as its fade-in ends.
                        if (MainLobby.HomeWorkFlag)
                        {
                            MainData.SetHomeworkDone(TitleName + "A45");
                            MainData.SaveAll();
                        }

                        Stage = GameStatus.WAIT_ROBOTOS;
                    }
                }
                break;
            case GameStatus.WAIT_ROBOTOS:
                if (VOC_Player.isPlaying == false)
                {
                    // The robot goes idle once its spoken intro ends; NONE then leaves the screen
                    // waiting for input.
                    Robot[RobotIndex].GetComponent<Animator>().SetTrigger("Idle");
                    Stage = GameStatus.NONE;
                }
                break;
            case GameStatus.VIDEO_PLAY:
                if (VOC_Player.isPlaying == false)
                {
                    // Replay appears only after the voice-over ends, whether or not the video is
                    // still running.
                    ReplayBtn.SetActive(true);
                    Stage = GameStatus.NONE;
                }
                break;
            case GameStatus.FRAME_DOWN:
                WaitTime -= Time.deltaTime;
                // WaitTime holds the length of the card's first animation clip. The pronunciation
                // therefore plays after that much time, and the card's buttons unlock at the same
                // moment.
                if (WaitTime < 0)
                {
                    VOC_Player.clip = PronounceOs;
                    VOC_Player.Play();
                    ButtonFlag = false;
                    Stage = GameStatus.NONE;
                }
                break;
        }
    }
    #endregion

    #region//Button event
    public void BaseFrameOpen()
    {
        // Does nothing while the first main frame is shown or before the card prefab has loaded.
        if (mainFrame[0].activeSelf == true || BaseFramePre == null) { return; }
        BaseFrameAni.SetTrigger("Open");
        BaseFramePre.GetComponent<Animator>().SetTrigger("Open");
        TopicVideo.Pause();
        // Moves the paused video to its last frame, so it stops there while the card is open.
        TopicVideo.frame = (long)TopicVideo.frameCount - 1;
        AnimationClip[] _Clip = BaseFramePre.GetComponent<Animator>().runtimeAnimatorController.animationClips;
        WaitTime = _Clip[0].length;
        VOC_Player.Stop();
        ButtonFlag = true;
        ReplayBtn.SetActive(true);
        Stage = GameStatus.FRAME_DOWN;
    }
    public void BaseFramePlay()
    {
        if (ButtonFlag) { return; }
        VOC_Player.clip = PronounceOs;
        VOC_Player.Play();
        BaseFramePre.GetComponent<Animator>().SetTrigger("Play");
        AnimationClip[] _Clip = BaseFramePre.GetComponent<Animator>().runtimeAnimatorController.animationClips;
        Stage = GameStatus.FRAME_OSPLAY;
    }
    public void BaseFrameClose()
    {
        if (ButtonFlag) { return; }
        BaseFrameAni.SetTrigger("Close");
        BaseFramePre.GetComponent<Animator>().SetTrigger("Close");
    }
    public void PlayTeaching(int index)
    {
        ValueHandle.ListObjectAssignOpen(mainFrame, 1);
        // index picks one of the three choices in the current tab. For example, tab 2 with choice
        // 1 gives 2*3 + 1 = 7 for both the video and its voice-over.
        ChooseTipIndex = LongVowelsIndex * 3 + index;
        TopicVideo.clip = videoClipList[ChooseTipIndex];
        TopicVideo.Play();
        VOC_Player.clip = videoOsList[ChooseTipIndex];
        VOC_Player.Play();
        ReplayBtn.SetActive(false);
        Stage = GameStatus.VIDEO_PLAY;
    }
    public void Push_Replay()
    {
        // Locked while the card is still coming down, as leaving that stage would keep the card's
        // buttons locked.
        if (ButtonFlag) { return; }
        TopicVideo.clip = videoClipList[ChooseTipIndex];
        TopicVideo.Play();
        VOC_Player.clip = videoOsList[ChooseTipIndex];
        VOC_Player.Play();
        ReplayBtn.SetActive(false);
        Stage = GameStatus.VIDEO_PLAY;
    }
    public void PushTitleBtn(int index)
    {
        // Switches tabs: the choice sprites move to that tab's three answers, and only the pressed
        // tab shows a sprite from indexes 3–5.
        LongVowelsIndex = index;
        Audio.MyAudio.PlaySE("SE_Click");
        for (int i =0;i < ChooseTip.Length; i++)
        {
            ChooseTip[i].sprite = AnsTxtSr[index * 3 + i];
        }
        for (int i = 0; i < 3; i++)
        {
            if (i == LongVowelsIndex)
            {
                ExceptionBtn[i].sprite = TitleBtnSr[i + 3];
            }
            else
            {
                ExceptionBtn[i].sprite = TitleBtnSr[i];
            }
        }
    }    
    public void Exit_Menu()
    {
        if (FadeInFlag || FadeOutFlag) { return; }
        Audio.MyAudio.PlaySE("SE_Click");
        Audio.MyAudio.StopBGM();
        Audio.MyAudio.StopVoice();
        // Homework lessons go back to the lobby; all others go back to the lesson menu scene.
        if (MainLobby.HomeWorkFlag)
        {
            ChangeS.ScenesID = "MainLobby";
        }
        else
        {
            ChangeS.ScenesID = "Scenes_A45";
        }
        // The scene change happens in Update once the curtain is opaque.
        FadeOutFlag = true;
        Curtain.enabled = true;
    }
    #endregion
}
