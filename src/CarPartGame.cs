/*
 * Runs a car-assembly quiz. Once a car is chosen, each round shows three distinct topic pictures
 * and speaks one of them, and the player taps the match. A right answer opens a placement page,
 * where the matching part is dragged onto the car. A wrong one costs one of five lives and repeats
 * the same question. Steps are chained with Invoke on clip lengths, and canAnser stays false until
 * each spoken prompt has had time to finish.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class CarPartGame : MonoBehaviour
{
    public GameObject[] gamePage;
    public GameObject gamePgae02;
    public GameObject gameOver;
    public VideoPlayer startVideo;
    public Animator aboAni;
    public SpriteRenderer[] playerHP;
    public Sprite[] HPsprite;
    public SpriteRenderer[] topicSR;
    public SpriteRenderer textSR;
    public Sprite[] textSprite;
    public Sprite[] topicSprite;
    public SpriteRenderer[] littlePartSR;
    public SpriteRenderer leftNumberSR;
    public Sprite[] number;
    public SpriteRenderer leftSR;
    public SpriteRenderer righeSR;

    public AudioSource BGM;
    public AudioSource VOC;
    public AudioSource SE;
    public AudioClip[] carClip;
    public AudioClip BGMClip;
    public AudioClip gameStartVOC;
    public AudioClip yesVOC;
    public AudioClip noVOC;
    public AudioClip yesSE;
    public AudioClip noSE;
    public AudioClip putVOC;
    public AudioClip getClip;
    public AudioClip putClip;
    public AudioClip backClip;
    public AudioClip endVOC;
    public AudioClip goodJobSE;


    /// <summary>
    /// One entry per selectable car; chooseGameLevel's argument indexes it, so car buttons must
    /// pass values inside its bounds.
    /// </summary>
    public CarLevelData[] cars;
    /// <summary>
    /// Reset to -1 by clearGameData; chooseGameLevel must set it before gameSet, openPutCarPage,
    /// leftObjUp or showGameOver read cars[gameLevel].
    /// </summary>
    private int gameLevel = -1;
    /// <summary>
    /// Index shared by topicSprite, textSprite and carClip for the current question; a wrong answer
    /// keeps it, so the same question is asked again.
    /// </summary>
    private int theAnser = -1;
    /// <summary>
    /// Parts placed so far, from 0 to 6; it indexes every per-car array and littlePartSR, and
    /// reaching 6 ends the game.
    /// </summary>
    private int playerPoint;
    /// <summary>
    /// Remaining lives; chooseAnser uses hp - 1 as the index into playerHP, so playerHP needs at
    /// least five entries.
    /// </summary>
    private int hp = 5;
    private bool canAnser;

    /// <summary>
    /// Sprites for one car, indexed by playerPoint; rightCar is read at playerPoint + 1 when the
    /// sixth part lands, so it needs seven sprites.
    /// </summary>
    [System.Serializable]
    public class CarLevelData
    {
        public Sprite[] topicLittlePart;
        public Sprite[] littlePart;
        public Sprite[] bigPart;
        public Sprite[] leftPart;
        public Sprite[] rightCar;
        public Transform[] littlePosition;
        public GameObject goodJob;
    }



    /// <summary>
    /// Logs the visit under two category labels, then starts the background music and the intro
    /// voice on separate sources.
    /// </summary>
    private void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "汽車組裝廠" });
        BGM.clip = BGMClip;
        BGM.Play();
        VOC.clip = gameStartVOC;
        VOC.Play();
    }
    private void Update()
    {
        // While the flag is set, this runs every frame, silencing the voice and cancelling every
        // pending Invoke and coroutine, which halts the chained round steps.
        if (SystemData.eyeSystem)
        {
            VOC.Stop();
            CancelInvoke();
            StopAllCoroutines();
        }
        if (Input.GetKeyDown("t"))
        {
            Debug.Log("t");
            startVideo.time = 0;
        }
    }

    private void gameStart()
    {
        clearGameData();
        gamePgae02.SetActive(true);
        gamePage[3].SetActive(false);
        gamePage[1].SetActive(true);
        gameSet();
    }

    /// <summary>
    /// Stores the chosen car, swaps to the question page and sets up the first question.
    /// </summary>
    public void chooseGameLevel(int car)
    {
        gameLevel = car;
        gamePgae02.SetActive(true);
        gamePage[1].SetActive(false);
        gamePage[2].SetActive(true);
        SE.clip = backClip;
        SE.Play();
        gameSet();
    }

    /// <summary>
    /// Taps are ignored until the prompt has ended, while any voice is playing, and on an option
    /// already chosen.
    /// </summary>
    public void chooseAnser(SpriteRenderer anserSprite)
    {
        if (!canAnser)
        {
            return;
        }
        if (VOC.isPlaying)
        {
            return;
        }
        // The parent frame's yellow tint is the already-chosen mark; anserWrongContinueTopic,
        // gameContinue and clearGameData reset it to white.
        if (anserSprite.transform.parent.GetComponent<SpriteRenderer>().color == Color.yellow)
        {
            Debug.Log("不重複");
            return;
        }

        anserSprite.transform.parent.GetComponent<SpriteRenderer>().color = Color.yellow;
        // Compares the sprite asset shown on the option with topicSprite[theAnser]; gameSet
        // assigned both from the same array.
        if (topicSprite[theAnser] == anserSprite.sprite)
        {
            Debug.Log("答對");
            aboAni.Play("abo_yes");
            VOC.clip = yesVOC;
            VOC.Play();
            SE.clip = yesSE;
            SE.Play();
            Invoke("openPutCarPage", yesVOC.length + 0.2f);
            canAnser = false;
        }
        else
        {
            Debug.Log("錯誤");
            // Marks the rightmost remaining life before decrementing: with hp 5, playerHP[4] gets
            // HPsprite[1] and hp becomes 4.
            playerHP[hp - 1].sprite = HPsprite[1];
            hp--;
            aboAni.Play("abo_no");
            VOC.clip = noVOC;
            VOC.Play();
            SE.clip = noSE;
            SE.Play();
            canAnser = false;
            Invoke("anserWrongContinueTopic", noVOC.length + 0.2f);
        }
    }

    /// <summary>
    /// At zero lives the game ends; otherwise every option's mark is cleared and the same prompt
    /// replays, with the three options unchanged, and goIdleAni reopens answering when the clip
    /// ends.
    /// </summary>
    private void anserWrongContinueTopic()
    {
        if (hp == 0)
        {
            showGameOver();
            return;
        }

        foreach (var t in topicSR)
        {
            t.transform.parent.GetComponent<SpriteRenderer>().color = Color.white;
        }
        gamePage[3].SetActive(false);
        gamePage[2].SetActive(true);
        VOC.clip = carClip[theAnser];
        VOC.Play();
        aboAni.Play("abo_talk");
        Invoke("goIdleAni", carClip[theAnser].length);
    }

    /// <summary>
    /// Ignored while the game-over panel is up. clearGameData hides gamePgae02, so it is shown
    /// again after clearing, leaving only page 1 visible.
    /// </summary>
    public void gameStartButton()
    {
        if (gameOver.activeSelf)
        {
            return;
        }
        clearGameData();
        SE.clip = backClip;
        SE.Play();
        VOC.Stop();
        gamePgae02.SetActive(true);
        gamePage[0].SetActive(false);
        gamePage[2].SetActive(false);
        gamePage[3].SetActive(false);
        gamePage[1].SetActive(true);
        gameOver.SetActive(false);
    }
    public void gameReplayButton()
    {
        clearGameData();
        VOC.Stop();
        gamePgae02.SetActive(false);
        gamePage[2].SetActive(false);
        gamePage[3].SetActive(false);
        gamePage[1].SetActive(false);
        gameOver.SetActive(false);
        VOC.clip = gameStartVOC;
        VOC.Play();
        startVideo.time = 0;
    }

    /// <summary>
    /// Called after each placement. Six parts shows the car's goodJob object and ends after its
    /// sound; otherwise zero lives ends at once, or the next question is set up.
    /// </summary>
    public void gameContinue()
    {
        if (playerPoint == 6)
        {
            cars[gameLevel].goodJob.SetActive(true);
            SE.clip = goodJobSE;
            SE.Play();
            Invoke("showGameOver", goodJobSE.length + 0.2f);
            Debug.Log("結束遊戲");
            return;
        }
        if (hp == 0)
        {
            showGameOver();
            return;
        }
        foreach (var t in topicSR)
        {
            t.transform.parent.GetComponent<SpriteRenderer>().color = Color.white;
        }
        gamePage[3].SetActive(false);
        gamePage[2].SetActive(true);
        gameSet();
    }

    /// <summary>
    /// Needs gameLevel to still index cars, because the car's goodJob object is hidden before the
    /// game-over panel appears.
    /// </summary>
    private void showGameOver()
    {
        cars[gameLevel].goodJob.SetActive(false);
        gameOver.SetActive(true);
        gamePage[0].SetActive(true);
    }

    /// <summary>
    /// Draws three distinct indices by retrying on repeats, so topicSprite needs at least three
    /// sprites or the loop never ends.
    /// </summary>
    private void gameSet()
    {
        canAnser = false;

        List<int> theRandomList = new List<int>();
        while (theRandomList.Count < 3)
        {
            int a = Random.Range(0, topicSprite.Length);
            bool isRepeat = false;
            foreach (var p in theRandomList)
            {
                if (p == a)
                {
                    isRepeat = true;
                    break;
                }
            }
            if (!isRepeat)
            {
                theRandomList.Add(a);
            }
        }
        for (int i = 0; i < 3; i++)
        {
            topicSR[i].sprite = topicSprite[theRandomList[i]];
        }
        // The answer is taken from the three shown options, so one of them always matches.
        theAnser = theRandomList[Random.Range(0, 3)];
        textSR.sprite = textSprite[theAnser];
        // Reveals the previously placed part in the progress strip: after the first placement
        // playerPoint is 1, so littlePartSR[0] gets topicLittlePart[0].
        if (playerPoint > 0)
        {
            littlePartSR[playerPoint - 1].sprite = cars[gameLevel].topicLittlePart[playerPoint - 1];
        }
        VOC.clip = carClip[theAnser];
        VOC.Play();
        aboAni.Play("abo_talk");
        Invoke("goIdleAni", carClip[theAnser].length);
    }
    private void goIdleAni()
    {
        aboAni.Play("abo_idle");
        canAnser = true;
    }
    /// <summary>
    /// Shows part number playerPoint at rest, the car so far and its digit, and re-enables the part
    /// collider that the previous successful drop disabled.
    /// </summary>
    private void openPutCarPage()
    {
        gamePage[2].SetActive(false);
        gamePage[3].SetActive(true);
        leftSR.sprite = cars[gameLevel].littlePart[playerPoint];
        righeSR.sprite = cars[gameLevel].rightCar[playerPoint];
        leftNumberSR.sprite = number[playerPoint];
        leftSR.GetComponent<Collider2D>().enabled = true;
        VOC.clip = putVOC;
        VOC.Play();
        aboAni.Play("abo_talk");
        Invoke("goIdleAni", carClip[theAnser].length + 0.2f);
    }

    /// <summary>
    /// Swaps in the enlarged sprite while the part is held; a missed drop restores the small one.
    /// </summary>
    public void leftObjClick(SpriteRenderer sr)
    {
        sr.sprite = cars[gameLevel].bigPart[playerPoint];
    }
    /// <summary>
    /// A drop counts when it lands within one world unit of littlePosition[playerPoint] on both
    /// axes. For example, an offset of (0.6, -0.9) places the part and (1.2, 0) does not. Either
    /// way the part returns to its start position.
    /// </summary>
    public void leftObjUp(braranoDrag yd)
    {
        Vector3 thisP = yd.transform.position - cars[gameLevel].littlePosition[playerPoint].transform.position;
        if (Mathf.Abs(thisP.x) < 1 && Mathf.Abs(thisP.y) < 1)
        {
            // Reads rightCar one step ahead before incrementing, so the car picture gains the new
            // part.
            righeSR.sprite = cars[gameLevel].rightCar[playerPoint + 1];
            playerPoint++;
            yd.GetComponent<SpriteRenderer>().sprite = null;
            // The placed part cannot be picked up again until the next placement page.
            yd.GetComponent<Collider2D>().enabled = false;
            aboAni.Play("abo_yes");
            SE.clip = putClip;
            SE.Play();
            VOC.Stop();
            if (playerPoint == 6)
            {
                VOC.clip = endVOC;
                VOC.Play();
                // The sixth part lets gameContinue take its finish branch once the closing voice
                // ends.
                Invoke("gameContinue", endVOC.length + 0.2f);
                yd.transform.position = yd.startPosition;
                return;
            }
            Invoke("gameContinue", 1.5f);
        }
        else
        {
            yd.GetComponent<SpriteRenderer>().sprite = cars[gameLevel].littlePart[playerPoint];
            SE.clip = backClip;
            SE.Play();
        }
        yd.transform.position = yd.startPosition;
    }

    /// <summary>
    /// Replays the current prompt unless any voice is playing; goIdleAni then sets canAnser when
    /// the clip ends.
    /// </summary>
    public void rePlayTopicVoc()
    {
        if (VOC.isPlaying)
        {
            return;
        }
        aboAni.Play("abo_talk");
        VOC.clip = carClip[theAnser];
        VOC.Play();
        Invoke("goIdleAni", carClip[theAnser].length);

    }

    private void clearGameData()
    {
        // Clearing gameLevel means the car must be chosen again before gameSet can run, so the
        // rounds still scheduled for the old car are cancelled.
        CancelInvoke();
        gameLevel = -1;
        theAnser = -1;
        playerPoint = 0;
        hp = 5;

        // Empties the progress strip, refills all lives and removes every option's yellow mark.
        foreach (var l in littlePartSR)
        {
            l.sprite = null;
        }
        foreach (var h in playerHP)
        {
            h.sprite = HPsprite[0];
        }
        foreach (var t in topicSR)
        {
            t.transform.parent.GetComponent<SpriteRenderer>().color = Color.white;
        }
        gamePgae02.SetActive(false);
    }



    /// <summary>
    /// Drops the clips on all three sources and cancels pending Invoke steps, which stops the round
    /// chain.
    /// </summary>
    public void stopAllAudio()
    {
        CancelInvoke();
        BGM.clip = null;
        BGM.Stop();
        VOC.clip = null;
        VOC.Stop();
        SE.clip = null;
        SE.Stop();
    }
}
