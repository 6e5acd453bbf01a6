/*
 * Runs a parking-lot colour game: an intro page with voice prompts, then three rounds in which a
 * car carrying a colour key drives in and the player taps the matching empty bay. newTopic fills
 * the bays and picks gameLevel+2 empty ones into topicCode, continueGame spawns a car for one of
 * them, playerClick sends it to a bay, and playCar animates the drive, judges the answer and
 * schedules the next step with Invoke. The fields isDrive, nowKey and nowPos are shared by these
 * calls. Pages in gamePages are switched on and off as play moves from intro to game, praise and
 * end screens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class ColorCarGame : MonoBehaviour
{
    #region 場景切換
    /// <summary>
    /// Pages by index, going by how the methods switch them: 0 the intro, 1 the parking game, 2 the
    /// praise screen, 3 the final screen.
    /// </summary>
    public GameObject[] gamePages;
    #endregion

    #region 開場遊戲
    public SpriteRenderer game01MainSR;//控制目前圖片
    public Animator game01MainAni;
    public Sprite[] game01MainSprite;//開頭,二張加討伯
    public SpriteRenderer marioSR;//控制目前圖片
    public Sprite[] marioSprite;//開頭,二張加討伯
    public SpriteRenderer game01BtnSR;//控制下一頁or進入遊戲圖片
    public Sprite[] game01BtnSprite;//開頭,二張加討伯
    public GameObject videoT;
    public VideoPlayer videoP;
    #endregion

    #region 停車場遊戲    
    public GameObject readyGoAni;
    public GameObject[] playerCarPrefab;
    public GameObject playerCar;
    /// <summary>
    /// Round number from 1 to 3; it reaches 4 only when the last round is done, which ends the
    /// game.
    /// </summary>
    private int gameLevel = 1;
    public Sprite[] carSprite;
    public Sprite[] carKeySprite;
    /// <summary>
    /// Parking bays, indexed by the same slot number used for carKeySprite and colorOS. newTopic
    /// draws slots from 0 to 4, so at least five bays are needed. A null sprite marks an empty bay
    /// that still waits for a car.
    /// </summary>
    public SpriteRenderer[] carKeyPosSR;
    public ImageNumber levelNumberDisplay;
    public ImageNumber scoreDisplay;
    private int playerScore;
    /// <summary>
    /// Slot the current car must park in; -1 until the first car appears.
    /// </summary>
    private int nowKey = -1;
    /// <summary>
    /// True while the car moves or waits for its next step; playerClick ignores taps while it is
    /// set.
    /// </summary>
    private bool isDrive = false;
    /// <summary>
    /// Slot the player last tapped. -1 means no bay is chosen, which tells playCar that the current
    /// drive is the car's entry and not an answer.
    /// </summary>
    private int nowPos = -1;
    /// <summary>
    /// Empty bays of the current round not yet given to a car; newTopic fills it and continueGame
    /// takes one entry per car.
    /// </summary>
    private List<int> topicCode = new List<int>();
    #endregion

    #region 音樂播放器
    public AudioSource BGM;
    public AudioSource VOC;
    public AudioSource SE;
    public AudioClip BGMclip;
    public AudioClip BTNclip;
    public AudioClip readyGoClip;
    public AudioClip startVoice;
    public AudioClip nextVoice;
    public AudioClip goodAnserSE;
    public AudioClip badAnserSE;
    public AudioClip clickSE;
    public AudioClip carShowSE;
    public AudioClip carEndSE;
    public AudioClip goodJobSE;
    public AudioClip[] colorOS;
    public AudioClip[] goodOS;
    public AudioClip[] badOS;
    bool isfuck = false;
    #endregion

    #region 主系統
    private void Start()
    {
        BGM.clip = BGMclip;
        BGM.Play();
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "歡樂停車場" });//紀錄使用歷程

        //開場遊戲內容
        VOC.clip = startVoice;
        VOC.Play();
        // After 2.5 seconds the second prompt plays, unless the player has already moved on.
        Invoke("playNextVoice", 2.5f);
    }

    private void Update()
    {
        // While the eye system flag is on, the voice source is stopped every frame, so no prompt
        // is heard.
        if (SystemData.eyeSystem)
        {
            VOC.Stop();
        }

        if (Input.GetKeyDown("t"))
        {
            videoP.time = 0;
        }
    }

    private void playNextVoice()
    {
        // The flag is set once the player leaves the first intro page, so a late call neither
        // replays the prompt nor starts the clearing coroutine.
        if (!isfuck) { VOC.clip = nextVoice; VOC.Play(); StartCoroutine(fuck()); }
    }

    private void newTopic()
    {
        gamePages[1].SetActive(true);

        // Removes any car left from the previous round before the bays are reset.
        if (playerCar) { Destroy(playerCar); playerCar = null; }
        readyGoAni.SetActive(true);
        VOC.clip = readyGoClip;
        VOC.Play();

        levelNumberDisplay.ValueOverride(gameLevel);
        scoreDisplay.ValueOverride(playerScore);


        // Every bay first gets a random parked car, facing left or right at random through a 0 or
        // 180 degree turn about Y.
        for (int i = 0; i < carKeyPosSR.Length; i++)
        {
            carKeyPosSR[i].sprite = carSprite[Random.Range(0, carSprite.Length)];
            int rand = Random.Range(0, 2);
            if (rand == 0)
            {
                carKeyPosSR[i].transform.localRotation = Quaternion.Euler(0, 0 * 180, 0);
            }
            else
            {
                carKeyPosSR[i].transform.localRotation = Quaternion.Euler(0, 1 * 180, 0);
            }
        }

        // Draws gameLevel+2 distinct slots: 3 in round 1, 4 in round 2 and all 5 in round 3.
        // Removing each chosen code from keyCode prevents repeats. The loop needs topicCode empty
        // on entry, which holds after clearGameData or a finished round.
        List<int> keyCode = new List<int>() { 0, 1, 2, 3, 4 };
        for (int i = 0; i < gameLevel + 2; i++)
        {
            int rand = Random.Range(0, keyCode.Count);
            int code = keyCode[rand];
            topicCode.Add(code);
            keyCode.RemoveAt(rand);
        }

        // The chosen bays are emptied and turned back to the default facing, so they are the only
        // bays a tap can pick.
        foreach (int i in topicCode)
        {
            carKeyPosSR[i].sprite = null;
            carKeyPosSR[i].transform.localRotation = Quaternion.Euler(0, 0 * 180, 0);
        }

        // The car appears after 2.2 seconds, leaving time for the ready-go animation.
        Invoke("continueGame", 2.2f);
    }

    private void continueGame()
    {
        readyGoAni.SetActive(false);
        while (playerCar) { Destroy(playerCar); playerCar = null; }
        // A car is instantiated and, if it comes out inactive, destroyed and rolled again until an
        // active one exists.
        playerCar = Instantiate(playerCarPrefab[Random.Range(0, playerCarPrefab.Length)]);
        while (!playerCar.activeSelf) { Destroy(playerCar); playerCar = null; playerCar = Instantiate(playerCarPrefab[Random.Range(0, playerCarPrefab.Length)]); Debug.Log("幹不知道為什麼他有時候生成時會把生成物件關閉"); }
        SE.clip = carShowSE;
        SE.Play();
        // Spawn point off to the left on the lane at y -2.3; the car then drives to (0, -2.3),
        // where it waits for a tap.
        playerCar.transform.position = new Vector3(-11, -2.3f, 0);

        // Picks one remaining empty bay at random, paints its key on the car's first child and
        // removes it from topicCode. Example: with topicCode {4, 1, 3} and autoRand 1, nowKey
        // becomes 1 and topicCode becomes {4, 3}.
        int autoRand = Random.Range(0, topicCode.Count);
        playerCar.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = carKeySprite[topicCode[autoRand]];
        nowKey = topicCode[autoRand];
        Debug.Log(nowKey);
        topicCode.RemoveAt(autoRand);

        StartCoroutine(playCar(new Vector3(0, -2.3f, 0)));
    }

    public void playerClick(int myint)
    {
        // A tap counts only when no drive is running and the bay is empty; filled bays hold a car
        // sprite and are ignored.
        if (isDrive || carKeyPosSR[myint].sprite != null) { return; }
        VOC.Stop();
        VOC.PlayOneShot(colorOS[myint]);
        nowPos = myint;
        StartCoroutine(playCar(carKeyPosSR[myint].transform.position));
    }

    /// <summary>
    /// Correct when the tapped bay equals the key slot shown on the car.
    /// </summary>
    private bool checkAnser()
    {
        if (nowKey == nowPos) { return true; }
        else { return false; }
    }

    /// <summary>
    /// Moves the car along x first, then along y, one step per frame, and finally judges the answer
    /// if a bay was tapped. Children 2 and 3 are shown while driving and hidden when the car stops.
    /// </summary>
    private IEnumerator playCar(Vector3 tragetVector)
    {
        isDrive = true;
        playerCar.transform.GetChild(2).gameObject.SetActive(true);
        playerCar.transform.GetChild(3).gameObject.SetActive(true);
        // Speed is the gap divided by a duration, so a leftward move takes temp seconds and a
        // rightward one 1.5 seconds, whatever the distance. Example: entering from x -11 to 0
        // gives xgap -11 and a speed of 11/1.5, about 7.3 units a second.
        float xgap = playerCar.transform.position.x - tragetVector.x;
        float temp = 1.5f;
        if (xgap < 1) { temp = 0.5f; }
        if (xgap > 0)
        {
            while (playerCar.transform.position.x > tragetVector.x)
            {
                playerCar.transform.position = new Vector3(playerCar.transform.position.x - (xgap / temp) * Time.deltaTime, playerCar.transform.position.y, playerCar.transform.position.z);
                yield return 0;
            }
        }
        else
        {
            while (playerCar.transform.position.x < tragetVector.x)
            {
                playerCar.transform.position = new Vector3(playerCar.transform.position.x - (xgap / 1.5f) * Time.deltaTime, playerCar.transform.position.y, playerCar.transform.position.z);
                yield return 0;
            }
        }
        // The last frame can overshoot, so x is snapped to the target before the vertical move.
        playerCar.transform.position = new Vector3(tragetVector.x, playerCar.transform.position.y, playerCar.transform.position.z);

        // The vertical move takes about 0.5 seconds in either direction, then y is snapped the
        // same way.
        float ygap = playerCar.transform.position.y - tragetVector.y;
        if (ygap > 0)
        {
            while (playerCar.transform.position.y > tragetVector.y)
            {
                playerCar.transform.position = new Vector3(playerCar.transform.position.x, playerCar.transform.position.y - (ygap / 0.5f) * Time.deltaTime, playerCar.transform.position.z);
                yield return 0;
            }
        }
        else
        {
            while (playerCar.transform.position.y < tragetVector.y)
            {
                playerCar.transform.position = new Vector3(playerCar.transform.position.x, playerCar.transform.position.y - (ygap / 0.5f) * Time.deltaTime, playerCar.transform.position.z);
                yield return 0;
            }
        }
        playerCar.transform.position = new Vector3(playerCar.transform.position.x, tragetVector.y, playerCar.transform.position.z);


        // nowPos above -1 means this drive answered a tap; the entry drive to (0, -2.3) skips
        // judging.
        if (nowPos > -1)
        {
            if (checkAnser())
            {
                // On a right answer the key child is hidden and child 1 shown. The car's sprite is
                // copied into the bay so the bay counts as filled for later taps. isDrive stays
                // true, which blocks taps until the next car has arrived.
                playerCar.transform.GetChild(0).gameObject.SetActive(false);
                playerCar.transform.GetChild(1).gameObject.SetActive(true);
                playerScore++;
                SE.clip = goodAnserSE;
                SE.Play();
                VOC.clip = goodOS[Random.Range(0, goodOS.Length)];
                VOC.Play();
                carKeyPosSR[nowPos].sprite = playerCar.GetComponent<SpriteRenderer>().sprite;
                nowPos = -1;
                // When no empty bays remain the round ends. After round 3 the praise and final
                // pages are scheduled at 2 and 5 seconds; otherwise a new round starts in 2
                // seconds.
                if (topicCode.Count == 0)
                {
                    Debug.Log("關卡結束");
                    gameLevel++;
                    if (gameLevel > 3)
                    {
                        Debug.Log("gameOver");
                        Invoke("showGoodJob", 2f);
                        Invoke("showGameOver", 5f);

                    }
                    else
                    {
                        Invoke("newTopic", 2f);
                    }


                }
                else
                {
                    Invoke("continueGame", 2f);
                }
            }
            else
            {
                Debug.Log("答錯");
                // The fail sounds play only when the car is not at x 0.
                if (playerCar.transform.position.x != 0)
                {
                    SE.clip = badAnserSE;
                    SE.Play();
                    VOC.clip = badOS[Random.Range(0, badOS.Length)];
                    VOC.Play();
                }

                // A wrong car backs up to the lane at y -2.3 at 2.6 units a second and stays under
                // that bay, so the next tap drives on from there.
                while (playerCar.transform.position.y < -2.3f)
                {
                    playerCar.transform.position = new Vector3(playerCar.transform.position.x, playerCar.transform.position.y + (2.6f) * Time.deltaTime, playerCar.transform.position.z);
                    yield return 0;
                }
                playerCar.transform.position = new Vector3(playerCar.transform.position.x, -2.3f, playerCar.transform.position.z);
                playerCar.transform.GetChild(2).gameObject.SetActive(false);
                playerCar.transform.GetChild(3).gameObject.SetActive(false);
                isDrive = false;
            }
        }

        // Reaching x 0 ends the entry drive: the arrival sound plays and taps are allowed again.
        if (playerCar.transform.position.x == 0)
        {
            SE.clip = carEndSE;
            SE.Play();
            playerCar.transform.GetChild(2).gameObject.SetActive(false);
            playerCar.transform.GetChild(3).gameObject.SetActive(false);
            isDrive = false;
        }
        scoreDisplay.ValueOverride(playerScore);
    }

    private void showGoodJob()
    {
        SE.clip = goodJobSE;
        SE.Play();

        gamePages[1].SetActive(false);
        gamePages[2].SetActive(true);
    }

    private void showGameOver()
    {
        gamePages[2].SetActive(false);
        gamePages[3].SetActive(true);
    }
    #endregion

    #region 重新開始
    /// <summary>
    /// The button's current sprite tells which intro page is showing: sprite 0 moves to the second
    /// page, sprite 1 starts the game.
    /// </summary>
    public void page01NextBtn(SpriteRenderer sr)
    {
        SE.clip = BTNclip;
        SE.Play();

        if (sr.sprite == game01BtnSprite[0])//第一頁按鈕：下一頁
        {
            // Setting the flag stops a pending playNextVoice from replaying the first prompt.
            isfuck = true;
            game01MainSR.sprite = game01MainSprite[1];
            game01MainAni.enabled = false;
            game01BtnSR.sprite = game01BtnSprite[1];
            VOC.clip = nextVoice;
            // The second-page voice starts 10 seconds into nextVoice instead of at its start.
            VOC.time = 10f;
            VOC.Play();

            videoT.transform.localPosition = new Vector2(0, -2.17f);
            videoP.time = 0;
        }
        else if (sr.sprite == game01BtnSprite[1])//第二頁
        {
            gamePages[0].SetActive(false);
            gamePages[1].SetActive(true);

            VOC.Stop();
            // Resets the playback offset that the first page set to 10 seconds.
            VOC.time = 0;
            videoT.transform.position = new Vector2(0, 20);
            newTopic();
        }
    }

    /// <summary>
    /// Returns to the first intro page with round, score and car cleared, and restarts the same
    /// voice sequence as Start.
    /// </summary>
    public void replayGame()
    {
        clearGameData();
        gamePages[0].SetActive(true);
        gamePages[1].SetActive(false);
        gamePages[2].SetActive(false);
        gamePages[3].SetActive(false);
        isfuck = false;
        game01MainSR.sprite = game01MainSprite[0];
        game01MainAni.enabled = true;
        game01BtnSR.sprite = game01BtnSprite[0];
        VOC.clip = startVoice;
        VOC.Play();
        videoT.transform.position = new Vector2(0, 20);

        Invoke("playNextVoice", 2.5f);
    }

    private IEnumerator fuck()
    {
        // Clears the clip after ten seconds, so later plays without a new clip produce no sound;
        // once next has been pressed the voice playing is no longer this prompt and is kept.
        yield return new WaitForSeconds(10f);
        if (!isfuck) VOC.clip = null;
    }

    private void clearGameData()
    {
        // All pages are hidden here; callers turn on the page they need.
        foreach (GameObject temp in gamePages) { temp.SetActive(false); }
        gameLevel = 1;
        playerScore = 0;
        while (playerCar) { Destroy(playerCar); playerCar = null; }
        // topicCode must be emptied here because newTopic only appends to it.
        topicCode.Clear();
        isfuck = false;
    }
    #endregion


    public void stopAllAudio()
    {
        // CancelInvoke drops every pending Invoke on this component, such as continueGame,
        // newTopic or the end pages, so no scheduled step runs after audio stops. It does not stop
        // coroutines that are already running.
        CancelInvoke();

        BGM.clip = null;
        BGM.Stop();
        VOC.clip = null;
        VOC.Stop();
        SE.clip = null;
        SE.Stop();
    }
}
