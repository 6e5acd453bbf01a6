/*
 * Runs an arrow-aiming shooter in which fireballs launch from the tip of a rotatable arrow while
 * monsters rise from below. The start button resets state and starts creatMonsterIE, which shows
 * the ready and level banners and then starts levelTimeIE. That countdown starts the fire loop and
 * calls LevelUp at zero: level 1 restarts through LevelUpIE, while reaching level 2 starts
 * bossLevel with its move-and-attack cycle. The shared flags isPlaying, isTimeStop and isDeleteAll
 * are read by the monster and fireball scripts, and playerDie or bossDie end the run on the
 * game-over panel, from which replayBtn resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ArrowGame : MonoBehaviour
{
    public GameObject[] gamePgae;          // 0=開始頁 1=遊戲頁
    public GameObject arrowR;              // 箭頭Rotation
    public GameObject arrowPoint;          // 箭頭指標
    public GameObject fire;                // 火球
    /// <summary>
    /// Index into g239GameLevels and levelSprite; 0 and 1 are timed levels and 2 is the boss level.
    /// </summary>
    int nowLevel;
    public g239GameLevel[] g239GameLevels; // 遊戲關卡陣列
    public GameObject readyGo;             // 遊戲準備文字
    public GameObject levelShow;           // 關卡展示物件
    public SpriteRenderer levelSR;         // 關卡文字
    public Sprite[] levelSprite;           // 關卡文字圖
    public GameObject clockObj;            // 時鐘
    public ImageNumber timeNumber;       // 時間
    public ImageNumber scoreNumber;      // 分數
    [HideInInspector]
    public int playerScore;                // 玩家分數
    public GameObject damgerAni;           // 危險動畫
    // Boss
    public GameObject boss;                // Boss本體
    public Animator bossAni;               // BossAni
    public g239_monster bossTrigger;       // Boss的碰撞偵測
    public CircleCollider2D bossCollider;  // Boss本體碰撞
    public GameObject bossHp;              // Boss血量條
    public GameObject HpMask;              // Boss血量條Mask
    public GameObject goodJob;             // 打敗Boss文字
    public GameObject playerDieShow;       // 玩家被Boss打到文字
    public GameObject gameOver;            // 遊戲結束文字
    // ArrowMove
    int arrFace;
    /// <summary>
    /// Degrees added to the arrow's z rotation per physics step, so the turn rate also depends on
    /// the fixed timestep.
    /// </summary>
    public float arrSpeed;
    /// <summary>
    /// Copied from the current level's upSpeed; each monster reads it once in Awake, so a change
    /// affects only later spawns.
    /// </summary>
    public float monsterSpeed;
    /// <summary>
    /// Gates the spawn, fire, countdown and boss-move loops; each loop checks it only between
    /// waits.
    /// </summary>
    public bool isPlaying;
    public bool isTimeStop;
    /// <summary>
    /// While true, every non-boss monster and every fireball destroys itself on its next Update.
    /// </summary>
    public bool isDeleteAll;

    // Coroutine
    Coroutine creatFunction;
    Coroutine fireFunction;
    /// <summary>
    /// Public and reassigned on each bossMove cycle, so bossDie always stops the latest cycle.
    /// </summary>
    public Coroutine bossMoveFunction;

    //SE
    public AudioSource BGM;
    public AudioClip[] gameBGM;
    public AudioSource VOC;
    public AudioClip[] gameOS;
    public AudioClip readyOS;
    public AudioSource SE;
    public AudioClip levelSE;
    public AudioClip clockSE;
    public AudioClip damgerSE;
    public AudioClip fireSE;
    public AudioClip hitSE;
    public AudioClip monsterDieSE;
    public AudioClip bossAtkSE;
    public AudioClip goodJobSE;
    public AudioClip playerDieSE;
    public AudioClip bossDieSE;
    public AudioClip timeStopSE;

    void Start()
    {
        // 紀錄玩過的遊戲
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "健康保衛戰" });
        VOC.clip = gameOS[0];
        VOC.Play();
    }

    public void Update()
    {

    }

    private void FixedUpdate()
    {
        arrowMove(arrFace);
    }

    void openPage(int pageNumber)
    {
        if (pageNumber == 0)
        {
            BGM.clip = gameBGM[0];
            VOC.clip = gameOS[0];
            BGM.Play();
            VOC.Play();
            gamePgae[0].SetActive(true);
        }
        else if (pageNumber == 1)
        {
            // Reset runs first, so the level sequence starts from level 0 with cleared flags,
            // score and boss hp.
            dataReSet();
            gamePgae[1].SetActive(true);
            readyGo.SetActive(true);
            VOC.clip = readyOS;
            VOC.Play();
            // creatMonsterIE reads nowLevel only after its 7 second wait, so the assignment after
            // this call in page0GoBtn is already in place.
            creatFunction = StartCoroutine(creatMonsterIE());
        }
    }

    // 移動箭頭(face: 1 = 向上,-1 = 向下,0 = 停止)
    public void moveArrDown(int face)
    {
        arrFace = face;
    }
    /// <summary>
    /// Button release stops the rotation.
    /// </summary>
    public void moveArrUp()
    {
        arrFace = 0;
    }

    // 開始按鈕
    public void page0GoBtn()
    {
        closePage(0);
        openPage(1);
        nowLevel = 0;
    }

    /// <summary>
    /// Fires every 0.75 s; a loop stopped by isPlaying ends after its current wait.
    /// </summary>
    IEnumerator fireIE() 
    {
        while (isPlaying) 
        {
            playerFire();
            yield return new WaitForSeconds(0.75f);
        }
    }

    void playerFire()
    {
        // Spawned at the arrow tip with the arrow's rotation, so the shot follows the current aim.
        Instantiate(fire, arrowPoint.transform.position, arrowR.transform.rotation);
        SE.PlayOneShot(fireSE);
    }

    /// <summary>
    /// Keeps the arrow within about -90 to +90 degrees; eulerAngles.z lies in 0..360, so the limits
    /// are tested on both sides of 180. Upward turns are refused inside (90, 268) and downward
    /// turns inside (92, 270); the 2-degree gap lets an overshoot turn back. Example with arrSpeed
    /// 3: z=88 with face 1 becomes 91; 91 then blocks face 1 but allows face -1 (91 is not above
    /// 92), which returns it to 88.
    /// </summary>
    void arrowMove(int face) // 1=向上 ,-1=向下
    {
        if (face == 1)
        { 
            if (arrowR.transform.rotation.eulerAngles.z < 268) 
            {
                if (arrowR.transform.rotation.eulerAngles.z > 90) 
                {
                    return;
                }
            }
        }
        if (face == -1)
        {
            if (arrowR.transform.rotation.eulerAngles.z < 270)
            {
                if (arrowR.transform.rotation.eulerAngles.z > 92) 
                {
                    return;
                }
            }
        }
        Debug.Log("arrSpeed = " + arrSpeed.ToString());
        Debug.Log("face = " + face.ToString());
        Debug.Log("arrowR.transform.rotation.eulerAngles.z = " + arrowR.transform.rotation.eulerAngles.z);
        // Rebuilding from Euler wraps the angle, so 0 - 3 reads back as 357 on the next step.
        arrowR.transform.rotation = Quaternion.Euler (0 , 0 , arrowR.transform.rotation.eulerAngles.z + (arrSpeed * face));
        
    }

    IEnumerator creatMonsterIE() 
    {
        // After 7 s the ready text is hidden and the level banner is shown for 1 s before play
        // starts.
        yield return new WaitForSeconds(7); // Ready 文字動畫時間
        readyGo.SetActive(false);
        levelShow.SetActive(true);
        levelSR.sprite = levelSprite[nowLevel];
        monsterSpeed = g239GameLevels[nowLevel].upSpeed;
        SE.PlayOneShot(levelSE);
        yield return new WaitForSeconds(1);
        levelShow.SetActive(false);
        isPlaying = true;
        isDeleteAll = false;
        // The countdown runs in parallel, and LevelUp is reached through it, not through this
        // spawn loop.
        StartCoroutine(levelTimeIE());
        while (isPlaying) 
        {
            // While the clock is stopped, this waits one frame and skips the spawn.
            if (isTimeStop)
            {
                Debug.Log("停止生成");
                yield return null;
                continue;
            }
            creatMonster();
            // The spawn interval is re-read each cycle from the current level.
            yield return new WaitForSeconds(g239GameLevels[nowLevel].timeRange);
        }
    }

    void creatMonster() 
    {
        Debug.Log("生成");
        // The int overload of Random.Range excludes the maximum, so x is a whole number from -7 to
        // 6; y -8 places the spawn below the visible play area.
        Vector3 creatPoint = new Vector3(Random.Range(-7,7),-8,0);
        // rand is 0 to 9, so each level's monsterBag needs at least ten prefabs.
        int rand = Random.Range(0 , 10);
        Instantiate(g239GameLevels[nowLevel].monsterBag[rand], creatPoint , Quaternion.identity);
    }

    /// <summary>
    /// Shows 60, waits 1 s, then counts down one per second, so zero arrives about 60 s in; the
    /// clock sound plays at 5. LevelUp runs when the loop exits for either reason, including when a
    /// death clears isPlaying.
    /// </summary>
    IEnumerator levelTimeIE() 
    {
        temptime = 60;
        timeNumber.ValueOverride(temptime);
        fireFunction = StartCoroutine(fireIE());
        yield return new WaitForSeconds(1);
        while (temptime > 0 && isPlaying) 
        {
            temptime -= 1;
            timeNumber.ValueOverride(temptime);
            if (temptime == 5) 
            {
                VOC.PlayOneShot(clockSE);
            }
            yield return new WaitForSeconds(1);
        }
        LevelUp();
    }

    void LevelUp() 
    {
        // The panel check stops a death-ended countdown from advancing the level.
        if (playerDieShow.activeSelf || gameOver.activeSelf) // 防止主角被打到還判斷空等時間到
        {
            return;
        }
        else 
        {
            // Clearing isPlaying and setting isDeleteAll ends the old spawn and fire loops and
            // empties the screen before the next level.
            isPlaying = false;
            Debug.Log("第" + nowLevel.ToString() + "過關!");
            nowLevel += 1;
            Debug.Log("現在關卡:" + nowLevel.ToString());
            isDeleteAll = true;
            // The boss level has no countdown, so the clock is hidden and levelTimeIE is not
            // restarted.
            if (nowLevel == 2)
            {
                damgerAni.SetActive(true);
                clockObj.SetActive(false);
                SE.PlayOneShot(damgerSE);
                StartCoroutine(bossLevel());
            }
            else
            {
                levelSR.sprite = levelSprite[nowLevel];
                monsterSpeed = g239GameLevels[nowLevel].upSpeed;
                levelShow.SetActive(true);
                timeNumber.ValueOverride(60);
                SE.PlayOneShot(levelSE);
                arrowR.transform.rotation = Quaternion.Euler(0, 0, 0); // 箭頭歸位
                StartCoroutine(LevelUpIE());
            }
        }
    }

    IEnumerator LevelUpIE() 
    {
        // isDeleteAll stays true during this 1.1 s wait, giving leftover monsters and fireballs
        // time to destroy themselves.
        yield return new WaitForSeconds(1.1f); // 配合動畫時間
        levelShow.SetActive(false);
        isPlaying = true;
        isDeleteAll = false;
        isTimeStop = false;
        StartCoroutine(levelTimeIE());
        while (isPlaying)
        {
            if (isTimeStop) { yield return null; continue; }
            creatMonster();
            yield return new WaitForSeconds(g239GameLevels[nowLevel].timeRange);
        }
    }

    /// <summary>
    /// Waits 1.8 s, then shows the boss and its hp bar and starts firing and boss movement.
    /// Spawning uses g239GameLevels[2], so the array needs three entries.
    /// </summary>
    IEnumerator bossLevel()
    {
        yield return new WaitForSeconds(1.8f); // Boss出場動畫時間
        isTimeStop = false;
        boss.SetActive(true);
        bossHp.SetActive(true);
        isPlaying = true;
        isDeleteAll = false;
        fireFunction = StartCoroutine(fireIE());
        bossMoveFunction = StartCoroutine(bossMove());
        while (isPlaying) 
        {
            if (isTimeStop) { yield return null; continue; }
            creatMonster();
            yield return new WaitForSeconds(g239GameLevels[nowLevel].timeRange);
        }
    }

    IEnumerator bossMove() 
    {
        // The int overload gives a whole-number target from -4 to 3, redrawn until it is not 0.
        float point = Random.Range(-4,4); // 移動界線座標
        while (point == 0) // 不接受移動界線座標為0,若為0則隨機出新座標
        {
            point = Random.Range(-4, 4);
        }
        // The step is computed once, using half the distance and this frame's deltaTime, and
        // carries the direction's sign. Example: x=0, point=3, deltaTime 0.02 gives 0.03 per
        // frame, about 100 frames.
        float moveRange = ((point - boss.transform.localPosition.x)/2) * Time.deltaTime;
        Debug.Log(point);
        Debug.Log(moveRange);
        if (boss.transform.localPosition.x < point) // 往右移
        {
            while (boss.transform.localPosition.x < point && isPlaying)
            {
                boss.transform.localPosition = new Vector2(boss.transform.localPosition.x + moveRange, boss.transform.localPosition.y);
                yield return 0;
            }
        }
        else if (boss.transform.localPosition.x > point) // 往左移
        {
            while (boss.transform.localPosition.x > point && isPlaying)
            {
                boss.transform.localPosition = new Vector2(boss.transform.localPosition.x + moveRange, boss.transform.localPosition.y);
                yield return 0;
            }
        }
        // The attack disables the body collider, which is re-enabled 3.5 s later only if play
        // continues; the next cycle then picks a new target.
        bossATK();
        yield return new WaitForSeconds(3.5f);
        if (isPlaying) 
        {
            bossCollider.enabled = true;
            bossMoveFunction = StartCoroutine(bossMove());
        }
    }

    void bossATK()
    {
        bossAni.Play("boss_attack");
        bossCollider.enabled = false;
    }

    /// <summary>
    /// Started by the boss's hit handler at zero hp. It stops movement, clears the screen, waits
    /// for the death sound, shows the good-job text for 2 s, then swaps the game page for the
    /// game-over panel.
    /// </summary>
    public IEnumerator bossDie()
    {
        StopCoroutine(bossMoveFunction);
        isDeleteAll = true;
        isPlaying = false;
        bossAni.Play("boss_disappear");
        SE.clip = bossDieSE;
        SE.Play();
        yield return new WaitForSeconds(bossDieSE.length);
        // Rebind returns the animator to its default state so the boss looks normal on the next
        // run.
        bossAni.Rebind();
        SE.clip = goodJobSE;
        SE.Play();
        goodJob.SetActive(true);
        yield return new WaitForSeconds(2);
        gamePgae[1].SetActive(false);
        gameOver.SetActive(true);
    }

    // 被Boss打到
    public void plDie() // 如果有其他角色觸發該Function則用StartCoroutine呼叫
    {
        // Starting the coroutine on this component keeps it running after the calling monster
        // destroys itself right after the call.
        StartCoroutine(playerDie());
    }

    IEnumerator playerDie() 
    {
        // This panel is activated before isPlaying clears, so the LevelUp call that follows from
        // levelTimeIE returns early.
        playerDieShow.SetActive(true);
        isPlaying = false;
        isDeleteAll = true;
        SE.PlayOneShot(playerDieSE);
        yield return new WaitForSeconds(playerDieSE.length + 0.5f); // 文字出現為 0.5s
        playerDieShow.SetActive(false);
        gameOver.SetActive(true);
    }

    public void upDataScore() 
    {
        // Monsters add to playerScore and then call this to refresh the number display.
        scoreNumber.ValueOverride(playerScore);
    }

    public void replayBtn() 
    {
        // Returns to the start page only; a new run begins when the start button is pressed.
        dataReSet();
        gameOver.SetActive(false);
        gamePgae[0].SetActive(true);
        VOC.clip = gameOS[0];
        VOC.Play();
    }

    void closePage(int pageNumber)
    {
        gamePgae[pageNumber].SetActive(false);
    }

    public void dataReSet() 
    {
        bossAni.Rebind();
        // Boss hp 20 pairs with the 0.13 hp-bar shift per hit, which totals 2.6 over a full fight.
        bossTrigger.hp = 20;
        isPlaying = false;
        isTimeStop = false;
        isDeleteAll = false;
        // 物件關閉
        damgerAni.SetActive(false);
        readyGo.SetActive(false);
        levelShow.SetActive(false);
        levelSR.sprite = levelSprite[0];
        clockObj.SetActive(true);
        timeNumber.ValueOverride(60);
        boss.SetActive(false);
        bossCollider.enabled = true;
        bossHp.SetActive(false);
        HpMask.transform.localPosition = new Vector2(0, 0);
        goodJob.SetActive(false);
        playerDieShow.SetActive(false);
        nowLevel = 0;
        arrFace = 0;
        playerScore = 0;
        scoreNumber.ValueOverride(0);
        arrowR.transform.rotation = Quaternion.Euler(0, 0, 0);
    }

    /// <summary>
    /// Seconds left in the current level; written only by levelTimeIE.
    /// </summary>
    private int temptime = 60;

    /// <summary>
    /// Settings for one level: upSpeed (monsters rise upSpeed/100 per physics step), timeRange
    /// (seconds between spawns) and monsterBag (spawn prefabs).
    /// </summary>
    [System.Serializable]
    public class g239GameLevel
    {
        public float upSpeed;
        public float timeRange;
        public GameObject[] monsterBag;
    }

}
