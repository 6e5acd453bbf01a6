/*
 * Runs a sock-matching game as a per-frame state machine. Update calls GameLoop and then redraws
 * the level number, the score digits and the time bar. After loading and the introduction pages,
 * each level shows 1, 2 or 3 topic socks. The game then alternates between TOPIC and ANSWER as the
 * Box animator reaches its Idle_B and Idle_G states, and PickSocks judges picks in between. The
 * 60-second timer runs only in TOPIC and ANSWER. NextLevel advances once time is up and an answer
 * has been judged, and finishing level 2 starts GameClear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class SockFindingGame : MonoBehaviour
{
	private enum GameStatus
	{
		LOADING,
		INTRODUCE,
		READY,
		TOPIC,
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
	public AudioClip SE_Right;
	public AudioClip SE_Wrong;
	public AudioClip SE_Slide;
	public AudioClip SE_Pop;
	public AudioClip SE_NextLevel;
	public AudioClip SE_Clear;

	[Space(5)] public AudioSource OS;
	public AudioClip[] OS_Introduce;

	[Header("[Curtain]")]
	public Image Curtain;
	private BoxCollider2D CurtainCollider;
	public float fadeTime = 0.5f;

	[Header("[Common]")]
	public GameObject[] Stage;
	private bool isQuit;
	private bool isPrepared;

	[Header("[Video]")]
	private List<VideoPlayer> VideoGroup = new List<VideoPlayer>();
	public VideoPlayer Video_Introduce;
	public VideoPlayer Video_Clear;

	[Header("[UI]")]
	public GameObject TimeMask;
	public GameObject LevelUI;
	public GameObject ScoreUI;
	public Sprite[] NumSpr;
	/// <summary>
	/// Seconds per level. ResetLevel copies this value into time, which TOPIC and ANSWER count down
	/// and the time bar reads.
	/// </summary>
	private float maxTime;
	private float time;
	private int level;
	private int score;

	[Header("[Stage_0]")]
	public GameObject[] IntroducePage;

	[Header("[Stage_1]")]
	public Animator Ready;
	public Animator Boy;
	public Animator Countdown;
	public Animator Box;
	public Animator Answer;

	public GameObject[] Socks_Topic;
	public GameObject[] Socks_Answer;
	public Sprite[] SocksSpr;

	public BoxCollider2D HelpBtnCollider;

	/// <summary>
	/// Pairs to find on this level: 1, 2 or 3 for levels 0 to 2. answerCount counts right picks
	/// toward this number.
	/// </summary>
	private int topicCount;
	private int answerCount;
	/// <summary>
	/// Set by HelpBtn so that the next SetSocks call keeps the current socks instead of dealing new
	/// ones.
	/// </summary>
	private bool reCheck;
	/// <summary>
	/// True once CheckAnswer has judged the current topic. TopicStage clears it, and NextLevel acts
	/// only while it is set.
	/// </summary>
	private bool isAnswer;

	private GameStatus status;

	void Start()
	{
		UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "樂趣找襪襪" });
		CurtainCollider = Curtain.transform.GetChild(0).GetComponent<BoxCollider2D>();
		ResetGame();
	}

	void Update()
	{
		GameLoop();
		UpdateUI();
	}

	private void GameLoop()
	{
		switch (status)
		{
			case GameStatus.LOADING:
				bool isAllVideoPrepared = false;
				// Both players must report isPrepared. An unprepared one ends the check, and the
				// state stays in LOADING for another frame.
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
					// Both videos are paused and moved aside when the game stage opens.
					CallVideo("null");
					status = GameStatus.READY;
				}
				break;
			case GameStatus.READY:
				// The normalizedTime test waits for the frame after Act is started, since in that
				// frame the state info is still the one from before the Play call.
				if (!Ready.GetCurrentAnimatorStateInfo(0).IsName("Act"))
				{
					Ready.Play("Act");
				}
				else if (Ready.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f)
				{
					TopicStage();
					status = GameStatus.TOPIC;
				}
				break;
			case GameStatus.TOPIC:
				// The timer runs only in TOPIC and ANSWER, so the READY animation uses none of the
				// level time.
				time -= Time.deltaTime;
				if (status != GameStatus.ANSWER)
				{
					// Reaching Idle_B opens the answer phase, and the ANSWER case below starts a
					// new topic when the box reaches Idle_G.
					if (Box.GetCurrentAnimatorStateInfo(0).IsName("Idle_B"))
					{
						AnswerStage();
					}
				}
				break;
			case GameStatus.ANSWER:
				time -= Time.deltaTime;
				if(status != GameStatus.TOPIC)
				{
					if (Box.GetCurrentAnimatorStateInfo(0).IsName("Idle_G"))
					{
						TopicStage();
					}
				}
				break;
			case GameStatus.EXIT:
				Curtain.enabled = true;
				CurtainCollider.enabled = true;
				OS.Stop();
				// Once fully opaque, quitting loads the next scene, and LEAVEING stops this case
				// from repeating. Otherwise ResetGame returns to LOADING, and the curtain fades
				// out again in INTRODUCE.
				if (Curtain.color.a < 1)
				{
					Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
				}
				else if (isQuit)
				{
					status = GameStatus.LEAVEING;
					GetComponent<ChangeScenes>().GoScene();
				}
				else
				{
					ResetGame();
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

	public void PlayAgain()
	{
		isQuit = false;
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
		// VideoGroup is rebuilt on every reset, so LOADING and CallVideo work on these two
		// players.
		VideoGroup.Add(Video_Introduce);
		VideoGroup.Add(Video_Clear);

		maxTime = 60;
		level = 0;
		score = 0;
		reCheck = false;
		ChangeStage(0);
		// Page 0 starts the introduction music and its voice clip. The CallVideo call after it
		// keeps both videos hidden.
		ChangeIntroducePage(0);
		CallVideo("null");
		ResetLevel();

		status = GameStatus.LOADING;
	}

	private void ResetLevel()
	{
		time = maxTime;
		SetSocks();
	}

	public void ChangeIntroducePage(int index)
	{
		for (int i = 0; i < IntroducePage.Length; i++)
		{
			IntroducePage[i].SetActive(false);
		}

		IntroducePage[index].SetActive(true);

		// The music restarts only when a different clip is loaded, compared by name, so turning
		// pages keeps it playing.
		if (BGM.clip == null || BGM.clip.name != BGM_Introduce.name)
		{
			BGM.clip = BGM_Introduce;
			BGM.Play();
		}

		if (index == 1)
		{
			CallVideo("Introduce");
		}

		// Each page index needs a matching entry in OS_Introduce.
		OS.clip = OS_Introduce[index];
		OS.Play();
	}

	public void TopicStage()
	{
		isAnswer = false;
		Countdown.Play("Act");
		status = GameStatus.TOPIC;
	}

	public void AnswerStage()
	{
		// The help button works only in the answer phase. CheckAnswer and HelpBtn turn it off
		// again.
		HelpBtnCollider.enabled = true;
		status = GameStatus.ANSWER;
	}

	public void ChangeBox(bool index)
	{
		if (index)
		{
			Box.Play("BtoG");
		}
		else
		{
			Box.Play("GtoB");
		}
	}

	public void SetSocks()
	{
		// After HelpBtn, this call only clears the flag and leaves the current socks as they are.
		if (reCheck)
		{
			reCheck = false;
			return;
		}

		// SocksSpr is shuffled in place, so its order carries over between calls. Topic and answer
		// socks with the same index then get the same sprite, which needs SocksSpr to be at least
		// as long as either array.
		for (int i = 0; i < SocksSpr.Length; i++)
		{
			int rand = UnityEngine.Random.Range(0, SocksSpr.Length);
			Sprite temp = SocksSpr[rand];
			SocksSpr[rand] = SocksSpr[i];
			SocksSpr[i] = temp;
		}

		for (int i = 0; i < Socks_Topic.Length; i++)
		{
			Socks_Topic[i].GetComponent<SpriteRenderer>().sprite = SocksSpr[i];
		}

		for (int i = 0; i < Socks_Answer.Length; i++)
		{
			Socks_Answer[i].GetComponent<SpriteRenderer>().sprite = SocksSpr[i];
		}

		// Swapping positions changes the layout while each index keeps its sprite, so
		// Socks_Answer[i] still matches Socks_Topic[i].
		for (int i = 0; i < Socks_Topic.Length; i++)
		{
			int rand = UnityEngine.Random.Range(0, Socks_Topic.Length);
			Vector3 temp = Socks_Topic[rand].transform.position;
			Socks_Topic[rand].transform.position = Socks_Topic[i].transform.position;
			Socks_Topic[i].transform.position = temp;
		}

		for (int i = 0; i < Socks_Answer.Length; i++)
		{
			int rand = UnityEngine.Random.Range(0, Socks_Answer.Length);
			Vector3 temp = Socks_Answer[rand].transform.parent.position;
			Socks_Answer[rand].transform.parent.position = Socks_Answer[i].transform.parent.position;
			Socks_Answer[i].transform.parent.position = temp;
		}

		switch (level)
		{
			case 0:
				topicCount = 1;
				break;
			case 1:
				topicCount = 2;
				break;
			case 2:
				topicCount = 3;
				break;
		}

		for (int i = 0; i < Socks_Topic.Length; i++)
		{
			Socks_Topic[i].SetActive(false);
		}

		// Only the first topicCount topic socks are shown, so the answers with an index below
		// topicCount are the right ones in PickSocks.
		for (int i = 0; i < topicCount; i++)
		{
			Socks_Topic[i].SetActive(true);
		}

		for (int i = 0; i < Socks_Answer.Length; i++)
		{
			Socks_Answer[i].GetComponent<BoxCollider2D>().enabled = true;
			// Colliders switched off by the last pick or judgement are enabled again, and active
			// answers reset to Idle.
			if (Socks_Answer[i].activeInHierarchy)
			{
				Socks_Answer[i].transform.parent.GetComponent<Animator>().Play("Idle");
			}
		}

	}

	public void PickSocks(int index)
	{
		if (status != GameStatus.ANSWER)
		{
			return;
		}

		// On level 1, where topicCount is 2, picking 0 and then 1 disables each and raises
		// answerCount to 2, which scores a right answer worth 3000. Picking 2 at any point resets
		// the count and judges the topic wrong. The pop sound plays for every accepted pick.
		if (index < topicCount)
		{
			answerCount++;
			Socks_Answer[index].GetComponent<BoxCollider2D>().enabled = false;
			Socks_Answer[index].transform.parent.GetComponent<Animator>().Play("Shine_1");
		}
		else
		{
			answerCount = 0;
			CheckAnswer(false);
		}

		if (answerCount == topicCount)
		{
			answerCount = 0;
			CheckAnswer(true);
		}

		PlaySE(SE_Pop);
	}

	private void CheckAnswer(bool index)
	{
		// All answer colliders and the help button are turned off, so no further picks count until
		// SetSocks enables them again.
		isAnswer = true;
		if (index)
		{
			Boy.Play("Right");
			Answer.Play("Right");
			PlaySE(SE_Right);
			score += 3000;
		}
		else
		{
			Boy.Play("Wrong");
			Answer.Play("Wrong");
			PlaySE(SE_Wrong);
		}
		for (int i = 0; i < Socks_Answer.Length; i++)
		{
			Socks_Answer[i].GetComponent<BoxCollider2D>().enabled = false;
		}
		HelpBtnCollider.enabled = false;
	}

	public void NextLevel()
	{
		if (isAnswer)
		{
			// The level ends only when the timer has run out and the current topic has been
			// judged. Levels 0 and 1 return to READY with full time and new socks, and level 2
			// starts GameClear.
			if (time <= 0)
			{
				if (level < 2)
				{
					level++;
					ResetLevel();
					PlaySE(SE_NextLevel);
					status = GameStatus.READY;
				}
				else
				{
					StartCoroutine(GameClear());
				}
			}
		}
	}

	public void HelpBtn()
	{
		if (status == GameStatus.ANSWER)
		{
			// reCheck makes the next SetSocks call keep the current socks, and the box then plays
			// BtoG.
			reCheck = true;
			HelpBtnCollider.enabled = false;
			ChangeBox(true);
		}
	}

	IEnumerator GameClear()
	{
		// Shows the clear video, waits one frame before hiding the game stage, and after five more
		// seconds switches to the result stage.
		CallVideo("Clear");
		PlaySE(SE_Clear);
		yield return null;
		Stage[1].SetActive(false);
		yield return new WaitForSeconds(5);
		ChangeStage(2);
	}

	private void CallVideo(string index)
	{
		// Every player is paused, rewound and moved to local x 20. Only the named one returns to
		// the origin and plays, and "null" leaves both hidden.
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
				break;
			case "Clear":
				Video_Clear.transform.parent.localPosition = Vector3.zero;
				Video_Clear.Play();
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
		// The clip goes to the first idle source and is dropped if all of them are playing.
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

	private void UpdateUI()
	{
		// Negative scores are clamped to zero before they are shown.
		if (score <= 0)
		{
			score = 0;
		}

		UpdateUITool(LevelUI, level + 1);
		UpdateUITool(ScoreUI, score);

		CountDownTimeBar(TimeMask, 4.0f, 0.1f);
	}

	private void UpdateUITool(GameObject UIGroup, float UIIndex)
	{
		// The value is capped at the largest number the digit children can show, so with 4
		// children 12345 becomes 9999.
		if (UIIndex >= Mathf.Pow(10, UIGroup.transform.childCount))
		{
			UIIndex = Mathf.Pow(10, UIGroup.transform.childCount) - 1;
		}

		// The last child shows the units and i counts digits from the right, so 3000 on four
		// children shows 3, 0, 0, 0 in child order.
		for (int i = 0; i < UIGroup.transform.childCount; i++)
		{
			int ChildIndex = UIGroup.transform.childCount - i - 1;
			UIGroup.transform.GetChild(ChildIndex).GetComponent<SpriteRenderer>().sprite = NumSpr[(int)((UIIndex / Mathf.Pow(10, i)) % 10)];
		}
	}

	private void CountDownTimeBar(GameObject Mask, float MaxMovePoint, float MinMovePoint)
	{
		// At zero or below, the bar keeps its last position.
		if (time <= 0)
		{
			return;
		}
		// The mask moves in a straight line from x 4.0 at full time to 0.1 at zero. With 30 of 60
		// seconds left it sits at 4 - 3.9 * 0.5 = 2.05.
		float barMove = MaxMovePoint + (MinMovePoint - MaxMovePoint) * (1 - time / maxTime);
		Mask.transform.localPosition = new Vector3(barMove, 0f, 0f);
	}
}
