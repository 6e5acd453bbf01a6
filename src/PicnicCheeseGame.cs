/*
 * Runs a two-choice counting game as a per-frame state machine. Update calls GameLoop, which moves
 * status through loading, introduction, ready, question and answer states, and then copies score
 * to the number display. Each question fills two 3x4 grids with cheese, giving frame 0 two or
 * three more pieces than frame 1, and half the time swaps the frames' positions. ClickFrame scores
 * the pick, and the ANSWER state waits for the voice clip to end before the next question. Three
 * levels of 10, 15 and 20 questions lead to GameClear, and PlayAgain or LeaveGame fade the curtain
 * in before resetting or leaving the scene.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class PicnicCheeseGame : MonoBehaviour
{
	/// <summary>
	/// START and CLEAR have no case in GameLoop, so the loop does nothing there: START waits for
	/// ClickFrame and CLEAR waits for the GameClear coroutine.
	/// </summary>
	private enum GameStatus
	{
		LOADING,
		INTRODUCE,
		READY,
		START,
		ANSWER,
		CLEAR,
		MENU,
		EXIT,
		LEAVEING
	}

	[Header("[Audio]")]
	public AudioSource BGM;
	public AudioClip BGM_Introduce;
	public AudioClip BGM_Game;

	[Space(5)] public AudioSource[] SE;
	public AudioClip SE_Stage;
	public AudioClip SE_Right;
	public AudioClip SE_Wrong;
	public AudioClip SE_Clap;
	public AudioClip SE_Clear;

	[Space(5)] public AudioSource OS;
	public AudioClip OS_Introduce;
	public AudioClip[] OS_Right;
	public AudioClip[] OS_Wrong;

	[Header("[Curtain]")]
	private Image Curtain;
	private BoxCollider2D CurtainCollider;
	/// <summary>
	/// Seconds for a full curtain fade, since each frame changes alpha by deltaTime / fadeTime.
	/// </summary>
	private float fadeTime = 0.5f;

	[Header("[Common]")]
	public GameObject[] Stage;
	private bool isQuit;
	private bool isPrepared;

	[Header("[Video]")]
	private List<VideoPlayer> VideoGroup = new List<VideoPlayer>();
	public VideoPlayer Video_Introduce;
	public VideoPlayer Video_Play;
	public VideoPlayer[] Video_Clear;

	[Header("[UI]")]
	public ImageNumber ScoreImageNumber;
	private int level;
	private int score;
	private int combo;

	[Header("[Stage_1]")]
	public SpriteRenderer StageSprRen;
	public Sprite[] StageSpr;

	public Animator Ready;
	public Animator Mice;

	public GameObject Cheese;
	public Sprite[] CheeseSpr;
	public GameObject[] Frame;
	/// <summary>
	/// One list per frame holding 12 flags, one per grid cell in rows of 3, true where a cheese is
	/// drawn.
	/// </summary>
	private List<List<bool>> CheeseCount = new List<List<bool>>();
	/// <summary>
	/// Questions per level. The array length of 3 is also the number of levels, and level indexes
	/// both this array and StageSpr.
	/// </summary>
	private int[] topicMaxCount = new int[] { 10, 15, 20 };
	private int topicCurrentCount;

	public GameObject AnswerObj;
	public Sprite[] AnswerObjSpr;

	private GameStatus status;

	void Start()
	{
		UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "森林野餐趣" });
		// The curtain's first child holds the collider that is switched on and off together with
		// the curtain image.
		Curtain = GameObject.Find("Curtain").GetComponent<Image>();
		CurtainCollider = Curtain.transform.GetChild(0).GetComponent<BoxCollider2D>();
		ResetGame();
	}
	void Update()
	{
		GameLoop();
		ScoreImageNumber.value = score;
		ScoreImageNumber.ResetDisplay();
	}

	private void GameLoop()
	{
		switch (status)
		{
			case GameStatus.LOADING:
				// Every video must report isPrepared. The first one that isn't ready stops the
				// check, and the state stays in LOADING for another frame.
				bool isAllVideoPrepared = false;
				for (int i = 0; i < VideoGroup.Count; i++)
				{
					if (VideoGroup[i].isPrepared)
					{
						isAllVideoPrepared = true;
					}
					else
					{
						isAllVideoPrepared = false;
						break;
					}
				}
				if (isAllVideoPrepared)
				{
					status = GameStatus.INTRODUCE;
				}
				break;
			case GameStatus.INTRODUCE:
				// The curtain fades out while the game waits for GamePrepared, which sets
				// isPrepared and also stops the introduction voice.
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
				if (isPrepared)
				{
					isPrepared = false;
					BGM.clip = BGM_Game;
					BGM.Play();
					ChangeStage(1);
					CallVideo("Play");
					status = GameStatus.READY;
				}
				break;
			case GameStatus.READY:
				// Play is called only while Act isn't the current state. Later frames find Act
				// running and move on once it is 95% through.
				if (!Ready.GetCurrentAnimatorStateInfo(0).IsName("Act"))
				{
					StageSprRen.sprite = StageSpr[level];
					Ready.Play("Act");
					PlaySE(SE_Stage);
				}
				else if (Ready.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f)
				{
					status = GameStatus.START;
				}
				break;
			case GameStatus.ANSWER:
				// Waits for the right or wrong voice clip started by ClickFrame to finish.
				if (!OS.isPlaying)
				{
					AnswerObj.SetActive(false);
					ResetTopic();
					topicCurrentCount++;
					// On level 1 the 15th answer makes topicCurrentCount 15, which reaches
					// topicMaxCount[1] and moves to level 2 and READY. Finishing level 2 makes
					// level 3 and starts GameClear.
					if (topicCurrentCount < topicMaxCount[level])
					{
						status = GameStatus.START;
					}
					else
					{
						level++;
						if (level < topicMaxCount.Length)
						{
							topicCurrentCount = 0;
							ResetTopic();
							status = GameStatus.READY;
						}
						else
						{
							StartCoroutine(GameClear());
						}
					}
				}
				break;
			case GameStatus.EXIT:
				Curtain.enabled = true;
				CurtainCollider.enabled = true;
				OS.Stop();
				// Once fully opaque, quitting loads the next scene, and LEAVEING keeps this case
				// from running again. Otherwise ResetGame returns to LOADING, and INTRODUCE later
				// fades out the still opaque curtain.
				if (Curtain.color.a < 1)
				{
					Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
				}
				else
				{
					if (isQuit)
					{
						status = GameStatus.LEAVEING;
						GetComponent<ChangeScenes>().GoScene();
					}
					else
					{
						ResetGame();
					}
				}
				break;
		}
	}

	private void ChangeStage(int index)
	{
		for (int i = 0; i < Stage.Length; i++)
		{
			Stage[i].SetActive(false);
		}

		Stage[index].SetActive(true);
	}

	/// <summary>
	/// Stopping coroutines keeps a running GameClear from switching to the result stage after the
	/// restart.
	/// </summary>
	public void PlayAgain()
	{
		isQuit = false;
		StopAllCoroutines();
		status = GameStatus.EXIT;
	}

	public void LeaveGame()
	{
		isQuit = true;
		status = GameStatus.EXIT;
	}

	public void GamePrepared()
	{
		isPrepared = true;
		OS.Stop();
	}

	private void ResetGame()
	{
		VideoGroup.Clear();
		VideoGroup.Add(Video_Introduce);
		VideoGroup.Add(Video_Play);
		VideoGroup.Add(Video_Clear[0]);
		VideoGroup.Add(Video_Clear[1]);

		level = 0;
		score = 0;
		topicCurrentCount = 0;
		combo = 0;
		ChangeStage(0);
		CallVideo("Introduce");
		ResetLevel();

		BGM.clip = BGM_Introduce;
		BGM.Play();

		status = GameStatus.LOADING;
	}

	private void ResetLevel()
	{
		ResetTopic();
	}

	private void ResetTopic()
	{
		SetCheese();
		SetFeame();
	}

	private void SetCheese()
	{
		int maxH = 3;
		int maxV = 4;
		float baseX = 1.67f;
		float baseY = 2;
		Vector3 offsetVec = Vector3.zero;

		SetCheeseIndex();

		for (int i = 0; i < Frame.Length; i++)
		{
			for (int j = 0; j < Frame[i].transform.childCount; j++)
			{
				// Cheese from the previous question is removed before new pieces are spawned.
				Destroy(Frame[i].transform.GetChild(j).gameObject);
			}

			for (int j = 0; j < maxV; j++)
			{
				for (int k = 0; k < maxH; k++)
				{
					if (CheeseCount[i][j * maxH + k])
					{
						GameObject tempObj = Instantiate(Cheese, Frame[i].transform);
						// Cells are evenly spaced. x takes -1.67, 0 and 1.67, and y takes -2,
						// about -0.67, about 0.67 and 2.
						float xPos = -baseX + (baseX * 2) / (maxH - 1) * k;
						float yPos = -baseY + (baseY * 2) / (maxV - 1) * j;
						Vector3 xyPos = new Vector3(xPos, yPos, 0);
						tempObj.transform.localPosition = offsetVec + xyPos;
						int rand = UnityEngine.Random.Range(0, CheeseSpr.Length);
						tempObj.GetComponent<SpriteRenderer>().sprite = CheeseSpr[rand];
					}
				}
			}
		}
	}

	private void SetCheeseIndex()
	{
		int maxCount = 12;
		int[] CheeseMakeCount = new int[Frame.Length];
		// Integer Random.Range excludes its maximum, so frame 0 gets 6 to 9 cheeses and frame 1
		// gets 3 or 2 fewer. For 8, frame 1 gets 5 or 6. Frame 0 is therefore always the larger
		// one, which ClickFrame scores as right.
		CheeseMakeCount[0] = UnityEngine.Random.Range(maxCount / 2, maxCount / 2 + maxCount / 3);
		CheeseMakeCount[1] = UnityEngine.Random.Range(CheeseMakeCount[0] - maxCount / 4, CheeseMakeCount[0] - 1);

		CheeseCount.Clear();
		for (int i = 0; i < Frame.Length; i++)
		{
			List<bool> tempList = new List<bool>();
			for (int j = 0; j < maxCount; j++)
			{
				if (j < CheeseMakeCount[i])
				{
					tempList.Add(true);
				}
				else
				{
					tempList.Add(false);
				}
			}
			CheeseCount.Add(tempList);
		}

		// Swapping each slot with a random slot scatters the true flags over the grid without
		// changing how many there are.
		for (int i = 0; i < CheeseCount.Count; i++)
		{
			for (int j = 0; j < CheeseCount[i].Count; j++)
			{
				int rand = UnityEngine.Random.Range(0, CheeseCount[i].Count);
				bool temp = CheeseCount[i][rand];
				CheeseCount[i][rand] = CheeseCount[i][j];
				CheeseCount[i][j] = temp;
			}
		}
	}

	private void SetFeame()
	{
		// Half the time the frames trade world positions, so the right frame, index 0, can show on
		// either side.
		if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
		{
			Vector3 tempPos = Frame[0].transform.position;
			Frame[0].transform.position = Frame[1].transform.position;
			Frame[1].transform.position = tempPos;
		}
	}

	public void ClickFrame(int index)
	{
		// Only clicks made in START count, so clicks during the answer feedback are ignored.
		if (status != GameStatus.START)
		{
			return;
		}

		AnswerObj.SetActive(true);
		AnswerObj.transform.position = Frame[index].transform.position;
		AnswerObj.GetComponent<SpriteRenderer>().sprite = AnswerObjSpr[index];

		if (index == 0)
		{
			combo++;
			// Each right answer in a row adds 50 more points: the first gives 300 and the third in
			// a row gives 400. A wrong answer only resets combo and takes no points.
			score += 300 + ((combo - 1) * 50);
			Mice.Play("Right");
			PlaySE(SE_Right);
			PlaySE(SE_Clap);
			OS.clip = OS_Right[UnityEngine.Random.Range(0, OS_Right.Length)];
			OS.Play();
		}
		else
		{
			combo = 0;
			Mice.Play("Wrong");
			// All effect sources are stopped, so PlaySE is sure to find a free one for the wrong
			// sound.
			for (int i = 0; i < SE.Length; i++)
			{
				SE[i].Stop();
			}
			PlaySE(SE_Wrong);
			OS.clip = OS_Wrong[UnityEngine.Random.Range(0, OS_Wrong.Length)];
			OS.Play();
		}
		status = GameStatus.ANSWER;
	}

	IEnumerator GameClear()
	{
		status = GameStatus.CLEAR;

		PlaySE(SE_Stage);
		PlaySE(SE_Clear);
		CallVideo("Clear_Start");
		// Waits frame by frame until the first clear clip stops, then shows the looping clip for
		// five seconds before the result stage.
		while (Video_Clear[0].isPlaying)
		{
			yield return null;
		}
		CallVideo("Clear_Loop");
		yield return new WaitForSeconds(5);

		ChangeStage(2);
	}

	private void CallVideo(string index)
	{
		// Every player is paused, rewound and moved to local x 20. Only the named one is then
		// moved to the origin and played, and "null" leaves them all hidden.
		for (int i = 0; i < VideoGroup.Count; i++)
		{
			VideoGroup[i].Pause();
			VideoGroup[i].time = 0;
			VideoGroup[i].transform.parent.localPosition = new Vector3(20, 0, 0);
		}

		switch (index)
		{
			case "Introduce":
				Video_Introduce.transform.parent.localPosition = Vector3.zero;
				Video_Introduce.Play();
				OS.clip = OS_Introduce;
				OS.Play();
				break;
			case "Play":
				Video_Play.transform.parent.localPosition = Vector3.zero;
				Video_Play.Play();
				break;
			case "Clear_Start":
				Video_Clear[0].transform.parent.localPosition = Vector3.zero;
				Video_Clear[0].Play();
				break;
			case "Clear_Loop":
				Video_Clear[1].transform.parent.localPosition = Vector3.zero;
				Video_Clear[1].Play();
				break;
			case "null":
				break;
			default:
				Debug.Log("呼叫影片參數錯誤");
				break;
		}
	}

	public void PlaySE(AudioClip SE_Clip)
	{
		// The clip goes to the first idle source. If every source is busy, the clip isn't played.
		for (int i = 0; i < SE.Length; i++)
		{
			if (!SE[i].isPlaying)
			{
				SE[i].clip = SE_Clip;
				SE[i].Play();
				return;
			}
		}
	}
}
