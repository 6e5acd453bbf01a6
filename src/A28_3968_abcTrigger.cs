/*
 * Checks each 2D trigger entry of a stroke segment against the state it shares with a StrokeTracer
 * pad. A start segment arms the pad. A segment entered out of stroke order, re-entered, or entered
 * before a start resets progress through mouseWrong. An accepted segment puts its sprite on the
 * pad's letter, may set the pad's end flag, and at a pause segment advances mouseOrder to the next
 * stroke. Leaving an isAll trigger before the end flag is set also counts as a mistake.
 */
using UnityEngine;

public class A28_3968_abcTrigger : MonoBehaviour
{
    public StrokeTracer Pad;
    public Sprite mySprite;
    public bool isAll;
    public bool isStart;
    public bool isTouch;
    public bool isOverLapping;
    public int myOrder;
    public bool isPause;
    public bool isEnd;
    void Start()
    {
        
    }

    void Update()
    {
        
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (mySprite == null)
            return;

        if (isStart)
        {
            Pad.isGetSart = true;
            Pad.isPause = false;
        }
        if (!isStart && !Pad.isGetSart)
        {
            Debug.Log("錯誤，下筆處錯");

            Pad.mouseWrong();

            return;
        }

        if (isTouch && !isOverLapping)
        {
            Debug.Log("錯誤，畫錯邊");
            Pad.mouseWrong();

            return;
        }

        if (myOrder != Pad.mouseOrder && !isOverLapping)
        {
            Debug.Log("錯誤，筆畫不對");

            Pad.mouseWrong();

            return;
        }

        if (mySprite && !isTouch)
        {
            Pad.PadSteps[Pad.abcCode].Renderer.sprite = mySprite;
            isTouch = true;
        }
        if (isEnd)
        {
            Pad.isEnd = true;
        }
        if (isPause)
        {
            Pad.isPause = true;
            Pad.isGetSart = false;
            Pad.mouseOrder++;
        }
        
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (isAll && !Pad.isEnd)
        {
            Debug.Log("錯誤，出界");

            Pad.mouseWrong();
        }
    }
}
