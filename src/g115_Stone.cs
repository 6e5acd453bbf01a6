/*
 * Each stone works out every frame whether it is next in the colour order and within the cat's
 * reach, and draws the plain or trampled sprite for its colour code. CatCrossingGame sets
 * stoneIndex and isTrampled and reads isNear in ClickStone. HintStone makes a correct stone blink
 * for 2 seconds.
 */
using UnityEngine;

public class g115_Stone : MonoBehaviour
{
    enum GameStatus
    {
        CORRECT, MOVABLE, UNMOVABLE
    };
    public CatCrossingGame Game;
    public bool isNear;
    public int stoneIndex;
    bool isTrue;
    SpriteRenderer StoneSprRen;
    public bool isTrampled;
    bool isFlash;
    float flashTimer;
    GameStatus status;
    void Start()
    {
        StoneSprRen = transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        UpdateStatus();
        // UpdateStatus sets the sprite first and FlashStone then overrides it, so the blink shows;
        // after 2 s the sprite returns to plain or trampled.
        if (isFlash)
        {
            flashTimer += Time.deltaTime;
            FlashStone();
            if (flashTimer > 2)
            {
                flashTimer = 0;
                isFlash = false;
                if (!isTrampled)
                {
                    StoneSprRen.sprite = Game.StoneSpr[stoneIndex];
                }
                else
                {
                    StoneSprRen.sprite = Game.StoneSpr_W[stoneIndex];
                }
            }
        }
    }
    public void UpdateStatus()
    {
        // Example: if the last correct step was code 2, (2 + 1) % 3 is 0, so B stones become true.
        if (((Game.currentStoneIndex + 1) % 3 == stoneIndex))
        {
            isTrue = true;
        }
        else
        {
            isTrue = false;
        }
        // CORRECT needs both reach and the next colour, and only CORRECT responds to HintStone.
        if (isNear && isTrue)
        {
            status = GameStatus.CORRECT;
        }
        else if (isNear && !isTrue)
        {
            status = GameStatus.MOVABLE;
        }
        else
        {
            status = GameStatus.UNMOVABLE;
        }
        if (!isTrampled)
        {
            StoneSprRen.sprite = Game.StoneSpr[stoneIndex];
        }
        else
        {
            StoneSprRen.sprite = Game.StoneSpr_W[stoneIndex];
        }
    }
    public void ResetStatus()
    {
        isNear = false;
        isTrampled = false;
    }
    public void HintStone()
    {
        if (status == GameStatus.CORRECT)
        {
            isFlash = true;
        }
    }
    float flachtimer;
    bool falsh;
    void FlashStone()
    {
        // Toggles between the plain and trampled sprites every 0.25 s, which is about eight
        // switches in the 2 s hint.
        flachtimer += (Time.deltaTime);
        if (flachtimer >= 0.25f)
        {
            flachtimer = 0;
            falsh = !falsh;
        }
        if (falsh)
        {
            StoneSprRen.sprite = Game.StoneSpr[stoneIndex];
        }
        else
        {
            StoneSprRen.sprite = Game.StoneSpr_W[stoneIndex];
        }
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        // isNear follows the trigger of a collider named "cat".
        if (col.transform.name == "cat")
        {
            isNear = true;
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.transform.name == "cat")
        {
            isNear = false;
        }
    }
}
