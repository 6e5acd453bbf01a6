/*
 * Runs the ball of a brick-breaking round. While the level status is START it is placed one unit
 * above the player and launched once; any other status stops it and keeps it on the player.
 * Collisions are told apart by object name: the player sets the bounce angle, blocks spawn effects
 * and items and add score, eggs add score and count once, and the bottom boundary reports the ball
 * out of bounds.
 */
using UnityEngine;

public class g240_Ball : MonoBehaviour
{
    public GameObject MainCode;
    private g240_GameLevel g240_GameLevel;
    private g240_Audio Audio;
    private Rigidbody2D rigidbody2;
    private AnimationEvent animationEvent;
    /// <summary>
    /// Speed in units per second for the launch and for every player bounce.
    /// </summary>
    private float speed = 5;
    /// <summary>
    /// Percent chance of a random item per ordinary block: it starts at 1, grows by 1.4 times after
    /// each miss and returns to 1 after a drop; after five misses it is about 5.4.
    /// </summary>
    private float angle, itemProbability = 1;
    private bool isShoot, isLeave;

    void Start()
    {
        Audio = MainCode.GetComponent<g240_Audio>();
        g240_GameLevel = MainCode.GetComponent<g240_GameLevel>();
        rigidbody2 = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (g240_GameLevel.status == g240_GameLevel.GameStatus.START)
        {
            if (!isShoot)
            {
                isShoot = true;
                ResetBall();
                ShootBall();
            }

            // When vertical speed is 0.5 or below, a 40-unit push along its current vertical sign
            // stops it travelling almost flat; this is skipped after LeaveGame.
            if (Mathf.Abs(rigidbody2.velocity.y) <= 0.5f && !isLeave)
            {
                int dir = rigidbody2.velocity.y >= 0 ? 1 : -1;
                rigidbody2.AddForce(new Vector2(0f, 40f * dir));
            }
        }
        else
        {
            isShoot = false;
            StopBall();
            ResetBall();
        }
    }

    public void ResetBall()
    {
        transform.position = g240_GameLevel.Player.transform.position + Vector3.up;
    }

    public void ShootBall()
    {
        angle = 45f;

        // At 45 degrees both components are about 3.54.
        float x = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
        float y = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;

        rigidbody2.velocity = new Vector2(x,y);
    }

    public void StopBall()
    {
        rigidbody2.velocity = Vector2.zero;
    }
    
    public void LeaveGame()
    {
        isLeave = true;
        StopBall();
        GetComponent<CircleCollider2D>().enabled = false;
    }
    
    void OnCollisionEnter2D(Collision2D col)
    {
        switch (col.gameObject.name)
        {
            case "Player":
                float width = g240_GameLevel.Player.GetComponent<CapsuleCollider2D>().size.x;
                float posDif = transform.position.x - g240_GameLevel.Player.transform.position.x;
                int dir = posDif >= 0 ? 1 : -1;
                
                // A hit at the player's centre gives 90 degrees, straight up, and a hit at half
                // the collider width gives 30; a hit at a quarter width gives 60.
                angle = 90f - Mathf.Abs(posDif) / (width / 2) * 60f;

                float x = Mathf.Cos(angle * Mathf.Deg2Rad) * speed;
                float y = Mathf.Sin(angle * Mathf.Deg2Rad) * speed;

                // dir sends the ball toward the side of the player it struck.
                rigidbody2.velocity = new Vector2(x * dir, y);

                Audio.PlaySE(Audio.SE_Player);
                break;
            case "Block(Clone)":
                //生成破碎特效
                Instantiate(g240_GameLevel.BrokenEffect, col.transform.position, Quaternion.identity).transform.GetComponent<Animator>().Play("Act");

                //判定防塵包必撞還是隨機掉落
                if (col.gameObject.GetComponent<SpriteRenderer>().sprite.name == "Block_Gold")
                {
                    // A gold block always drops item 0 and leaves itemProbability unchanged.
                    g240_GameLevel.CallSpecialItem(col.transform.position, 0);
                }
                else if (Random.Range(0f, 100f) < itemProbability)
                {
                    itemProbability = 1;
                    // The int overload gives item 1 or 2.
                    g240_GameLevel.CallSpecialItem(col.transform.position, Random.Range(1, 3));
                }
                else
                {
                    itemProbability *= 1.4f;
                }

                Audio.PlaySE(Audio.SE_Block);
                Destroy(col.gameObject);
                g240_GameLevel.ScoreUI.ValuePlus(100);
                break;
            case "DinosaurEgg(Clone)":
                //切換蛋殼破碎的動畫(已在破碎動畫的蛋不再計入蛋數)
                bool firstHit = !col.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Act");
                col.gameObject.GetComponent<Animator>().Play("Act");

                //增加分數
                g240_GameLevel.ScoreUI.ValuePlus(100);
                // Score is added on every hit, but only a hit on an egg not already playing Act
                // counts toward the egg total.
                if (firstHit) g240_GameLevel.HitDinosaurEgg();
                break;

            case "Buttom"://防塵包落地
                g240_GameLevel.OutOfBounds();
                // Parked at x 20 and stopped until a status other than START resets it onto the
                // player.
                transform.position = new Vector3(20,0,0);
                StopBall();
                break;
        }
    }
}
