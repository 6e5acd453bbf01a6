/*
 * Moves the player from on-screen buttons and resolves what the feet touch. A pad is a trigger
 * while the player passes through it and turns solid when the player leaves it, so a jump up
 * through a pad leaves a platform to land on. Landing on a pad whose sum matches the target holds
 * the player there with gravity off and carries them along with it. A wrong pad, or drifting past
 * the side limits while riding, knocks the player off and makes every pad a trigger again.
 */
using UnityEngine;

public class SumBulletFeet : MonoBehaviour
{
    public SumBulletGame GameController;
    public GameObject player;
    public Rigidbody2D playerRig;
    public BoxCollider2D myBox;
    public Animator myAnimator;
    public float XSpeed, YSpeed;
    private bool isRight;
    private bool isLeft;
    /// <summary>
    /// Indexed 0 left, 1 jump, 2 right; deBtn holds the released looks and downBtn the pressed
    /// ones.
    /// </summary>
    public Sprite[] deBtn;
    public Sprite[] downBtn;
    /// <summary>
    /// Current pad, or null; it enables the carry in moveWithFloor and the side check in Update.
    /// </summary>
    public SumBulletData nowBullet;
    public Transform deRight, deLeft;


    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Drifting more than 0.5 units past deLeft or deRight while riding knocks the player back
        // toward the middle.
        if (nowBullet)
        {
            if (player.transform.position.x < deLeft.position.x - 0.5f)
            {
                getHit(1);
            }
            if (player.transform.position.x > deRight.position.x + 0.5f)
            {
                getHit(-1);
            }
        }
    }

    private void FixedUpdate()
    {
        if (!GameController.isGameStart)
        {
            return;
        }
        playerMove();

        moveWithFloor();
    }

    /// <summary>
    /// Gravity comes back on, the player's collider becomes a trigger so it falls through pads, a
    /// (face, 1) hop starts, and every pad and floor turns into a trigger.
    /// </summary>
    private void getHit(int face)
    {
        Debug.Log("fuck");
        playerRig.gravityScale = 1;
        // Knocked off the pad, so the bound check above does not hit again on later frames.
        nowBullet = null;

        player.GetComponent<BoxCollider2D>().isTrigger = true;
        playerRig.velocity = new Vector2(face, 1f);
        GameController.closeAllBox();
        myAnimator.Play("abo_no");
        GameController.SE.clip = GameController.noSE;
        GameController.SE.Play();
        GameController.VOC.clip = GameController.noOS;
        GameController.VOC.Play();
    }

    /// <summary>
    /// Horizontal control applies only when vertical speed is exactly zero and the foot box is
    /// solid, so the player cannot steer in the air; left wins when both buttons are held.
    /// </summary>
    private void playerMove()
    {
        if (playerRig.velocity.x == 0 && playerRig.velocity.y == 0)
        {
            myAnimator.Play("abo_idle");
        }
        // Clearing the clip matters because the walk sound only starts when the clip differs from
        // walkSE, so the next walk restarts it.
        if (!isRight && !isLeft && playerRig.velocity.y == 0)
        {
            playerRig.velocity = new Vector2(0, playerRig.velocity.y);
            GameController.SE.clip = null;
            GameController.SE.loop = false;
            return;
        }
        if (playerRig.velocity.y != 0)
        {
            return;
        }
        if (myBox.isTrigger)
        {
            return;
        }

        if (isLeft)
        {
            if (nowBullet)
            {
                // On a pad, its leftPos limits how far the player walks; deLeft is the limit
                // everywhere.
                if (player.transform.position.x < nowBullet.leftPos.transform.position.x)
                {
                    playerRig.velocity = new Vector2(0, 0);
                    GameController.SE.clip = null;
                    GameController.SE.loop = false;
                    return;
                }
            }
            if (player.transform.position.x < deLeft.position.x)
            {
                playerRig.velocity = new Vector2(0, 0);
                GameController.SE.clip = null;
                GameController.SE.loop = false;
                return;
            }
            // A positive x scale faces left and a negative one faces right.
            player.transform.localScale = new Vector2(0.9f, 0.9f);
            myAnimator.Play("abo_walk");
            if (GameController.SE.clip != GameController.walkSE)
            {
                GameController.SE.clip = GameController.walkSE;
                GameController.SE.Play();
                GameController.SE.loop = true;
            }
            playerRig.velocity = new Vector2(-XSpeed, 0);
            return;
        }
        if (isRight)
        {
            if (nowBullet)
            {
                if (player.transform.position.x > nowBullet.rightPos.transform.position.x)
                {
                    playerRig.velocity = new Vector2(0, 0);
                    GameController.SE.clip = null;
                    GameController.SE.loop = false;
                    return;
                }
            }
            if (player.transform.position.x > deRight.position.x)
            {
                playerRig.velocity = new Vector2(0, 0);
                GameController.SE.clip = null;
                GameController.SE.loop = false;
                return;
            }
            playerRig.velocity = new Vector2(XSpeed, 0);
            player.transform.localScale = new Vector2(-0.9f, 0.9f);
            if (GameController.SE.clip != GameController.walkSE)
            {
                GameController.SE.clip = GameController.walkSE;
                GameController.SE.Play();
                GameController.SE.loop = true;
            }
            myAnimator.Play("abo_walk");
            return;
        }

    }

    public void goRightDown(SpriteRenderer sr)
    {
        isRight = true;
        sr.sprite = downBtn[2];
    }
    public void goLeftDown(SpriteRenderer sr)
    {
        isLeft = true;
        sr.sprite = downBtn[0];
    }
    public void goRightUp(SpriteRenderer sr)
    {
        isRight = false;
        sr.sprite = deBtn[2];
    }
    public void goLeftUp(SpriteRenderer sr)
    {
        isLeft = false;
        sr.sprite = deBtn[0];
    }
    /// <summary>
    /// Jumps only while standing still vertically and while the game runs; gravity is switched on
    /// because standing on a pad sets it to zero.
    /// </summary>
    public void movePlayerInputUp(SpriteRenderer sr)
    {
        if (playerRig.velocity.y != 0)
        {
            return;
        }
        if (!GameController.isGameStart)
        {
            return;
        }

        Debug.Log("jump");
        myAnimator.Play("abo_jump");
        GameController.SE.loop = false;
        GameController.SE.clip = GameController.jumpSE;
        GameController.SE.Play();
        playerRig.gravityScale = 1;
        sr.sprite = downBtn[1];
        playerRig.velocity = new Vector2(0, YSpeed);
    }
    public void JumpBtnUp(SpriteRenderer sr)
    {
        sr.sprite = deBtn[1];
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        // defloor stays a trigger. Leaving endFloor clears the current pad; leaving any other
        // collider makes it solid and records it as the current pad.
        if (collision.name == "defloor")
        {
            return;
        }
        else if (collision.name == "endFloor")
        {
            collision.isTrigger = false;
            nowBullet = null;
        }
        else
        {
            collision.isTrigger = false;
            nowBullet = collision.GetComponent<SumBulletData>();
        }
    }

    /// <summary>
    /// Only a standing player is carried, at the same per-step offsets as
    /// SumBulletData.FixedUpdate.
    /// </summary>
    private void moveWithFloor()
    {
        if (nowBullet == null)
        {
            return;
        }
        if (playerRig.velocity.y != 0)
        {
            return;
        }
        if (nowBullet.isTop)
        {
            player.transform.position = new Vector2(player.transform.position.x + (GameController.bulletSpeed + 0.005f), player.transform.position.y);
        }
        if (nowBullet.isUnder)
        {
            player.transform.position = new Vector2(player.transform.position.x - GameController.bulletSpeed, player.transform.position.y);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (SystemData.eyeSystem == true)
        {
            return;
        }

        // Landing back on the base makes the player solid, every pad a trigger and endFloor a
        // trigger again.
        if (collision.name == "defloor")
        {
            nowBullet = null;
            player.GetComponent<BoxCollider2D>().isTrigger = false;
            GameController.closeAllBox();
            GameController.endFloor.isTrigger = true;
            myAnimator.Play("abo_idle");
        }
        else if (collision.name == "endFloor")
        {
            // Passing upward through endFloor does not score; only coming down onto it does.
            if (playerRig.velocity.y > 0)
            {
                return;
            }

            // The point is added before endGame, so the first goal lights batteryAni[1].
            GameController.playerPoint++;
            GameController.endGame();
            myAnimator.Play("abo_yes");
            GameController.isGameStart = false;
            isRight = false;
            isLeft = false;
            GameController.SE.clip = GameController.endGameSE;
            GameController.SE.Play();
            if (GameController.playerPoint == 6)
            {
                GameController.goodJob.SetActive(true);
                GameController.SE.clip = GameController.goodJobSE;
                GameController.SE.Play();
                GameController.VOC.clip = GameController.endGameOS;
                GameController.VOC.Play();
                // The coroutine runs on this component and shows game over after a 4.5 s wait.
                StartCoroutine(GameController.showGameOver());
                return;
            }
            GameController.VOC.clip = GameController.yesOS;
            GameController.VOC.Play();
            StartCoroutine(GameController.continueGame());
        }
        else if (collision.name == "floor")
        {
            nowBullet = collision.GetComponent<SumBulletData>();
            return;
        }
        else
        {
            // Any other collider is treated as a pad: it becomes the current pad and its sum is
            // checked.
            nowBullet = collision.GetComponent<SumBulletData>();
            checkAnser(collision);
            return;
        }
    }

    /// <summary>
    /// Does nothing while rising or while the foot box is a trigger. A matching sum highlights the
    /// pad and stops the fall with gravity off. A wrong sum marks the pad red, stops vertical
    /// motion and calls getHit, which turns gravity back on.
    /// </summary>
    private void checkAnser(Collider2D collision)
    {
        if (SystemData.eyeSystem == true)
        {
            return;
        }

        if (collision.name == "floor")
        {
            return;
        }
        if (playerRig.velocity.y > 0)
        {
            return;
        }
        if (myBox.isTrigger)
        {
            return;
        }

        SumBulletData gD = collision.GetComponent<SumBulletData>();
        if (gD.myAnser == GameController.theAnser)
        {
            gD.correctAni.SetActive(true);
            gD.defaultAni.SetActive(false);
            gD.myNumber[0].color = Color.yellow;
            gD.myNumber[1].color = Color.yellow;
            GameController.SE.PlayOneShot(GameController.yesSE);
            playerRig.velocity = new Vector2(playerRig.velocity.x, 0);
            playerRig.gravityScale = 0;
        }
        else
        {
            gD.wrongAni.SetActive(true);
            gD.defaultAni.SetActive(false);
            gD.myNumber[0].color = Color.red;
            gD.myNumber[1].color = Color.red;

            Debug.Log("避免穿牆");
            playerRig.velocity = new Vector2(playerRig.velocity.x, 0);
            playerRig.gravityScale = 0;
            getHit(1);
        }
    }
}
