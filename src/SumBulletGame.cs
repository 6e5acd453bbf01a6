/*
 * Controls the sum-jumping game. It picks a target from 3 to 9 and deals digit pairs so that
 * bulletDatasTop[0] and bulletDatasUnder[0] sum to the target and no other pad does. It also
 * tracks playerPoint across up to six rounds. isGameStart gates the physics steps in SumBulletData
 * and SumBulletFeet. Each round runs gameReSet and then gameStart, either from startButton after a
 * 1 s Invoke or through continueGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class SumBulletGame : MonoBehaviour
{

    public GameObject[] page;
    public VideoPlayer startVideo;
    public int theAnser;
    public SpriteRenderer showAnser;
    public GameObject player;
    public GameObject goodJob;
    public GameObject gameOver;
    public float bulletSpeed;
    public bool isGameStart;
    public int playerPoint;
    public List<SumBulletData> bulletDatasTop;
    public List<SumBulletData> bulletDatasUnder;
    public List<SumBulletData> floor;
    public BoxCollider2D endFloor;
    /// <summary>
    /// Indexed by digit and by target, so it needs sprites for 1 to 9.
    /// </summary>
    public Sprite[] numberSprite;
    /// <summary>
    /// Lit at index playerPoint after each point, so six rounds need seven entries.
    /// </summary>
    public GameObject[] batteryAni;
    public Animator monsterAni;
    public GameObject ready;

    public AudioSource BGM;
    public AudioSource VOC;
    public AudioSource SE;

    public AudioClip startOS;
    public AudioClip noOS;
    public AudioClip yesOS;
    public AudioClip readyOS;
    public AudioClip endGameOS;
    public AudioClip walkSE;
    public AudioClip jumpSE;
    public AudioClip noSE;
    public AudioClip yesSE;
    public AudioClip clickSE;
    public AudioClip endGameSE;
    public AudioClip goodJobSE;
    public AudioClip BackgroundClip;

    // Start is called before the first frame update
    void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "數學宇宙船" });
        VOC.clip = startOS;
        VOC.Play();
        BGM.clip = BackgroundClip;
        BGM.Play();
    }

    // Update is called once per frame
    void Update()
    {
        // While SystemData.eyeSystem is set, a playing voice is stopped each frame.
        if (SystemData.eyeSystem && VOC.isPlaying)
        {
            VOC.Stop();
        }
    }

    public void gameStart()
    {
        isGameStart = true;
        ready.SetActive(false);
    }

    /// <summary>
    /// Prepares a round without starting it. The top pads are shuffled before gameSet deals
    /// numbers, so the target pair lands on a different top pad.
    /// </summary>
    public void gameReSet()
    {
        monsterAni.Rebind();
        isGameStart = false;
        player.transform.position = new Vector2(0, -1.94f);
        closeAllBox();
        randomBullet();
        gameSet();
        ready.SetActive(true);
        VOC.clip = readyOS;
        VOC.Play();
    }

    /// <summary>
    /// Waits 3 s for the success feedback, resets the level, then starts play 1 s later.
    /// </summary>
    public IEnumerator continueGame()
    {
        yield return new WaitForSeconds(3f);
        gameReSet();
        yield return new WaitForSeconds(1f);
        gameStart();
    }

    private void gameSet()
    {
        int X = 99;
        int Y = 99;
        // Redraws until the sum is at most 9 and not 2, so the target runs from 3 to 9; for
        // example X 4 and Y 3 give 7.
        while (X + Y > 9 || X + Y == 2)
        {
            X = Random.Range(1, 10);
            Y = Random.Range(1, 10);
        }
        theAnser = X + Y;
        showAnser.sprite = numberSprite[theAnser];

        bulletDatasTop[0].myNumber[0].sprite = numberSprite[X];
        bulletDatasTop[0].myNumber[1].sprite = numberSprite[Y];
        setDefaultPad(bulletDatasTop[0]);
        bulletDatasTop[0].myAnser = theAnser;

        // The under pad gets another split of the same target. The under list is not shuffled, so
        // the same object holds it each round.
        X = Random.Range(1, theAnser);
        Y = theAnser - X;
        bulletDatasUnder[0].myNumber[0].sprite = numberSprite[X];
        bulletDatasUnder[0].myNumber[1].sprite = numberSprite[Y];
        setDefaultPad(bulletDatasUnder[0]);
        bulletDatasUnder[0].myAnser = theAnser;

        for (int i = 1; i < bulletDatasTop.Count; i++)
        {
            X = 99;
            Y = 99;
            while (X + Y > 9 || X + Y == 2)
            {
                X = Random.Range(1, 10);
                Y = Random.Range(1, 10);
            }
            // A distractor equal to the target is redrawn by stepping i back.
            if (X + Y == theAnser)
            {
                i--;
                continue;
            }
            bulletDatasTop[i].myNumber[0].sprite = numberSprite[X];
            bulletDatasTop[i].myNumber[1].sprite = numberSprite[Y];
            bulletDatasTop[i].myAnser = X + Y;
            setDefaultPad(bulletDatasTop[i]);
        }

        for (int i = 1; i < bulletDatasUnder.Count; i++)
        {
            X = 99;
            Y = 99;
            while (X + Y > 9 || X + Y == 2)
            {
                X = Random.Range(1, 10);
                Y = Random.Range(1, 10);
            }
            if (X + Y == theAnser)
            {
                i--;
                continue;
            }
            bulletDatasUnder[i].myNumber[0].sprite = numberSprite[X];
            bulletDatasUnder[i].myNumber[1].sprite = numberSprite[Y];
            bulletDatasUnder[i].myAnser = X + Y;
            setDefaultPad(bulletDatasUnder[i]);
        }
    }
    private void setDefaultPad(SumBulletData bulletData)
    {
        bulletData.defaultAni.SetActive(true);
        bulletData.correctAni.SetActive(false);
        bulletData.wrongAni.SetActive(false);
        bulletData.myNumber[0].color = Color.white;
        bulletData.myNumber[1].color = Color.white;

        // A y of 0 means Start has not recorded a spawn point yet, so the pad stays put.
        if (bulletData.startVector.y == 0)
        {
            return;
        }
        bulletData.transform.position = bulletData.startVector;
    }
    /// <summary>
    /// Moves random elements one at a time into a new list and copies them back, giving the top
    /// pads a new order.
    /// </summary>
    private void randomBullet()
    {
        List<SumBulletData> list = new List<SumBulletData>();
        int X = 0;
        while (bulletDatasTop.Count != 0)
        {
            X = Random.Range(0, bulletDatasTop.Count);
            list.Add(bulletDatasTop[X]);
            bulletDatasTop.RemoveAt(X);
        }
        bulletDatasTop.Clear();
        foreach (var p in list)
        {
            bulletDatasTop.Add(p);
        }
        list.Clear();
    }

    /// <summary>
    /// Makes everything passable; SumBulletFeet.OnTriggerExit2D turns each piece solid again as the
    /// player leaves it.
    /// </summary>
    public void closeAllBox()
    {
        foreach (var p in bulletDatasTop)
        {
            p.myBox.isTrigger = true;
        }
        foreach (var p in bulletDatasUnder)
        {
            p.myBox.isTrigger = true;
        }
        foreach (var p in floor)
        {
            p.myBox.isTrigger = true;
        }
    }

    public void endGame()
    {
        batteryAni[playerPoint].SetActive(true);
        monsterAni.Play("monster_happy");
    }

    public void clearGame()
    {
        playerPoint = 0;
        // Starts at 1, so batteryAni[0] keeps its state.
        for (int i = 1; i < batteryAni.Length; i++)
        {
            batteryAni[i].SetActive(false);
        }
    }

    /// <summary>
    /// Ignored while the game-over panel is up.
    /// </summary>
    public void startButton()
    {
        if (gameOver.activeSelf)
        {
            return;
        }
        clearGame();
        page[0].SetActive(false);
        page[1].SetActive(true);
        VOC.Stop();
        gameReSet();
        Invoke("gameStart", 1f);
    }
    public void rePlayButton()
    {
        gameOver.SetActive(false);
        clearGame();
        page[1].SetActive(false);
        VOC.clip = startOS;
        VOC.Play();
        startVideo.Play();
    }
    /// <summary>
    /// Waits 4.5 s for the final feedback, then swaps the praise object for the game-over panel and
    /// pauses the intro video.
    /// </summary>
    public IEnumerator showGameOver()
    {
        yield return new WaitForSeconds(4.5f);
        goodJob.SetActive(false);
        gameOver.SetActive(true);
        page[0].SetActive(true);
        startVideo.Pause();
    }

    /// <summary>
    /// Drops the clips on all three sources and cancels pending Invoke calls, such as startButton's
    /// delayed gameStart.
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
