/*
 * Places a bear at a random point when CallBear is called, and hides it again after 3 seconds
 * unless the cat stays inside its trigger. The Animator on the parent object is the one
 * CatCrossingGame watches in LoopCallBear, which waits for its "None" state before calling again.
 * Contact lasting 3 seconds, with no fish jump under way, plays a hit toward the cat and calls
 * CatWrong.
 */
using System.Collections.Generic;
using UnityEngine;

public class g115_Bear : MonoBehaviour
{
    public CatCrossingGame Game;
    Animator bearAni;
    PolygonCollider2D col;
    float disappearTime = 3f;
    List<GameObject> BearPoint = new List<GameObject>();
    public GameObject Cat;
    void Start()
    {
        bearAni = transform.parent.GetComponent<Animator>();
        col = GetComponent<PolygonCollider2D>();
        // Copies the game's BearPoint array once, and CallBear picks from this list.
        for (int i = 0; i < Game.BearPoint.Length; i++)
        {
            BearPoint.Add(Game.BearPoint[i]);
        }
    }
    void Update()
    {
        BearSystem();
    }
    public void CallBear()
    {
        BearAppear();
        // Random.Range on ints excludes the upper bound, so each list index can be chosen; the
        // bear sits 0.6 units above the chosen point.
        int pos = Random.Range(0, BearPoint.Count);
        transform.position = BearPoint[pos].transform.position + new Vector3(0, 0.6f, 0);
    }
    void BearAppear()
    {
        isAppear = true;
        col.enabled = true;
        bearAni.Play("Appear");
        Game.PlaySE(Game.SE_Bear);
    }
    void BearDisappear()
    {
        isAppear = false;
        col.enabled = false;
        catTime = 0;
        bearAni.Play("Disappear");
        Game.PlaySE(Game.SE_Bear);
    }
    bool isAppear;
    float appearTimer;
    bool isCat;
    float catTime;
    void BearSystem()
    {
        if (!isAppear)
        {
            return;
        }
        //若貓貓碰到熊，觸發
        if (isCat && !Game.jumpToFish)
        {
            // appearTimer does not advance during contact, so the bear stays up until the hit.
            catTime += Time.deltaTime;
            if (catTime >= 3)
            {
                catTime = 0;
                appearTimer = 0;
                BearHit(); //攻擊
                Game.CatWrong(); //貓Q了
            }
        }
        else
        {
            appearTimer += Time.deltaTime;
            if (appearTimer > disappearTime)
            {
                appearTimer = 0;
                isAppear = false;
                BearDisappear();
            }
        }
    }
    void BearHit()
    {
        // Vertical offsets are checked before horizontal ones: a cat 1.5 above and 2 to the right
        // gets Hit_Up. Offsets under 1 on both axes fall through to the log message.
        if ((Cat.transform.position.y - transform.position.y) >= 1)
        {
            bearAni.Play("Hit_Up");
        }
        else if ((Cat.transform.position.y - transform.position.y) <= -1)
        {
            bearAni.Play("Hit_Down");
        }
        else if ((Cat.transform.position.x - transform.position.x) <= -1)
        {
            bearAni.Play("Hit_Left");
        }
        else if ((Cat.transform.position.x - transform.position.x) >= 1)
        {
            bearAni.Play("Hit_Right");
        }
        else
        {
            Debug.Log("熊攻擊範圍計算異常!");
        }
        // The collider stays off until the next BearAppear.
        col.enabled = false;
    }
    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.name == "Cat")
        {
            isCat = true;
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.transform.name == "Cat")
        {
            isCat = false;
            // The three seconds must be in one visit.
            catTime = 0;
        }
    }
}
