/*
 * Moves a spawned monster, item or the boss and handles hits on it. Each physics step it rises by
 * mySpeed/100 unless time is stopped; past y 6 a monster ends the run and an item is simply
 * removed. Each trigger hit costs one hp: the boss shrinks the shared hp bar and starts bossDie at
 * zero, the time-stop item pauses the game for its sound's length, and other monsters add 100
 * points at zero.
 */
using UnityEngine;

public class g239_monster : MonoBehaviour
{
    public ArrowGame Game;
    public int hp;
    public Animator myAni;
    public bool isItem;
    public bool isboss;
    private float mySpeed;

    void Awake()
    {
        // Captured once, so speed stays fixed for this object's life; upSpeed 5 gives 0.05 per
        // step.
        mySpeed = Game.monsterSpeed;
    }

    void Update()
    {
        // 防止重複執行
        if (transform.position.z == -2)
        {
            return;
        }

        if (Game.isDeleteAll && isboss == false)
        {
            killMySelf();
        }
    }

    private void FixedUpdate()
    {
        if (transform.position.z == -2)
        {
            return;
        }

        if (Game.isTimeStop == false)
        {
            Debug.Log("時間暫停");
            transform.position = new Vector2(transform.position.x, transform.position.y + (mySpeed / 100));
        }
    
        if (transform.position.y > 6 && isboss == false && isItem == false)
        {
            // plDie starts its coroutine on the game, so it keeps running after this object is
            // destroyed.
            Game.plDie();
            killMySelf();
        }
        if (transform.position.y > 6 && isboss == false && isItem == true)
        {
            killMySelf();
        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (hp == 0) // 避免有部份確認的程式會跳兩次
        {
            return;
        }
        hp--;
        if (this.gameObject.name == "boss")
        {
            if (hp == 0)
            {
                // Each hit moves the hp-bar mask 0.13 left, 2.6 over 20 hits.
                Game.HpMask.transform.localPosition = new Vector2(Game.HpMask.transform.localPosition.x - 0.13f, 0); // 血條掉少長度
                StartCoroutine(Game.bossDie());
            }
            else 
            {
                if (myAni) 
                {
                    myAni.Play("boss_hurted");
                }
                Game.HpMask.transform.localPosition = new Vector2(Game.HpMask.transform.localPosition.x - 0.13f, 0); // 血條掉少長度
                Game.SE.PlayOneShot(Game.hitSE);
                Debug.Log("扣血");
            }
            
        }
        else
        {
            if (this.gameObject.name == "item0002(Clone)") 
            {

                Game.isTimeStop = true;
                Game.SE.PlayOneShot(Game.timeStopSE);
                // Sprite and collider are turned off at once so the item can't be hit again while
                // its timers run.
                gameObject.GetComponent<SpriteRenderer>().sprite = null;
                gameObject.GetComponent<BoxCollider2D>().enabled = false;
                mySpeed = 0;
                // The freeze lifts 0.2 s after the sound ends, and the object is removed 0.3 s
                // after that.
                Invoke("openTime", Game.timeStopSE.length + 0.2f);
                Invoke("killMySelf", Game.timeStopSE.length + 0.5f);
                return;
            }
            if (hp == 0)
            {
                Game.playerScore += 100;
                Game.upDataScore();
                // Speed 0 holds the body in place during its 1.1 s death animation.
                mySpeed = 0;
                if (myAni) 
                {
                    myAni.Play("monsterDie");
                }
                Invoke("killMySelf", 1.1f);
                Game.SE.PlayOneShot(Game.monsterDieSE);
            }
            else
            {
                Game.SE.PlayOneShot(Game.hitSE);
            }
        }
    }

    void openTime() 
    {
        Game.isTimeStop = false;
    }

    void killMySelf() 
    {
        Destroy(this.transform.gameObject);
    }
}
