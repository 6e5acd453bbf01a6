/*
 * Runs a dinosaur game as a GameStatus state machine polled every frame. LOADING waits until every
 * video is prepared, INTRODUCE fades the black curtain out and changes the caption as the intro
 * video plays, and the level and menu states make sure their stage object is the one open.
 * PlayAgain and LeaveGame both switch to EXIT, which fades the curtain in and then either resets
 * to LOADING or leaves the scene once. Stages and videos are gathered from child objects at Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using TMPro;

public class DinosaurGame : MonoBehaviour 
{
	/// <summary>
	/// Sibling component; its voice source is stopped on every stage switch.
	/// </summary>
	private g240_Audio Audio;
	
	[Header("[Curtain]")]
	public Image Curtain;               //淡出黑幕
	public BoxCollider2D CurtainCollider;
	/// <summary>
	/// Seconds for a full fade; alpha changes by deltaTime/fadeTime per frame, about 0.033 at 60
	/// fps with 0.5.
	/// </summary>
	public float fadeTime = 0.5f;

	public enum GameStatus
    {
        LOADING,
        INTRODUCE,
        GAME_LEVEL,
        INTRIDUCE_LEVEL,
        CARD_LEVEL,
        MENU,
        EXIT
    }

    /// <summary>
    /// isQuit chooses leaving or replaying once the EXIT fade completes; isLeaving ensures GoScene
    /// runs only once, since EXIT keeps running each frame.
    /// </summary>
    private bool isQuit, isLeaving;                                     //退出遊戲

    [Header("[Common]")]
    public GameObject StageGroup;                                       //關卡組
    /// <summary>
    /// StageGroup's children in hierarchy order: 0 is shown on reset, 1 to 3 are the game, intro
    /// and card stages, and the last is the menu.
    /// </summary>
    private List<GameObject> Stage = new List<GameObject>();            //關卡
    
    public GameObject VideoGroup;                                       //影片組
    private List<VideoPlayer> Video = new List<VideoPlayer>();              //影片
    /// <summary>
    /// Original position of the intro video's parent, restored whenever the video is called back.
    /// </summary>
    private Vector3 videoOriPos;
    
    public SpriteRenderer VideoInfo;                                    //解說文字
    public Sprite[] VideoInfoSpr;

    [HideInInspector]
    public int level = 0;                                               //目前關卡

    [HideInInspector]
    public bool isAllClear;
    
    [HideInInspector]
    public GameStatus status;                                           //遊戲階段

    //開始
    void Start()
    {
		Audio = GetComponent<g240_Audio>();
		
		//紀錄玩過的遊戲
		UpdateUsageHistory.UpdateData(new string[]{"遊樂園", "侏羅紀世界"});

        GetStartComponent();
        ResetGame();
    }

    //更新
    void Update() 
    {
		GameLoop();
    }

    //遊戲迴圈
    private void GameLoop()
    {
        // The level cases reopen their stage only when it is inactive, so the voice stop in
        // ChangeStage doesn't repeat every frame.
        switch (status) 
        {
            case GameStatus.LOADING:
                bool isExit = false;

                // Any unprepared video leaves isExit false, and with no videos it also stays
                // false, so LOADING continues.
                for (int i = 0; i < Video.Count; i++)
                {
                    if (Video[i].isPrepared)
                    {
                        isExit = true
                        ;
                    }
                    else
                    {
                        isExit = false;
                        break;
                    }
                }

                if (isExit)
                {
                    status = GameStatus.INTRODUCE;
                }
                break;
			
			case GameStatus.INTRODUCE:
                
                // The curtain and its input-blocking collider stay on until alpha reaches 0.
                if (Curtain.color.a > 0)
                {
                    Curtain.enabled = true;
                    CurtainCollider.enabled = true;
                    Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    Curtain.enabled = false;
                    CurtainCollider.enabled = false;
                }

                // The caption switches once the intro video passes 54% of its length.
                if (Video[0].time / Video[0].length < 0.54f)
                {
                    VideoInfo.sprite = VideoInfoSpr[0];
                }
                else
                {
                    VideoInfo.sprite = VideoInfoSpr[1];
                }
                break;
			
			//遊戲進行中
			case GameStatus.GAME_LEVEL:   
			
                if (!Stage[1].activeInHierarchy)
                {
                    ChangeStage(1);
                }     
                break;    
				
			//解說
			case GameStatus.INTRIDUCE_LEVEL: 
			
				if (!Stage[2].activeInHierarchy)
                {
                    ChangeStage(2);
                }              
				break;
			
			//卡牌
			case GameStatus.CARD_LEVEL:
				
				if (!Stage[3].activeInHierarchy)
                {
                    ChangeStage(3);
                }
                break;

            case GameStatus.MENU: 
				
				if (!Stage[Stage.Count - 1].activeInHierarchy)
                {
                    ChangeStage(Stage.Count - 1);
                }
				break;
			
			//結束(關閉)
			case GameStatus.EXIT:
                Curtain.enabled = true;
                CurtainCollider.enabled = true;

                // break keeps the fade going, so replay or leaving happens only once the screen is
                // fully black.
                if (Curtain.color.a < 1)
                {
                    Curtain.color += new Color(0, 0, 0, Time.deltaTime/ fadeTime);
                    break;
                }

                if (isQuit)
                {
                    if (!isLeaving)                     //按下離開遊戲按鈕
                    {
                        isLeaving = true;
                        GetComponent<ChangeScenes>().GoScene();        //先離開遊戲
                    }
                }
                else
                {
                    // ResetGame moves to LOADING with the curtain still opaque, and INTRODUCE
                    // fades it out again.
                    ResetGame();                        //按下重玩一次
                }
                break;
        }
    }

    //再玩一次遊戲
    public void PlayAgain()
    {
        isQuit = false;
        status = GameStatus.EXIT;
    }

    //離開遊戲
    public void LeaveGame()
    {
        //收集資訊
        GameObject.Find("Ball").GetComponent<g240_Ball>().LeaveGame();

        // The ball is stopped and loses its collider before EXIT fades out and leaves the scene.
        isQuit = true;
        status = GameStatus.EXIT;
    }
	
	//宣告Component
	private void GetStartComponent()
    {
        // The curtain's first child must carry the BoxCollider2D.
        CurtainCollider = Curtain.transform.GetChild(0).GetComponent<BoxCollider2D>();
		
		//關卡
        for (int i = 0; i < StageGroup.transform.childCount; i++)
        {
            Stage.Add(StageGroup.transform.GetChild(i).gameObject);
        }
        
        //影片
        for (int i = 0; i < VideoGroup.transform.childCount; i++)
        {
            // Each video child must hold its VideoPlayer on its own first child; Video[0] is the
            // intro video.
            Video.Add(VideoGroup.transform.GetChild(i).GetChild(0).GetComponent<VideoPlayer>()); ;
        }
        videoOriPos = Video[0].transform.parent.localPosition;
    }
	
	//重置遊戲狀態
    private void ResetGame()
    {
        level = 0;
        isAllClear = false;

        CallVideo(true);
        ChangeStage(0);

        status = GameStatus.LOADING;
    }

    //遊戲準備結束
    public void GamePrepared()
    {
        // Hides and pauses the intro video, then starts GAME_LEVEL.
        CallVideo(false);
        Audio.PlaySE(Audio.SE_Click);
        status = GameStatus.GAME_LEVEL;
    }
	
	//切換關卡
    public void ChangeStage(int index)
    {
        Audio.OS.Stop();                            //停止語音撥放
        ValueHandle.ListObjectAssignOpen(Stage, index);
    }

    //叫出或收起影片
    public void CallVideo(bool index)
    {
        if (index)
        {
            Video[0].transform.parent.localPosition = videoOriPos;
            Video[0].time = 0;
            Video[0].Play();
        }
        else
        {
            // Hidden by shifting it 20 units right of its original position.
            Video[0].transform.parent.localPosition = new Vector3(20, 0, 0) + videoOriPos;
            Video[0].Pause();
        }
    }
}
