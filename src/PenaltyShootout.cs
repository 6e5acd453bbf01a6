/*
 * Runs a penalty-kick minigame: a keeper patrols the goal, the player walks left and right under
 * button control, and each shot spends one of ten balls. Shoot starts the kick and the keeper's
 * defence. A sensor component later reports the result through ShootCalculate, which scores it and
 * starts AfterShooting; after three seconds that resets positions and reshuffles the nets. The
 * flags gameStart and isShooting gate movement and input throughout. When the last ball is spent,
 * EndGame plays the closing sequence, and the curtain image fades in or out around scene changes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class PenaltyShootout : MonoBehaviour
{
    [Header("[Audio]")]
    public AudioSource BGM;public AudioClip BGM_Stage_1;
    /// <summary>
    /// SE[0] plays the shoot, net-change and win sounds, while SE[1] plays the save sound, so the
    /// two can overlap during one shot.
    /// </summary>
    [Space(5)]
    public AudioSource[] SE;
    public AudioClip SE_ChangeNet;public AudioClip SE_Shoot;public AudioClip SE_Shoot_Fail;public AudioClip SE_Win;
    [Space(5)]
    public AudioSource VOC;
    //3 good job voice
    public AudioClip[] OS_GoodJob;

    [Header("[UI]")]
    public Image Curtain;public BoxCollider2D CurtainCollider;
    /// <summary>
    /// Seconds for the curtain's alpha to cover its full 0 to 1 range; each frame moves the alpha
    /// by deltaTime / fadeTime.
    /// </summary>
    public float fadeTime = 0.5f;
    [Space(5)]
    public GameObject LifeBar;public Sprite[] LifeBallSpr;
    /// <summary>
    /// Balls left: set to 10 when Stage_1 begins, lowered by Shoot, and checked for zero in
    /// AfterShooting.
    /// </summary>
    private int currentLifeBall;
    [Space(5)]
    public GameObject[] Score;public Sprite[] ScoreSpr;
    private int currentScore;


    [Header("[Stage_0]")]
    public GameObject[] Stage;//0 is Intro/1 is Start

    [Header("[Stage_1]")]
    public Animator ReadyObj;
    /// <summary>
    /// Set by CheakGameStart and cleared when the last ball is used; while false, the keeper stays
    /// still and direction and shoot input are ignored.
    /// </summary>
    private bool gameStart;
    [Space(5)]
    public GameObject GoalKeeper;public float GKSpeed = 3.5f;
    /// <summary>
    /// moveDirection false means the keeper is heading right. needJump is public because
    /// g181_Sensor overwrites it every frame with whether the ball is outside the net.
    /// </summary>
    private bool moveDirection;public bool needJump;
    [Space(5)]
    public GameObject Player;public float PlayerSpeed = 3.5f;
    /// <summary>
    /// True while a direction button is held down; cleared by ClickUpDirectionBtn.
    /// </summary>
    private bool isMove;
    private bool playerMoveDirection;
    /// <summary>
    /// True from Shoot until AfterShooting finishes; it freezes the keeper's patrol and the
    /// player's walking and blocks new shots and direction presses.
    /// </summary>
    private bool isShooting;
    [Space(5)]
    public GameObject FootBall;
    public GameObject FootBall_Ball;public Sprite[] FootBall_BallSpr;
    public GameObject FootBall_Effect;
    [Space(5)]
    public GameObject[] Net;public Sprite[] NetSpr;
    [Space(5)]
    public GameObject CelebrateEffect;

    [Header("[Stage_Final]")]
    public GameObject GoodJob;
    public GameObject GameOver;
    //-------------------------------------------------------------------------

    private void Start() 
    {
        //更新參觀紀錄
        var updateData = new string[2]{"遊樂園", "超級足球員"};
        // Records this visit under the two category labels before anything else runs.
        UpdateUsageHistory.UpdateData(updateData);

        Curtain.enabled = true;
        // Nets and the ball sprite are shuffled before the fade, so the first layout is ready when
        // the curtain clears.
        ResetShoot();
        StartCoroutine(FadeIn());
    }

    private void Update()
    {
        // Both movement methods check their own flags, so they do nothing before the game starts
        // or during a shot.
        GoalKeeperMovement();
        PlayerMovement();
    }



    //-------Function------

    public void ChangeStage(string str)
    {
        // Stage names arrive as strings; unknown names and Stage_0_Part_1 leave everything
        // unchanged.
        switch (str)
        {
            case "Stage_0_Part_1":
                break;
            case "Stage_0_Part_2":
                // Swaps the intro's first child for its second.
                Stage[0].transform.GetChild(0).gameObject.SetActive(false);
                Stage[0].transform.GetChild(1).gameObject.SetActive(true);
                break;
            case "Stage_1":
                Stage[0].SetActive(false);
                Stage[1].SetActive(true);
                LifeBar.transform.parent.gameObject.SetActive(true);
                // Each round starts with ten balls, and UpdateUI must follow so the life bar shows
                // them.
                currentLifeBall = 10;
                UpdateUI();
                BGM.clip = BGM_Stage_1;
                BGM.Play();
                break;
            case "Stage_Final":
                Stage[1].SetActive(false);
                LifeBar.transform.parent.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts the move animations on the player, keeper and ball, and only then unlocks movement
    /// and input.
    /// </summary>
    public void CheakGameStart()
    {
        Player.GetComponent<Animator>().Play("Move");
        GoalKeeper.GetComponent<Animator>().Play("Move");
        FootBall.GetComponent<Animator>().Play("Move");

        gameStart = true;
    }



    //GoalKeeper
    //------------------------------------
    private void GoalKeeperMovement()
    {
        if(!gameStart)
            return;

        if(!isShooting)
        {
            // The keeper walks right until local x reaches 7, then left until -7, reversing at
            // each end. Because it steps before checking, it can pass a bound by one frame's
            // movement, e.g. 3.5 × 0.02 = 0.07 units at 50 fps.
            if(!moveDirection)
            {
                if(GoalKeeper.transform.localPosition.x < 7f)
                {
                    GoalKeeper.transform.localPosition += Vector3.right * Time.deltaTime * GKSpeed;
                }
                else
                {
                    moveDirection = true;
                }
            }
            else
            {
                if(GoalKeeper.transform.localPosition.x > -7f)
                {
                    GoalKeeper.transform.localPosition += Vector3.left * Time.deltaTime * GKSpeed;
                }
                else
                {
                    moveDirection = false;
                }
            }
        }
    }

    /// <summary>
    /// When needJump is set, the keeper slides toward the ball's world x at 20 units per second,
    /// one step per frame, until it is within 0.1, and then the save sound plays. In either case it
    /// ends on Def_0 or Def_1, because Random.Range with ints excludes the upper bound.
    /// </summary>
    private IEnumerator GoalKeeperDef()
    {
        if(needJump)
        {
            while(Mathf.Abs(GoalKeeper.transform.position.x - FootBall.transform.position.x) > 0.1f)
            {
                GoalKeeper.GetComponent<Animator>().Play("Jump");
                if(GoalKeeper.transform.position.x > FootBall.transform.position.x)
                {
                    GoalKeeper.GetComponent<SpriteRenderer>().flipX = false;
                    GoalKeeper.transform.position += Vector3.left * Time.deltaTime * 20f;
                }
                else
                {
                    GoalKeeper.GetComponent<SpriteRenderer>().flipX = true;
                    GoalKeeper.transform.position += Vector3.right * Time.deltaTime * 20f;
                }
                yield return null;
            }

            SE[1].clip = SE_Shoot_Fail;
            SE[1].Play();
        }
        GoalKeeper.GetComponent<Animator>().Play("Def_" + Random.Range(0,2));
    }



    //Player
    //------------------------------------
    private void PlayerMovement()
    {
        // Walking happens only while a button is held and no shot is in progress.
        if(isMove && !isShooting)
        {
            if(playerMoveDirection)//true to right
            {
                // Past the right bound of local x 6.8 the player stops, and if scale x is still
                // negative it becomes positive, so the sprite turns back. The left bound mirrors
                // this.
                if(Player.transform.localPosition.x <= 6.8f)
                {
                    Player.transform.localPosition += Vector3.right * Time.deltaTime * PlayerSpeed;
                }
                else
                {
                    if(Player.transform.localScale.x < 0f)
                    {
                        var tmp = Player.transform.localScale;
                        Player.transform.localScale = new Vector3(tmp.x * (-1f), tmp.y, tmp.z);
                    }
                }
            }
            else//false to left
            {
                if(Player.transform.localPosition.x >= -6.8f)
                {
                    Player.transform.localPosition += Vector3.left * Time.deltaTime * PlayerSpeed;
                }
                else
                {
                    if(Player.transform.localScale.x > 0f)
                    {
                        var tmp = Player.transform.localScale;
                        Player.transform.localScale = new Vector3(tmp.x * (-1f), tmp.y, tmp.z);
                    }
                }
            }
        }
    }

    /// <summary>
    /// direction true means right. Each press sets the sign of scale x from the direction and uses
    /// Abs to keep its size: right gives -|x| and left gives +|x|.
    /// </summary>
    public void ClickDownDirectionBtn(bool direction)
    {
        if(!gameStart)
            return;
            
        if(isShooting)
            return;

        isMove = true;
        playerMoveDirection = direction;

        var tmp = Player.transform.localScale;
        int tmp2 = playerMoveDirection ? (-1) : 1;
        Player.transform.localScale = new Vector3(Mathf.Abs(tmp.x) * tmp2, tmp.y, tmp.z);
    }

    public void ClickUpDirectionBtn()
    {
        isMove = false;
    }



    //Shoot System
    //------------------------------------
    private void ResetShoot()
    {
        //List
        var radomList = new System.Collections.Generic.List<int>();
        // Builds the indices 0..NetSpr.Length-1 and swaps each slot with a random one, giving a
        // random permutation; for example, three sprites could become [2, 0, 1].
        for(int i = 0; i < NetSpr.Length; i++)
        {
            radomList.Add(i);
        }
        for(int i = 0; i < radomList.Count; i++)
        {
            int a = Random.Range(0,radomList.Count);
            int b = radomList[i];
            radomList[i] = radomList[a];
            radomList[a] = b;
        }

        //Set Sprites
        for(int i = 0; i < Net.Length; i++)
        {
            // Each net gets a distinct sprite, so Net must not be longer than NetSpr.
            Net[i].GetComponent<SpriteRenderer>().sprite = NetSpr[radomList[i]];
        }

        //Set Target Position
        for(int i = 0; i < Net.Length; i ++)
        {
            // Swapping each net's position with that of a randomly chosen net keeps the same set
            // of spots and changes only which net stands where. The ball then takes the
            // FootBall_BallSpr entry at the same index as Net[0]'s sprite: in the [2, 0, 1]
            // example, Net[0] shows NetSpr[2] and the ball shows FootBall_BallSpr[2].
            var targetNet = Random.Range(0, NetSpr.Length);
            var tmp = Net[i].transform.localPosition;
            Net[i].transform.localPosition = Net[targetNet].transform.localPosition;
            Net[targetNet].transform.localPosition = tmp;
        }

        //Set FootBall Target
        FootBall_Ball.GetComponent<SpriteRenderer>().sprite = FootBall_BallSpr[radomList[0]];
    }

    /// <summary>
    /// Ignored during a shot or before the start. It spends a ball at once and starts the keeper's
    /// defence alongside the shoot animations; the outcome arrives later through ShootCalculate.
    /// </summary>
    public void Shoot()
    {
        if(!isShooting)
        {
            if(gameStart)
            {
                isShooting = true;
                Player.GetComponent<Animator>().Play("Shoot");
                FootBall.GetComponent<Animator>().Play("Shoot");
                StartCoroutine(GoalKeeperDef());
                currentLifeBall -= 1;
                UpdateUI();

                SE[0].clip = SE_Shoot;
                SE[0].Play();
            }
        }
    }

    /// <summary>
    /// aim true means a goal: the score rises by one and one of the first three OS_GoodJob clips
    /// plays, so that array needs at least three entries. A miss moves the ball's x to the
    /// keeper's. Both paths then hand over to AfterShooting.
    /// </summary>
    public void ShootCalculate(bool aim)
    {
        if(aim)
        {
            Player.GetComponent<Animator>().Play("Happy_" + Random.Range(0,2));
            GoalKeeper.GetComponent<Animator>().Play("Uncatch");
            CelebrateEffect.GetComponent<Animator>().Play("Act");
            currentScore +=1;//2023.4.8此遊戲每次得分只加1分
            VOC.clip = OS_GoodJob[Random.Range(0,3)];
            VOC.Play();
            UpdateUI();
        }
        else
        {
            Player.GetComponent<Animator>().Play("Sad");
            GoalKeeper.GetComponent<Animator>().Play("Catch");
            FootBall.transform.position = new Vector3(GoalKeeper.transform.position.x, FootBall.transform.position.y, FootBall.transform.position.z);
            FootBall_Effect.SetActive(false);
        }
        StartCoroutine(AfterShooting());
    }

    /// <summary>
    /// After a three-second pause, this clears the shot flags, returns the ball to local (-1.8, 0,
    /// 0), reshuffles the nets and restarts the move animations. The needJump value cleared here is
    /// rewritten by g181_Sensor on its next Update.
    /// </summary>
    private IEnumerator AfterShooting()
    {
        yield return new WaitForSeconds(3f);
        isShooting = false;
        needJump = false;
        FootBall_Effect.SetActive(true);
        FootBall.transform.localPosition = new Vector3(-1.8f, 0f, 0f);
        ResetShoot();
        Player.GetComponent<Animator>().Play("Move");
        GoalKeeper.GetComponent<Animator>().Play("Move");
        FootBall.GetComponent<Animator>().Play("Move");
        FootBall_Effect.GetComponent<Animator>().Play("Idle");
        CelebrateEffect.GetComponent<Animator>().Play("Idle");

        // gameStart is cleared before EndGame so movement and input stop and the end sequence
        // starts only once; otherwise the next round begins with the net-change sound.
        if(currentLifeBall == 0 && gameStart)
        {
            gameStart = false;
            StartCoroutine(EndGame());
        }
        else
        {
            SE[0].clip = SE_ChangeNet;
            SE[0].Play();
        }
    }

    /// <summary>
    /// Life-bar children with an index below currentLifeBall show the remaining sprite and the rest
    /// show the spent one; for example, 7 balls and 10 children mark 0–6 as remaining and 7–9 as
    /// spent.
    /// </summary>
    private void UpdateUI()
    {
        for(int i = 0; i < LifeBar.transform.childCount; i++)
        {
            if (i < currentLifeBall)
            {
                LifeBar.transform.GetChild(i).GetComponent<Image>().sprite = LifeBallSpr[0];
            }
            else
            {
                LifeBar.transform.GetChild(i).GetComponent<Image>().sprite = LifeBallSpr[1];
            }
        }

        // Below 10 only the ones digit is set; any score of 10 or more shows the digits 1 and 0.
        if (currentScore < 10)
        {
            Score[0].GetComponent<Image>().sprite = ScoreSpr[currentScore];
        }
        else
        {
            Score[1].GetComponent<Image>().sprite = ScoreSpr[1];
            Score[0].GetComponent<Image>().sprite = ScoreSpr[0];
        }
    }



    //進結算發亮燈光效果，停幾秒再切到最後
    private IEnumerator EndGame()
    {
        // Hides the play stage and life bar, then shows GoodJob and waits until it leaves its Act
        // state before switching to GameOver.
        ChangeStage("Stage_Final");
        GoodJob.SetActive(true);
        GoodJob.GetComponent<Animator>().Play("Act");
        SE[0].clip = SE_Win;
        SE[0].Play();
        // Play takes effect on the animator's next update, so the state is read from the next frame.
        yield return null;
        while(GoodJob.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Act"))
        {
            yield return null;
        }
        GoodJob.SetActive(false);
        GameOver.SetActive(true);
    }



    /// <summary>
    /// Lowers the curtain's alpha each frame until it is transparent, then disables the image and
    /// its collider; with fadeTime 0.5 and alpha starting at 1, this takes about half a second.
    /// </summary>
    private IEnumerator FadeIn()
    {
        Curtain.enabled = true;
        CurtainCollider.enabled = true;
        while (Curtain.color.a > 0f)
            {
                Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                yield return null;
            }
        Curtain.enabled = false;
        CurtainCollider.enabled = false;
    }

    /// <summary>
    /// Stops the ready animation and pauses the music and voice before the fade-out, so nothing
    /// plays over it.
    /// </summary>
    public void LeaveGame()
    {
        ReadyObj.Play("Idle");
        BGM.Pause();
        VOC.Pause();
        StartCoroutine(LeaveGameSystem());
    }

    private IEnumerator LeaveGameSystem()
    {
        Curtain.enabled = true;
        CurtainCollider.enabled = true;
        while (Curtain.color.a < 1f)
        {
            Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
            yield return null;
        }
        // Requires a ChangeScenes component on this same object.
        GetComponent<ChangeScenes>().GoScene();
    }

    public void RePlayGame()
    {        
        ReadyObj.Play("Idle");
        BGM.Pause();
        VOC.Pause();
        StartCoroutine(RePlayGameSystem());
    }

    /// <summary>
    /// Fades the curtain to opaque, then loads the addressable scene g181 in single mode, replacing
    /// the current scene, with activation on load and priority 100.
    /// </summary>
    private IEnumerator RePlayGameSystem()
    {
        Curtain.enabled = true;
        while (Curtain.color.a < 1f)
        {
            Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
            yield return null;
        }
        var asyncOperationHandle = Addressables.LoadSceneAsync("g181", LoadSceneMode.Single, true, 100);
        // Status is read right after the call, so only a failure already reported by then is
        // logged.
        if (asyncOperationHandle.Status == AsyncOperationStatus.Failed)
        {
            Debug.LogError($"場景加載異常: {asyncOperationHandle.OperationException}");
        }
    }
}
