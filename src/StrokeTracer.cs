/*
 * Runs a single-letter tracing pad. Opening plays the letter's voice and animation, then shows its
 * blank sprite and enables the mouse. While the button is held, mouseObj follows the pointer so
 * the letter's triggers can judge each segment. Release judges the stroke using isGetSart, isPause
 * and isEnd, which the triggers set, and shows a correct or wrong mark. abcCode picks the PadSteps
 * entry for every step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StrokeTracer : MonoBehaviour
{

    void Awake()
    {
    
        
    }

    void Start()
    {
        demoOpenPad();
    }

    /// <summary>
    /// canUseMouse gates both handlers, so input does nothing during the intro voice, during a
    /// replay, or after a finished letter until padReset.
    /// </summary>
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (!canUseMouse)
                return;
            
            playerTouchDown();
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (!canUseMouse)
                return;
            
            playerTouchUp();
        }
    }

    /// <summary>
    /// Starts at -1; openPad and demoOpenPad set it before the coroutines and handlers index
    /// PadSteps with it.
    /// </summary>
    [HideInInspector]
    public int abcCode = -1;

    [Serializable]
    public class PadStep
    {
    public GameObject abcPrefab;
    public SpriteRenderer Renderer;
    public Sprite abcWhiteSprite;
    public Animator Anim;
    public AudioClip Voice;

    public A28_3968_abcTrigger[] A28_3968_abcTriggers;
    }



    public GameObject mouseObj;
    public List<Sprite> littleObjSprite;

    public Animator padAni;
    public PadStep[] PadSteps;
    public GameObject pad;
    Coroutine tempPad2;
    Coroutine padReplay2;
    public SpriteRenderer nowSR;
    public GameObject correctObj;
    public GameObject wrongObj;
    public GameObject resetObj;
    bool canUseMouse;
    [HideInInspector]
    public bool isGetSart;
    [HideInInspector]
    public int mouseOrder;
    [HideInInspector]
    public bool isPause;
    [HideInInspector]
    public bool isEnd;
    public AudioSource BGM, VOC, SE;
    public AudioClip wrongClip, correctClip;

    public void openPad(SpriteRenderer sr)
    {
        // The letter is found by matching the tapped sprite in littleObjSprite; IndexOf gives -1
        // for a sprite not in the list.
        abcCode = littleObjSprite.IndexOf(sr.sprite);
        Debug.Log(abcCode);

        if (!pad.activeSelf)
            pad.SetActive(true);

        padAni.SetBool("isOpen", true);
        tempPad2 = StartCoroutine(openPad2());
    }
    /// <summary>
    /// Waits 1 s for the pad animation, shows the letter and plays its voice, then after the clip's
    /// length freezes the animator on the blank sprite and allows tracing.
    /// </summary>
    IEnumerator openPad2()
    {
        yield return new WaitForSeconds(1f);
        PadSteps[abcCode].abcPrefab.SetActive(true);
        VOC.clip = PadSteps[abcCode].Voice;
        VOC.Play();
        yield return new WaitForSeconds(PadSteps[abcCode].Voice.length);
        PadSteps[abcCode].Anim.enabled = false;
        PadSteps[abcCode].Renderer.sprite = PadSteps[abcCode].abcWhiteSprite;

        canUseMouse = true;
    }
    public void closePad()
    {
        padAni.SetBool("isOpen", false);
        // The open and replay coroutines are stopped so a pad closed mid-intro or mid-replay does
        // not re-enable the mouse or swap sprites afterwards.
        StopCoroutine(tempPad2);
        if (padReplay2 != null)
            StopCoroutine(padReplay2);
        VOC.Stop();

        canUseMouse = false;

        PadSteps[abcCode].abcPrefab.SetActive(false);
        PadSteps[abcCode].Anim.enabled = true;

        // Clears the shared stroke state so the next letter starts at its first stroke.
        mouseOrder = 0;
        isGetSart = false;
        isEnd = false;
    }

    void playerTouchDown()
    {
        Vector3 tpos = Input.mousePosition;
        tpos = Camera.main.ScreenToWorldPoint(tpos);
        tpos = new Vector3(tpos.x, tpos.y, 0);
        mouseObj.transform.position = tpos;
    }

    /// <summary>
    /// Release judges only a stroke that began at a start segment: isEnd means the letter is
    /// finished, isPause means the stroke stopped at its proper point, and anything else is a
    /// mistake.
    /// </summary>
    void playerTouchUp()
    {
        if (!isGetSart)
        {
            return;
        }
        if (isEnd)
        {
            Debug.Log("完美");
            canUseMouse= false;
            resetObj.SetActive(true);
            showCorrect();
            return;

        }
        if (!isEnd && !isPause)
        {
            Debug.Log("錯誤，停筆處不對");

            mouseWrong();

            return;

        }
    }

    public void mouseWrong()
    {
        isGetSart = false;
        mouseOrder = 0;
        isPause = false;
        isEnd = false;
        mouseObj.transform.position = new Vector2(10, 10);

        PadSteps[abcCode].Renderer.sprite = PadSteps[abcCode].abcWhiteSprite;
        // Clearing isTouch lets every segment be accepted again on the next attempt.
        foreach (var item in PadSteps[abcCode].A28_3968_abcTriggers)
        {
            item.isTouch = false;
        }

        showWrong();
    }
    void showWrong()
    {
        // The active check stops overlapping mistakes from restarting the mark; closeWandC hides
        // it after the clip's length.
        if (wrongObj.activeSelf)
            return;

        wrongObj.SetActive(true);
        SE.clip = wrongClip;
        SE.Play();
        Invoke("closeWandC", wrongClip.length);
    }
    void showCorrect()
    {
        if (correctObj.activeSelf)
            return;

        correctObj.SetActive(true);
        SE.clip = correctClip;
        SE.Play();
        Invoke("closeWandC", correctClip.length);
    }
    void closeWandC()
    {
        wrongObj.SetActive(false);
        correctObj.SetActive(false);
    }
    /// <summary>
    /// Clears progress after a correct finish, as mouseWrong does.
    /// </summary>
    public void padReset()
    {
        // Unlike mouseWrong, this re-enables the mouse, which a finished letter turned off, and
        // shows no wrong mark.
        canUseMouse = true;
        resetObj.SetActive(false);

        isGetSart = false;
        mouseOrder = 0;
        isPause = false;

        PadSteps[abcCode].Renderer.sprite = PadSteps[abcCode].abcWhiteSprite;
        foreach (var item in PadSteps[abcCode].A28_3968_abcTriggers)
        {
            item.isTouch = false;
        }

        isEnd = false;

    }
    /// <summary>
    /// Stops any pending open or replay coroutine so that only one timer re-enables the mouse, then
    /// rebinds the animator to play from the start and replays the voice. sr shrinks as a press
    /// effect, and replayUp restores it.
    /// </summary>
    public void padReplay(SpriteRenderer sr)
    {
        sr.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);

        resetObj.SetActive(false);
        canUseMouse = false;
        isEnd = false;
        

        if (padReplay2 != null)
            StopCoroutine(padReplay2);
        if (tempPad2 != null)
            StopCoroutine(tempPad2);

        PadSteps[abcCode].Anim.enabled = true;
        PadSteps[abcCode].Anim.Rebind();

        VOC.clip = PadSteps[abcCode].Voice;
        VOC.Play();
        padReplay2 = StartCoroutine(padReplayIE());
    }
    /// <summary>
    /// After the voice's length, freezes the animator on the blank sprite and allows tracing again,
    /// as openPad2 does.
    /// </summary>
    IEnumerator padReplayIE()
    {
        yield return new WaitForSeconds(PadSteps[abcCode].Voice.length);
        PadSteps[abcCode].Anim.enabled = false;
        PadSteps[abcCode].Renderer.sprite = PadSteps[abcCode].abcWhiteSprite;

        canUseMouse = true;


    }
    public void replayUp(SpriteRenderer sr)
    {
        sr.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Opens the pad on PadSteps[0] at start, without a tapped sprite.
    /// </summary>
    void demoOpenPad()
    {
        abcCode = 0;

        if (!pad.activeSelf)
            pad.SetActive(true);

        padAni.SetBool("isOpen", true);
        tempPad2 = StartCoroutine(openPad2());
        
    }
    public void demonExit()
    {
        Application.Quit();
    }

    


}
