/*
 * Runs a vocabulary scene with two modes, a card-browsing play mode and a three-question quiz,
 * driven by the GameStatus machine that Update advances every frame through GameLoop. Button
 * handlers such as Clik_Object, Clik_PlayBtn, Clik_QuizBtn and Clik_QuziAnswerBtn only change
 * stage, flags and indices, and GameLoop then waits on VOC_Player and SE_Player finishing before
 * the next step. Play mode tracks which cards were opened once, through FirstOpenFlag, OpenCount
 * and BtnAnsData, and shows them four to a page. Auto play runs its own per-card cycle in
 * AutoPlaySub alongside GameLoop. A curtain fades in after loading and fades out before
 * ChangeS.GoScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class A44_TopicWord : MonoBehaviour {

	[Header("共用區")]
	public Image Curtain;
	public ChangeScenes ChangeS;
	public AudioSource BGM_Player;
	public AudioSource VOC_Player;
	public AudioSource SE_Player;
	public GameObject[] m_Mode;
	public Animator RobotAni;
	public GameObject PlayBtn;
	public Sprite[] PlayBtnSr;
	public GameObject QuizBtn;
	public Sprite[] QuizBtnSr;
	
	[Header("PLAY 區")]
	public GameObject StartLogo;
	public GameObject[] AnsObj;
	public GameObject[] AnsButton;
	public GameObject[] ShineAnim;

	public GameObject AutoObjAni;
	public Sprite[] AutoObjAniSr;
	public GameObject AutoBtnAni;
	public GameObject BoardAns;
	public Sprite[] BoardAnsSr;
	public Animator Play_FrameWord;
	public Sprite[] AnsBtnSr;
	public GameObject ReplayBtn;

	[Header("QUIZ 區")]
	public GameObject QuizAnim;
	public GameObject QuizObj;
	public TextMeshPro TopicText;
	public GameObject[] AnswerObj;
	public Sprite[] AnswerDataSr;
	public Sprite[] CorrectSr;
	public SpriteRenderer TopicNum;
	public Sprite[] TopicNumSr;
	public GameObject QuizReplayBtn;
	public GameObject GoodJob;
	public Sprite[] GoodJobSr;
	public GameObject Congratulations;


	[System.Serializable]
    public class Quiz_Data	//出題
	{
		public string Question;
		public Sprite Obj;
		public AudioClip OS;
		public AudioClip AnswerOS;
	}
	public List<Quiz_Data> QuizList;

	[Header("共用音效")]
	public AudioClip StartPlayOS;
	public AudioClip[] StartQuizOS;
	public AudioClip[] WinnerOS;
	public AudioClip[] SE_Correct;
	public AudioClip PlayEndOS;
	public AudioClip QuizEndOS;
	public AudioClip SE_AllObj;
	public AudioClip SE_QuizFinish;
	public AudioClip[] SE_FrameWord;

	[Header("音效")]
	public AudioClip TitleOS;
	public AudioClip[] AnsObjOS;
	public AudioClip SE_FirstEffect;
	public string SceneId;
	private GameObject LoadPrefab;
	private bool LoadFlag;
	private bool FadeInFlag;
	private bool FadeOutFlag;
	private float fadeInTime = 0.5f;
	private float fadeOutTime = 0.5f;
	private float DelayTime;
	private float WaitQuizTime;
	private bool EnterExitBtn;
	private bool FrameWordFlag;
	private bool AutoPlayFlag;
	private bool AnswerBtnFlag;
	private bool PlayEndFlag;
	/// <summary>
	/// Cards are grouped four to a page: card i sits on page i / 4 in button slot i - page * 4, so
	/// card 9 is on page 2, slot 1.
	/// </summary>
	private int NowPage;	//遊戲玩的時候的當前頁
	private int TotalPage;	//總共頁數
	private int UserOpenIndex;
	/// <summary>
	/// Step of the per-card auto-play cycle: 0 shows the card, 1 waits for its voice, 2 waits a
	/// further half second before moving on.
	/// </summary>
	private int AutoStage = 0;
	private int AutoIndex;
	private int QuizIndex;
	/// <summary>
	/// Topic ids for the four quiz answer slots, in the order shown on AnswerObj.
	/// </summary>
	private int[] AnswerData = new int[4];
	private int NowMode;
	/// <summary>
	/// Topic id the player picked, compared with TopicData[QuizIndex]; AnswerIndex is the slot (0
	/// to 3) that was clicked.
	/// </summary>
	private int UserAnswerIndex;
	private int AnswerIndex;
	/// <summary>
	/// Topic ids 0 to AnswerDataSr.Length - 1; after Clik_QuizBtn reorders them, entries 0 to 2 are
	/// this round's questions, so QuizList needs at least that many entries.
	/// </summary>
	private List<int> TopicData = new List<int>();
	/// <summary>
	/// Sprite each card's button shows: AnsBtnSr[BoardAnsSr.Length] while unopened, AnsBtnSr[i]
	/// once opened, which means AnsBtnSr needs BoardAnsSr.Length + 1 entries.
	/// </summary>
	private List<Sprite> BtnAnsData = new List<Sprite>();
	private List<bool> FirstOpenFlag = new List<bool>();
	private int OpenCount;
	/// <summary>
	/// Clik_Object, Clik_Play_Button and Clik_PlayBtn compare these by ordinal, so the order of
	/// members matters; WAITPLAYOS through PLAYMODE are the play-mode stages.
	/// </summary>
	enum GameStatus { READY, STARTLOGO, WAITPLAYOS, PLAY_END, PLAYMODE, WAITQUIZANI, WAITQUIZOS, WAITANSWEROS, 
	                  ANSWER_CORRECT, GOODJOB, CONGRATULATIONS, ANSWER_WRONG, EXIT,NONE}
	private GameStatus Stage;
	// Use this for initialization
	void Start () {
		// LoadFlag makes the first Update destroy the loading prefab and start the curtain
		// fade-in.
		MainData.LoadAll();
		//載入讀取畫面
		GameObject LoadingRes = Resources.Load<GameObject>("A00_loading");
		LoadPrefab = Instantiate(LoadingRes) as GameObject;
		LoadFlag = true;
		
		NowPage = 0;
		// Rounds the page count up, so 10 cards give 10 / 4 + 1 = 3 pages and 8 cards give 2.
		TotalPage = (BoardAnsSr.Length % 4) == 0 ? (BoardAnsSr.Length / 4) : (BoardAnsSr.Length / 4 + 1);
		UserOpenIndex = 0;
		BtnAnsData.Clear();
		FirstOpenFlag.Clear();
		TopicData.Clear();
		for (int i = 0; i < BoardAnsSr.Length; i++)
		{
			BtnAnsData.Add(AnsBtnSr[BoardAnsSr.Length]);
			FirstOpenFlag.Add(false);
		}
		for (int i = 0; i < AnswerDataSr.Length; i++)
		{
			TopicData.Add(i);
		}
		ValueHandle.ListObjectAssignOpen(m_Mode, 0);
		if(MainLobby.HomeWorkFlag){
			// Homework progress is stored under SceneId with "A44a" appended, and it is saved as
			// soon as the scene starts.
			MainData.SetHomeworkDone(SceneId+"A44a");
			MainData.SaveAll();
		}
		ChangePage();
		// Overlays are hidden by moving them to x = -20, off-screen, rather than deactivating
		// them; the same position is used throughout.
		Congratulations.transform.position = new Vector3(-20, 0, 0);
		Stage = GameStatus.READY;
	}
	
	// Update is called once per frame
	void Update () {
		// Runs only on the first frame, so the loading screen is gone before the fade-in begins.
		if(LoadFlag){
			LoadFlag = false;
			FadeInFlag = true;
			Destroy(LoadPrefab.gameObject);
		}
		if(AutoPlayFlag){
			AutoPlaySub();
		}
		//淡出改換場景
		if(FadeOutFlag == true)
		{
			if(Curtain.color.a < 1)
			{
				// Alpha rises by deltaTime / 0.5 each frame, so the curtain turns opaque in about
				// half a second.
				Curtain.color += new Color(0, 0, 0, Time.deltaTime/ fadeOutTime);
			}else
			{
				// EnterExitBtn keeps GoScene to a single call, because the curtain stays opaque on
				// every frame after that.
				if(EnterExitBtn == false)
				{
					EnterExitBtn = true;
					ChangeS.GoScene();
				}
			}
		}
		GameLoop();
	}

	void GameLoop(){
		switch (Stage)
		{
			case GameStatus.READY:
				if(FadeInFlag){
					if(Curtain.color.a > 0)
					{
						Curtain.color -= new Color(0, 0, 0, Time.deltaTime/ fadeInTime);
					}else
					{
						Curtain.enabled = false;
						FadeInFlag = false;	
						StartLogo.SetActive(true);
						VOC_Player.clip = TitleOS;
						VOC_Player.Play();
						RobotAni.SetTrigger("Talk");
						Stage = GameStatus.STARTLOGO;
					}
				}
				break;
			case GameStatus.STARTLOGO:
				if(!VOC_Player.isPlaying){
					StartLogo.SetActive(false);
					VOC_Player.clip = StartPlayOS;
					VOC_Player.Play();
					Stage = GameStatus.WAITPLAYOS;
				}
				break;
			case GameStatus.WAITPLAYOS:
			// PLAY_END shares this wait: once the end-of-play voice finishes, the stage returns to
			// PLAYMODE, and PlayEndFlag stops that voice from playing again.
			case GameStatus.PLAY_END:
				if(!VOC_Player.isPlaying){
					Stage = GameStatus.PLAYMODE;
				}
				break;
			case GameStatus.PLAYMODE:
				// Fires once every card has been opened at least once; OpenCount only grows on a
				// card's first close.
				if(OpenCount >= BoardAnsSr.Length && !VOC_Player.isPlaying && !PlayEndFlag){
					VOC_Player.clip = PlayEndOS;
					VOC_Player.Play();
					PlayEndFlag = true;
					Stage = GameStatus.PLAY_END;
				}
				break;
			case GameStatus.WAITQUIZANI:
				// Both timers run from the moment the quiz is pressed. WaitQuizTime holds the
				// first clip's length and DelayTime the sum of the middle clips. With clips of
				// 1.0, 2.0, 1.5 and 0.5 seconds, "Act" and StartQuizOS[1] fire at about 1 s and
				// the question voice starts at about 3.5 s.
				DelayTime -= Time.deltaTime;
				if(WaitQuizTime > 0.0){
					WaitQuizTime -= Time.deltaTime;
				}
				if(WaitQuizTime < 0.0){
					// Setting it to exactly zero stops both conditions from matching again, so the
					// trigger and voice happen once.
					WaitQuizTime = 0.0f ;
					QuizAnim.GetComponent<Animator>().SetTrigger("Act");
					VOC_Player.clip = StartQuizOS[1];
					VOC_Player.Play();
				}
				if(DelayTime <= 0 ){
					VOC_Player.clip = QuizList[TopicData[QuizIndex]].OS;
					VOC_Player.Play();
					Stage = GameStatus.WAITQUIZOS;
				}
				break;
			// Idle: only Clik_QuziAnswerBtn moves the stage on from here, as it also does from
			// NONE.
			case GameStatus.WAITQUIZOS:
				break;
			case GameStatus.WAITANSWEROS:
				if(!VOC_Player.isPlaying){
					// Child 2 of an answer object is the right/wrong mark; it is shown only after
					// the chosen answer's voice has finished.
					AnswerObj[AnswerIndex].transform.GetChild(2).gameObject.SetActive(true);
					if(UserAnswerIndex == TopicData[QuizIndex]){
						AnswerObj[AnswerIndex].transform.GetChild(2).gameObject.GetComponent<SpriteRenderer>().sprite = CorrectSr[0];
						SE_Player.clip = SE_Correct[0];
						RobotAni.SetTrigger("Happy");
						Stage = GameStatus.ANSWER_CORRECT;
					}
				    else{
						AnswerObj[AnswerIndex].transform.GetChild(2).gameObject.GetComponent<SpriteRenderer>().sprite = CorrectSr[1];
                        SE_Player.clip = SE_Correct[1];
						RobotAni.SetTrigger("Sad");
						Stage = GameStatus.ANSWER_WRONG;
					
					}
					SE_Player.Play();
				}
				break;
			case GameStatus.ANSWER_CORRECT:
				if(!SE_Player.isPlaying)
				{
					AnswerObj[AnswerIndex].transform.GetChild(2).gameObject.SetActive(false);
				   // One random index picks both the sprite and the voice, so GoodJobSr must be at
				   // least as long as WinnerOS.
				   int WinnerIndex = Random.Range(0, WinnerOS.Length);
				   GoodJob.SetActive(true);
				   GoodJob.transform.position = new Vector3(0, 0, 0);
				   GoodJob.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().sprite = GoodJobSr[WinnerIndex];
				   GoodJob.GetComponent<Animator>().SetTrigger("Act");
				   VOC_Player.clip = WinnerOS[WinnerIndex];
				   VOC_Player.Play();
				   AnimationClip[] AClip = GoodJob.GetComponent<Animator>().runtimeAnimatorController.animationClips;
				   // The GoodJob overlay stays up for the summed length of every clip in its
				   // controller.
				   DelayTime = 0.0f;
				   for(int i = 0; i < AClip.Length; i++)
				   {
					   DelayTime += AClip[i].length;
				   }
				   Stage = GameStatus.GOODJOB;
				}
				break;
			case GameStatus.GOODJOB:
				DelayTime -= Time.deltaTime;
				if(DelayTime <= 0){
					
					GoodJob.transform.position = new Vector3(-20, 0, 0);
					QuizIndex++;
					// A round is three questions, whatever the size of QuizList.
					if(QuizIndex < 3)
					{
						VOC_Player.clip = QuizList[TopicData[QuizIndex]].OS;
						VOC_Player.Play();
						TopicNum.sprite = TopicNumSr[QuizIndex];
						SetQuizData();
						AnswerBtnFlag = false;
						Stage = GameStatus.NONE;
					}else{
						Congratulations.transform.position = new Vector3(0, 0, 0);
						Congratulations.GetComponent<Animator>().SetTrigger("Act");
						VOC_Player.clip = QuizEndOS;
						VOC_Player.Play();
						SE_Player.clip = SE_QuizFinish;
						SE_Player.Play();
						Stage = GameStatus.CONGRATULATIONS;
					}
				}
				break;
			case GameStatus.CONGRATULATIONS:
				if(!VOC_Player.isPlaying){
					Congratulations.transform.position = new Vector3(-20, 0, 0);
					// After the congratulations voice the scene resets to play mode and goes back
					// to the title logo, which then leads into WAITPLAYOS again.
					Init_Play_Data();
					ValueHandle.ListObjectAssignOpen(m_Mode, 0);
					NowMode = 0;
					QuizBtn.GetComponent<SpriteRenderer>().sprite = QuizBtnSr[0];
					StartLogo.SetActive(true);
					VOC_Player.clip = TitleOS;
					VOC_Player.Play();
					NowPage = 0;
					ChangePage();
					Stage = GameStatus.STARTLOGO;
				}
				break;
			case GameStatus.ANSWER_WRONG:
				if(!SE_Player.isPlaying){
					AnswerObj[AnswerIndex].transform.GetChild(2).gameObject.SetActive(false);
					AnswerBtnFlag = false;
					Stage = GameStatus.NONE;
				}
				break;
		}

		
		
	}

	/// <summary>
	/// Returns every card to unopened, which re-arms the end-of-play voice through OpenCount and
	/// PlayEndFlag.
	/// </summary>
	private void Init_Play_Data() //初始化資料
	{
		
		for(int i = 0; i < BoardAnsSr.Length; i++){
			BtnAnsData[i] = AnsBtnSr[BoardAnsSr.Length];
			AnsObj[i].transform.GetChild(1).gameObject.SetActive(false);
			FirstOpenFlag[i] = false;
			
		}
		OpenCount = 0;
		PlayEndFlag = false;
		CloseShineAnim();
	}

	void AutoPlaySub(){
		switch(AutoStage){
			
			case 0:
			//開起字卡訊息
			AutoObjAni.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = AutoObjAniSr[AutoIndex];
			// Puts the auto-play card highlight on the card's child 0 and switches to the card's
			// page so that its button is visible.
			AutoObjAni.transform.position = AnsObj[AutoIndex].transform.GetChild(0).gameObject.transform.position;
			//key picture
			NowPage = AutoIndex / 4;
			ChangePage();
			AutoBtnAni.transform.position = new Vector3(AnsButton[AutoIndex - NowPage * 4].transform.position.x, AutoBtnAni.transform.position.y, AutoBtnAni.transform.position.z);
			// Cards that were never opened are revealed only for the voice, and step 2 hides them
			// again.
			if(!FirstOpenFlag[AutoIndex]){
				AnsObj[AutoIndex].transform.GetChild(1).gameObject.SetActive(true);
				AnsButton[AutoIndex - NowPage * 4].GetComponent<SpriteRenderer>().sprite = AnsBtnSr[AutoIndex];
			}
			VOC_Player.clip = AnsObjOS[AutoIndex];
			VOC_Player.Play();
			AutoStage = 1;
			break;
			case 1:
			if(!VOC_Player.isPlaying){
				DelayTime = 0.5f;
				AutoStage = 2;
			}
			break;
			case 2:
			DelayTime -= Time.deltaTime;
			// After the 0.5 s pause the button goes back to the unopened sprite;
			// AnsBtnSr[BoardAnsSr.Length] is the same value BtnAnsData holds for unopened cards.
			if(DelayTime <= 0){
				if(!FirstOpenFlag[AutoIndex]){
					AnsObj[AutoIndex].transform.GetChild(1).gameObject.SetActive(false);
					AnsButton[AutoIndex - NowPage * 4].GetComponent<SpriteRenderer>().sprite = AnsBtnSr[BoardAnsSr.Length];
				}
				AutoStage = 0;
				AutoIndex++;
				if(AutoIndex >= BoardAnsSr.Length){
					AutoIndex = BoardAnsSr.Length - 1;	//EndAutoPlay 收的是目前頁上的最後一張卡
					AutoPlayFlag = false;
					EndAutoPlay();
				}
			}
			break;
			
		}
	}
	
	/// <summary>
	/// Stops the voice and hides the auto-play highlights. It re-hides the current card only if it
	/// was never opened, using NowPage for its slot, so NowPage must still be the page of
	/// AutoIndex.
	/// </summary>
	void EndAutoPlay() //結束自動播放
	{
		VOC_Player.Stop();
		PlayBtn.GetComponent<SpriteRenderer>().sprite = PlayBtnSr[0];
		AutoObjAni.SetActive(false);
		AutoBtnAni.SetActive(false);
		if(!FirstOpenFlag[AutoIndex]){
			AnsObj[AutoIndex].transform.GetChild(1).gameObject.SetActive(false);
			AnsButton[AutoIndex - NowPage * 4].GetComponent<SpriteRenderer>().sprite = BtnAnsData[AutoIndex];
		}
	
	}

	//---------選取顯示卡片
	public void Clik_Object(int index)
	{
		// Allowed only in WAITPLAYOS, PLAY_END or PLAYMODE, and only while no card frame is open.
		if(FrameWordFlag || (int)Stage < (int)GameStatus.WAITPLAYOS || (int)Stage > (int)GameStatus.PLAYMODE)
			return;
		if(AutoPlayFlag)
		{
			// Clicking the card that auto play is currently showing does nothing and leaves auto
			// play running.
			if(index ==  AutoIndex)
				return;
			EndAutoPlay();
			AutoPlayFlag = false;
		}
		VOC_Player.Stop();
		UserOpenIndex = index;
		BoardAns.GetComponent<SpriteRenderer>().sprite = BoardAnsSr[index];
		AnsObj[index].transform.GetChild(1).gameObject.SetActive(true);
		Play_FrameWord.SetTrigger("Open");
		ReplayBtn.transform.GetChild(0).gameObject.SetActive(false);
		StartCoroutine(PlayFrameWorkSE());
		CloseShineAnim();
		// Blocks further card clicks until Close_WordsFrame clears it.
		FrameWordFlag = true;
	}

	
	
	IEnumerator PlayFrameWorkSE () { //播放字卡音效
		for (int i = 0; i < SE_FrameWord.Length; i++) {
					SE_Player.clip = SE_FrameWord[i];
                    SE_Player.Play();
                    // Waits each clip's length so the frame sounds play one after another on the
                    // one source, and the card's voice plays last.
                    yield return new WaitForSeconds(SE_FrameWord[i].length);
		}			
		VOC_Player.clip = AnsObjOS[UserOpenIndex];
		VOC_Player.Play();
	}
	

	//---------選取顯示卡片(按鈕)
	public void Clik_Play_Button(int index)
	{
		if(FrameWordFlag || (int)Stage < (int)GameStatus.WAITPLAYOS || (int)Stage > (int)GameStatus.PLAYMODE)
			return;
		if(AutoPlayFlag)
		{
			// index is the slot on the current page; the card is index + NowPage * 4, so slot 2 on
			// page 1 is card 6.
			if((index + NowPage * 4) ==  AutoIndex)
				return;
			
			EndAutoPlay();
			AutoPlayFlag = false;
		}
		VOC_Player.Stop();
		BoardAns.GetComponent<SpriteRenderer>().sprite = BoardAnsSr[index + NowPage * 4];
		UserOpenIndex = index + NowPage * 4;
		// The button shows its revealed sprite at once, but BtnAnsData keeps the unopened one
		// until the frame is closed.
		AnsButton[index].GetComponent<SpriteRenderer>().sprite = AnsBtnSr[UserOpenIndex];
		Play_FrameWord.SetTrigger("Open");
		ReplayBtn.transform.GetChild(0).gameObject.SetActive(false);
		
		StartCoroutine(PlayFrameWorkSE());
		CloseShineAnim();
		FrameWordFlag = true;
	}
	
	void CloseShineAnim()	//關閉閃光動畫
	{
		ShineAnim[0].SetActive(false);
		ShineAnim[1].SetActive(false);
	}
	//---------關閉卡片
	public void Close_WordsFrame()
	{
		if(!FrameWordFlag)
			return;
		// Stops PlayFrameWorkSE so its card voice cannot start after the frame has closed.
		StopAllCoroutines();
		VOC_Player.Stop();
		Play_FrameWord.SetTrigger("Close");
		SE_Player.clip = SE_FirstEffect;
		SE_Player.Play();
		// Only a card's first close counts: it jumps to the card's page, puts the shine effects on
		// its button and object, and plays a cheer.
		if(!FirstOpenFlag[UserOpenIndex])
		{
			NowPage = UserOpenIndex / 4;
			Debug.Log("UserOpenIndex = " + UserOpenIndex);
			Debug.Log("NowPage = " + NowPage);
			ShineAnim[0].transform.position = AnsButton[UserOpenIndex - NowPage * 4].transform.position;
			ShineAnim[0].SetActive(true);

			ShineAnim[1].transform.position = AnsObj[UserOpenIndex].transform.position;
			ShineAnim[1].SetActive(true);
			// Must be set before ChangePage, which paints buttons from BtnAnsData.
			BtnAnsData[UserOpenIndex] = AnsBtnSr[UserOpenIndex] ;
			AnsObj[UserOpenIndex].transform.GetChild(1).gameObject.SetActive(true);
			ChangePage();
			FirstOpenFlag[UserOpenIndex] = true;
			OpenCount++;
			// Picks from the first five WinnerOS clips, so it needs at least five.
			VOC_Player.clip = WinnerOS[Random.Range(0, 5)];
			VOC_Player.Play();
			RobotAni.SetTrigger("Happy");
		}
		FrameWordFlag = false;
	}

	//---------重播聲音
	public void Clik_ReplayBtn()
	{
		VOC_Player.clip = AnsObjOS[UserOpenIndex];
		VOC_Player.Play();
		ReplayBtn.transform.GetChild(0).gameObject.SetActive(true);
        // Shows the pressed child for 0.3 s; this button has no stage guard.
        StartCoroutine(WaitReplayBtn(ReplayBtn));
        
	}

	public void Clik_QuizReplayBtn(){
		// Ignored after an answer is given, during the GoodJob display, and while any voice is
		// still playing.
		if(AnswerBtnFlag || Stage == GameStatus.GOODJOB || VOC_Player.isPlaying)return;
		VOC_Player.clip = QuizList[TopicData[QuizIndex]].OS;
		VOC_Player.Play();
		QuizReplayBtn.transform.GetChild(0).gameObject.SetActive(true);
        StartCoroutine(WaitReplayBtn(QuizReplayBtn)); 
	}

	IEnumerator WaitReplayBtn(GameObject Obj){
		yield return new WaitForSeconds(0.3f); 
        Obj.transform.GetChild(0).gameObject.SetActive(false);
	}
	
	void ChangePage(){
		for(int i = NowPage * 4 ; i < NowPage * 4 + 4; i++){
					if(i < BoardAnsSr.Length)
					{
						AnsButton[i - NowPage * 4].GetComponent<SpriteRenderer>().sprite = BtnAnsData[i];
						AnsButton[i - NowPage * 4].SetActive(true);
					}else
					{
						AnsButton[i - NowPage * 4].SetActive(false);
					}
			}
	}

	public void PreviousPage(GameObject Obj)
	{
		// Returns only when the stage is outside play mode and no frame is open, so page turns
		// also work while a card frame is open.
		if(Stage != GameStatus.PLAYMODE && Stage != GameStatus.PLAY_END && Stage != GameStatus.WAITPLAYOS && !FrameWordFlag)
			return;
		if(AutoPlayFlag)
		{
			EndAutoPlay();
			AutoPlayFlag = false;
		}
		
		// At the first page the call returns before any click sound or redraw.
		if(NowPage > 0)
		{
			NowPage--;
		}else
		{
			return;
		}
		Audio.MyAudio.PlaySE("SE_Click");
		VOC_Player.Stop();		
		Obj.transform.GetChild(0).gameObject.SetActive(true);
		ChangePage();
		StartCoroutine(WaitRtnBtn(Obj));
	}

	public void NextPage(GameObject Obj)
	{
		if(Stage != GameStatus.PLAYMODE && Stage != GameStatus.PLAY_END && Stage != GameStatus.WAITPLAYOS && !FrameWordFlag)
			return;
		if(AutoPlayFlag)
		{
			EndAutoPlay();
			AutoPlayFlag = false;
		}
		// Last page index is TotalPage - 1; at that page nothing happens.
		if(NowPage < (TotalPage - 1))
		{
			NowPage++;
		}else
		{
			return;
		}
		Audio.MyAudio.PlaySE("SE_Click");
		VOC_Player.Stop();
		Obj.transform.GetChild(0).gameObject.SetActive(true);
		ChangePage();
		StartCoroutine(WaitRtnBtn(Obj));
	}

	IEnumerator WaitRtnBtn(GameObject Obj){
		yield return new WaitForSeconds(0.3f); 
        Obj.transform.GetChild(0).gameObject.SetActive(false);
	}

	//---------自動模式按鈕
	public void Clik_PlayBtn() 
	{
		// Works from PLAYMODE onward, including the quiz stages, but not during congratulations or
		// the play-mode intro.
		if((int)Stage < (int)GameStatus.PLAYMODE || Stage == GameStatus.CONGRATULATIONS)
			return;
		Audio.MyAudio.PlaySE("SE_Click");

		// Coming from the quiz, the cards are reset, quiz marks and overlays are hidden, and the
		// stage goes straight to PLAYMODE before auto play is toggled.
		if(NowMode == 1)
		{
			ValueHandle.ListObjectAssignOpen(m_Mode, 0);
			QuizBtn.GetComponent<SpriteRenderer>().sprite = QuizBtnSr[0];
			for(int i = 0 ; i < AnswerObj.Length; i++){
			    AnswerObj[i].transform.GetChild(2).gameObject.SetActive(false);
			}
			Init_Play_Data(); // 初始化資料
			VOC_Player.Stop();
			QuizAnim.transform.position = new Vector3(-20, 0, 0);
			GoodJob.transform.position = new Vector3(-20, 0, 0);
			Congratulations.transform.position = new Vector3(-20, 0, 0);
			Stage = GameStatus.PLAYMODE;
		}
		
		// The same button both starts and stops auto play; starting always begins again from card
		// 0.
		if(AutoPlayFlag)
		{
			PlayBtn.GetComponent<SpriteRenderer>().sprite = PlayBtnSr[0];
			EndAutoPlay();
			AutoPlayFlag = false;
		}else
		{
			PlayBtn.GetComponent<SpriteRenderer>().sprite = PlayBtnSr[1];
			AutoStage = 0;
			AutoIndex = 0;
			AutoPlayFlag = true;
		}
		AutoObjAni.transform.GetChild(0).gameObject.SetActive(true);
		AutoObjAni.SetActive(AutoPlayFlag);
		AutoBtnAni.SetActive(AutoPlayFlag);
		NowMode = 0;
	}

	public void Clik_QuizBtn() 
	{
		if((int)Stage < (int)GameStatus.PLAYMODE || NowMode == 1 || FrameWordFlag || Stage == GameStatus.CONGRATULATIONS)
           return;
		
		if(AutoPlayFlag)
		{
			PlayBtn.GetComponent<SpriteRenderer>().sprite = PlayBtnSr[0];
			EndAutoPlay();
			AutoPlayFlag = false;
		}
		
		ValueHandle.ListObjectAssignOpen(m_Mode, 1);
		// TopicData is passed to ValueHandle.RandomArray, and the first three entries then serve
		// as the round's questions.
		ValueHandle.RandomArray(TopicData);
		
		QuizIndex = 0;
		QuizBtn.GetComponent<SpriteRenderer>().sprite = QuizBtnSr[1];
		QuizAnim.transform.position = new Vector3(0, 0, 0);
		
		// Restarting from the "none" state at time 0 lets the "Start" trigger replay the intro on
		// every quiz entry.
		QuizAnim.GetComponent<Animator>().Play("Base Layer.quizcon_anim_none",0, 0.0f);
		QuizAnim.GetComponent<Animator>().SetTrigger("Start");
        AnimationClip[] AClip = QuizAnim.GetComponent<Animator>().runtimeAnimatorController.animationClips;
		DelayTime = 0.0f;
		WaitQuizTime = AClip[0].length;
		// Sums the clips after the first and leaves out the last; the order is the order the
		// controller returns its clips in.
		for(int i = 1; i < AClip.Length - 1; i++)
		{
			DelayTime += AClip[i].length;
		}
		SetQuizData();
		Debug.Log("DelayTime=====" + DelayTime);
		NowMode = 1;
		QuizIndex = 0;
		AnswerBtnFlag = false;
		TopicNum.sprite = TopicNumSr[QuizIndex];
		Stage = GameStatus.WAITQUIZANI;
		VOC_Player.clip = StartQuizOS[0];
		VOC_Player.Play();
	}

	void SetQuizData(){
		// Builds three wrong answers and the right one. Starting at a random position in RandData,
		// it walks forward cyclically and skips the correct id. With RandData [4,1,5,0,2,3], start
		// 2 and answer 0, it takes 5, skips 0, then takes 2 and 3. The answer goes into slot 3
		// before AnswerData is passed to RandomArray. AnswerDataSr needs at least four entries.
		int[] RandData = new int[AnswerDataSr.Length];
		for(int i = 0; i < AnswerDataSr.Length; i++ )
		{
			RandData[i] = i;
		}
		ValueHandle.RandomArray(RandData);
		TopicText.text = QuizList[TopicData[QuizIndex]].Question;
		QuizObj.GetComponent<SpriteRenderer>().sprite = QuizList[TopicData[QuizIndex]].Obj;
		int index = 0;
        int idx = Random.Range(0, AnswerDataSr.Length);
		 do{
            AnswerData[index] = RandData[idx];
            idx = (idx + 1) % AnswerDataSr.Length;
            if (AnswerData[index] != TopicData[QuizIndex])
                index++;
        }while (index < 3);
		AnswerData[index] = TopicData[QuizIndex];
		ValueHandle.RandomArray(AnswerData);
		for(int i = 0; i < 4; i++){
			AnswerObj[i].transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().sprite = AnswerDataSr[AnswerData[i]];
			Debug.Log("AnswerData[i]===="+AnswerData[i]);
		}
	}

	public void Clik_QuziAnswerBtn(int index){
		// Answers are refused while the quiz intro runs, while any voice plays (including the
		// question), and after one answer until GameLoop clears AnswerBtnFlag.
		if(AnswerBtnFlag || Stage == GameStatus.WAITQUIZANI || VOC_Player.isPlaying)
		   return;
		
		// Plays the chosen topic's answer voice; WAITANSWEROS judges the answer only after it
		// ends.
		VOC_Player.clip = QuizList[AnswerData[index]].AnswerOS;
		VOC_Player.Play();
		AnswerIndex = index;
		UserAnswerIndex = AnswerData[index];
		AnswerBtnFlag = true;
		Stage = GameStatus.WAITANSWEROS;
	}
	
	public void Exit_Menu() //離開介面
	{
		// Ignored while the curtain is fading, so a click cannot restart the fade or change the
		// destination.
		if(FadeInFlag == true || FadeOutFlag == true)
		{
			return;
		}
		Audio.MyAudio.PlaySE("SE_Click");
		Audio.MyAudio.StopBGM();
		Audio.MyAudio.StopVoice();
		if(MainLobby.HomeWorkFlag){
			// Homework sessions return to the lobby, and others reload this scene; Update performs
			// the change once the fade-out finishes.
			ChangeS.ScenesID = "MainLobby";
		}else{
			ChangeS.ScenesID = "Scenes_A44";
		}
		FadeOutFlag = true;
		Curtain.enabled = true;
	}
}
