/*
 * Runs one level of a brick-breaking round. In IDLE it waits for the shared DinosaurGame status to
 * reach GAME_LEVEL, rebuilds the board from blockIndex, then plays the Ready animation before play
 * starts. In START it moves the paddle, counts down the lengthen power-up and clears the level
 * once no eggs are left. Ball, egg and item scripts report back through OutOfBounds,
 * HitDinosaurEgg, CallSpecialItem, PlayerLengthen and BallSplit. CLEAR and GAMEOVER each wait five
 * seconds, then hand control back by setting the shared status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class g240_GameLevel : MonoBehaviour
{
    #region 設定
    private DinosaurGame g240;
    private g240_Audio Audio;

    [Header("[UI]")]
    public ImageNumber LevelUI;
    public ImageNumber ReadyUI;
    public ImageNumber ScoreUI;
    public ImageNumber EggUI;
    public SpriteRenderer LifeToken;
    public Sprite[] LifeTokenSpr;
    /// <summary>
    /// Remaining lives, also used as the index into LifeTokenSpr, so that array needs entries 0
    /// through 3.
    /// </summary>
    int life;

    public Animator Ready;

    #region 玩家
    bool rightMove;
    bool leftMove;
    public GameObject Player;
    public Sprite[] PlayerSpr;
    public float playerSpeed = 5;

    /// <summary>
    /// While true the paddle is wide, and lengthenTimer holds the seconds left, starting at 10.
    /// </summary>
    bool isLengthen;
    float lengthenTimer;
    #endregion

    #region 磚
    [Header("[Block]")]
    public GameObject Block;
    public GameObject BlockGroup;
    public Sprite[] BlockSpr;
    /// <summary>
    /// Board layouts for level indexes 0 to 5. Each row is the left half of a symmetric row and is
    /// widened in place by TranslationBlockData. Code 0 is empty and 8 is a dinosaur egg; any other
    /// code is a block whose sprite is BlockSpr[code - 1].
    /// </summary>
    List<List<List<int>>> blockIndex = new List<List<List<int>>>
    {
        new List<List<int>>   //0
        {
            new List<int> { 1, 1, 1, 1, 0 },
            new List<int> { 2, 5, 0, 2, 8 },
            new List<int> { 2, 0, 0, 2, 7 },
            new List<int> { 3, 3, 3, 3, 3 },
            new List<int> { 3, 6, 3, 3, 3 },
        },
        new List<List<int>>   //1
        {    
            new List<int> { 1, 1, 1, 4, 0 },
            new List<int> { 1, 0, 1, 0, 8 },
            new List<int> { 2, 0, 5, 1, 7 },
            new List<int> { 2, 6, 0, 2, 2 },
            new List<int> { 3, 0, 3, 3, 0 },
            new List<int> { 3, 0, 3, 3, 0 },
            new List<int> { 0, 0, 0, 3, 3 },
        },
        new List<List<int>>  //2
        {    
            new List<int> { 1, 0, 4, 0, 4 },
            new List<int> { 1, 1, 0, 8, 0 },
            new List<int> { 2, 0, 5, 7, 5 },
            new List<int> { 2, 0, 0, 2, 0 },
            new List<int> { 3, 3, 0, 3, 3 },
            new List<int> { 6, 3, 6, 3, 3 },
            new List<int> { 0, 0, 0, 3, 3 },
        },
        new List<List<int>>  //3
        {    
            new List<int> { 0, 1, 4, 0, 4 },
            new List<int> { 1, 1, 0, 8, 0 },
            new List<int> { 2, 5, 0, 7, 5 },
            new List<int> { 2, 0, 5, 2, 0 },
            new List<int> { 3, 0, 0, 3, 0 },
            new List<int> { 6, 0, 6, 3, 0 },
            new List<int> { 0, 3, 0, 3, 3 },
        },
        new List<List<int>>  //4
        {    
            new List<int> { 1, 4, 0, 4, 0 },
            new List<int> { 1, 0, 8, 0, 8 },
            new List<int> { 2, 4, 7, 4, 7 },
            new List<int> { 2, 0, 1, 0, 1 },
            new List<int> { 2, 2, 5, 1, 1 },
            new List<int> { 6, 3, 0, 0, 0 },
            new List<int> { 0, 3, 6, 0, 0 },
            new List<int> { 0, 3, 0, 3, 3 },
        },
        new List<List<int>>  //5
        {    
            new List<int> { 0, 4, 0, 4, 0 },
            new List<int> { 8, 0, 0, 0, 8 },
            new List<int> { 7, 4, 1, 4, 7 },
            new List<int> { 4, 0, 1, 0, 1 },
            new List<int> { 0, 2, 5, 1, 1 },
            new List<int> { 2, 0, 0, 5, 0 },
            new List<int> { 5, 0, 6, 0, 0 },
            new List<int> { 0, 3, 0, 3, 3 },
            new List<int> { 3, 0, 0, 3, 0 },
        }
    };

    public GameObject specialItem;
    public Sprite[] specialItemSpr;
    #endregion

    #region 球
    [Header("[Ball]")]
    public GameObject Ball;
    public GameObject TempBallGroup;
    /// <summary>
    /// Balls still in play; OutOfBounds subtracts one, and only a drop to zero costs a life.
    /// </summary>
    public int currentBallCount;
    public GameObject BrokenEffect;
    #endregion

    #region 恐龍蛋
    [Header("[DinosaurEgg]")]
    public GameObject DinosaurEgg;
    public Sprite[] DinosaurEggSpr;
    /// <summary>
    /// Eggs left on the board; Setblock counts them up, and reaching zero during START clears the
    /// level.
    /// </summary>
    int currentDinosaurEggCount;
    #endregion

    #region 動畫
    public Animator Clear;
    public Animator GameOver;
    #endregion
    /// <summary>
    /// Seconds spent in CLEAR or GAMEOVER; both move on after 5.
    /// </summary>
    float animationTimer;

    [HideInInspector]
    public GameStatus status;
    public enum GameStatus
    {
        IDLE,
        READY,
        START,
        CLEAR,
        GAMEOVER
    }
    #endregion

    void Start()
    {
        g240 = GetComponent<DinosaurGame>();
        Audio = GetComponent<g240_Audio>();
        // Runs once, because each call widens every row again.
        TranslationBlockData();
    }

    void Update()
    {
        GameLoop();
    }

    void GameLoop()
    {
        switch (status)
        {
            case GameStatus.IDLE:
                if (g240.status == DinosaurGame.GameStatus.GAME_LEVEL)
                {
                    ResetLevel();
                    status = GameStatus.READY;
                }
                break;
            case GameStatus.READY:
                // Act is restarted from its beginning until the animator reports that state; play
                // then begins once the clip is 95 percent through.
                if (!Ready.GetCurrentAnimatorStateInfo(0).IsName("Act"))
                {
                    Ready.Play("Act", 0, 0);
                }
                else
                {
                    if (Ready.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.95f)
                    {
                        status = GameStatus.START;
                    }
                }
                break;
            case GameStatus.START:
                PlayerMovement();

                if (isLengthen)
                {
                    lengthenTimer -= Time.deltaTime;
                    if (lengthenTimer <= 0)
                    {
                        lengthenTimer = 0;
                        PlayerLengthen(false);
                    }
                }

                // Checked on every START frame, so the HitDinosaurEgg call that removes the last
                // egg leads to the clear at the next Update.
                if (currentDinosaurEggCount == 0)
                {
                    Clear.Play("Act");
                    Audio.PlaySE(Audio.SE_Clear);
                    status = GameStatus.CLEAR;
                }
                break;
            case GameStatus.CLEAR:
                animationTimer += Time.deltaTime;
                if (animationTimer >= 5)
                {
                    animationTimer = 0;
                    Clear.Play("Idle");
                    status = GameStatus.IDLE;
                    g240.status = DinosaurGame.GameStatus.INTRIDUCE_LEVEL;
                }
                break;
            case GameStatus.GAMEOVER:
                animationTimer += Time.deltaTime;
                if (animationTimer >= 5)
                {
                    animationTimer = 0;
                    GameOver.Play("Idle");
                    // The score is zeroed only on game over; a clear keeps it for the next level.
                    ScoreUI.ValueOverride(0);
                    status = GameStatus.IDLE;
                    g240.status = DinosaurGame.GameStatus.MENU;
                }
                break;
        }
    }

    /// <summary>
    /// Prepares the current g240.level for a fresh attempt; it runs once each time IDLE sees
    /// GAME_LEVEL.
    /// </summary>
    void ResetLevel()
    {
        life = 3;
        LifeToken.sprite = LifeTokenSpr[life];
        animationTimer = 0;
        LevelUI.ValueOverride(g240.level + 1);
        ReadyUI.ValueOverride(g240.level + 1);
        // Zeroed before Setblock, which adds one for each egg it places.
        currentDinosaurEggCount = 0;
        EggUI.ValueOverride(currentDinosaurEggCount);
        Setblock();
        Player.transform.localPosition = new Vector3(0, -4.633f, 0);
        PlayerLengthen(false);
        BallSplit(false);
    }

    /// <summary>
    /// index is the pressed state; a call outside START clears the flag instead of setting it.
    /// </summary>
    public void ClickRightCtrlBtn(bool index)
    {
        if (status != GameStatus.START)
        {
            rightMove = false;
            return;
        }
        rightMove = index;
    }
    public void ClickLeftCtrlBtn(bool index)
    {
        if (status != GameStatus.START)
        {
            leftMove = false;
            return;
        }
        leftMove = index;
    }

    /// <summary>
    /// The paddle moves only while exactly one direction is held. The bound is checked before the
    /// step, so the paddle can pass maxOffset by one frame's movement; the wide paddle stops at 4.5
    /// instead of 5.2.
    /// </summary>
    void PlayerMovement()
    {
        float moveDir = 0;
        float maxOffset = !isLengthen ? 5.2f : 4.5f;
        if (rightMove && !leftMove)
        {
            if (Player.transform.localPosition.x < maxOffset)
            {
                moveDir = 1;
            }
        }
        if (!rightMove && leftMove)
        {
            if (Player.transform.localPosition.x > -maxOffset)
            {
                moveDir = -1;
            }
        }
        Player.transform.localPosition += Vector3.right * moveDir * playerSpeed * Time.deltaTime;
    }

    /// <summary>
    /// Turns each half row into a full mirrored row. A copy of the first entry is put in front, or
    /// 1 when that entry is 7 or 8. Then the first count - 1 entries are appended in reverse order,
    /// because each insert at the same index pushes the earlier ones right. { 2, 5, 0, 2, 8 }
    /// becomes { 2, 2, 5, 0, 2, 8 } and then { 2, 2, 5, 0, 2, 8, 2, 0, 5, 2, 2 }, eleven entries
    /// centred on the original last entry.
    /// </summary>
    void TranslationBlockData()
    {
        for (int i = 0; i < blockIndex.Count; i++)
        {
            for (int j = 0; j < blockIndex[i].Count; j++)
            {
                if (blockIndex[i][j][0] != 7 && blockIndex[i][j][0] != 8)
                {
                    blockIndex[i][j].Insert(0, blockIndex[i][j][0]);
                }
                else
                {
                    blockIndex[i][j].Insert(0, 1);
                }
                int index = blockIndex[i][j].Count;
                for (int k = 0; k < index - 1; k++)
                {
                    blockIndex[i][j].Insert(index, blockIndex[i][j][k]);
                }
            }
        }
    }
    void Setblock()
    {
        // Destroy is deferred to the end of the frame, so childCount and GetChild stay stable
        // while this loop runs.
        for (int i = 0; i < BlockGroup.transform.childCount; i++)
        {
            Destroy(BlockGroup.transform.GetChild(i).gameObject);
        }

        // Column j sits at x * j and row i at -y * i in BlockGroup's local space, e.g. row 2,
        // column 3 at (3.66, -1.21).
        float x = 1.22f;
        float y = 0.605f;
        for (int i = 0; i < blockIndex[g240.level].Count; i++)
        {
            for (int j = 0; j < blockIndex[g240.level][i].Count; j++)
            {
                switch (blockIndex[g240.level][i][j])
                {
                    case 0: continue;
                    case 8:
                        GameObject obj = Instantiate(DinosaurEgg, Vector3.zero, Quaternion.identity, BlockGroup.transform);
                        obj.transform.localPosition = new Vector3(x * j, -y * i);
                        obj.GetComponent<SpriteRenderer>().sprite = DinosaurEggSpr[0];
                        currentDinosaurEggCount++;
                        EggUI.ValueOverride(currentDinosaurEggCount);
                        continue;
                    default:
                        GameObject blockObj = Instantiate(Block, Vector3.zero, Quaternion.identity, BlockGroup.transform);
                        blockObj.transform.localPosition = new Vector3(x * j, -y * i);
                        blockObj.GetComponent<SpriteRenderer>().sprite = BlockSpr[blockIndex[g240.level][i][j] - 1];
                        // Codes 4, 5 and 6 get a collider twice as tall. Offset by minus its old
                        // height h, it spans from -2h to 0 around the block's pivot.
                        if (blockIndex[g240.level][i][j] > 3 && blockIndex[g240.level][i][j] != 7)
                        {
                            blockObj.GetComponent<BoxCollider2D>().size *= new Vector2(1, 2);
                            blockObj.GetComponent<BoxCollider2D>().offset = new Vector2(0, -blockObj.GetComponent<BoxCollider2D>().size.y / 2);
                        }
                        continue;
                }
            }
        }
    }

    public void CallSpecialItem(Vector3 pos, int effectIndex)
    {
        // effectIndex serves both as the Effect value and as the index into specialItemSpr, so
        // both must list effects in the same order.
        GameObject obj = Instantiate(specialItem, pos, Quaternion.identity);
        obj.GetComponent<g240_SpecialItem>().isFall = true;
        obj.GetComponent<g240_SpecialItem>().effect = (g240_SpecialItem.Effect)effectIndex;
        obj.GetComponent<SpriteRenderer>().sprite = specialItemSpr[effectIndex];
    }

    /// <summary>
    /// true widens the paddle to collider width 5.2 for 10 seconds; false restores the narrow
    /// sprite and width 3.4. Only the collider width changes; its height is kept.
    /// </summary>
    public void PlayerLengthen(bool index)
    {
        isLengthen = index;
        lengthenTimer = index ? 10 : 0;
        if (!isLengthen)
        {
            Player.GetComponent<SpriteRenderer>().sprite = PlayerSpr[0];
            Player.GetComponent<CapsuleCollider2D>().size = new Vector2(3.4f, Player.GetComponent<CapsuleCollider2D>().size.y);
        }
        else
        {
            Player.GetComponent<SpriteRenderer>().sprite = PlayerSpr[1];
            Player.GetComponent<CapsuleCollider2D>().size = new Vector2(5.2f, Player.GetComponent<CapsuleCollider2D>().size.y);
        }
    }

    /// <summary>
    /// false removes every clone and sets the main Ball, stopped, one unit above the paddle; true
    /// adds one clone through BallSplitIE.
    /// </summary>
    public void BallSplit(bool index)
    {
        if (!index)
        {
            currentBallCount = 1;
            for (int i = 0; i < TempBallGroup.transform.childCount; i++)
            {
                Destroy(TempBallGroup.transform.GetChild(i).gameObject);
            }
            Ball.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            Ball.transform.position = Player.transform.position + Vector3.up;
        }
        else
        {
            StartCoroutine(BallSplitIE());
        }
    }
    /// <summary>
    /// Adds a clone of the main Ball above the paddle that passes through the other balls, then
    /// launches it a frame later with ShootBall.
    /// </summary>
    IEnumerator BallSplitIE()
    {
        currentBallCount++;
        GameObject tempBall = Instantiate(Ball, Vector3.zero, Quaternion.identity, TempBallGroup.transform);
        tempBall.transform.position = Player.transform.position + Vector3.up;
        Collider2D thisBall = Ball.GetComponent<Collider2D>();
        Collider2D newBall = tempBall.GetComponent<Collider2D>();
        Physics2D.IgnoreCollision(thisBall, newBall);
        // Stops at childCount - 1 because the new clone is the last child and must not be paired
        // with itself.
        for (int i = 0; i < TempBallGroup.transform.childCount - 1; i++)
        {
            Collider2D oldBall = TempBallGroup.transform.GetChild(i).GetComponent<Collider2D>();
            newBall = tempBall.GetComponent<Collider2D>();
            Physics2D.IgnoreCollision(oldBall, newBall);
        }
        yield return null;
        tempBall.GetComponent<g240_Ball>().ShootBall();
    }

    /// <summary>
    /// Ignored outside START. Losing the last ball costs a life: at 0 lives the game over plays;
    /// otherwise balls are reset and the Ready animation runs again. With 2 balls, the first loss
    /// only drops the count to 1.
    /// </summary>
    public void OutOfBounds()
    {
        if (status != GameStatus.START)
        {
            return;
        }
        currentBallCount--;
        Audio.PlaySE(Audio.SE_Wrong);
        if (currentBallCount <= 0)
        {
            life--;
            LifeToken.sprite = LifeTokenSpr[life];
            if (life == 0)
            {
                GameOver.Play("Act");
                Audio.PlaySE(Audio.SE_GameOver);
                status = GameStatus.GAMEOVER;
            }
            else
            {
                BallSplit(false);
                status = GameStatus.READY;
            }
        }
    }

    /// <summary>
    /// Called for each egg that is hit; the clear itself happens in GameLoop once the count reaches
    /// zero.
    /// </summary>
    public void HitDinosaurEgg()
    {
        currentDinosaurEggCount--;
        EggUI.ValueOverride(currentDinosaurEggCount);
    }
}
