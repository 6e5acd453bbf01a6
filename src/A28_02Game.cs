/*
 * Shows a grid of items; pressing one opens a pad with that item's large image, side image,
 * animation and text, then after one second plays its clip while a progress bar slides right. All
 * per-item lists share the item's index in objSprite. Play-all chains the items by closing the pad
 * and pressing the next one when the bar finishes. Update stops everything while the eye-rest flag
 * is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class A28_02Game : MonoBehaviour
{
    public GameObject padPanel;
    public GameObject blackImg;
    public List<SpriteRenderer> objSr;
    public List<Sprite> objSprite;
    public SpriteRenderer bigSr;
    public List<Sprite> bigSprite;
    public SpriteRenderer rightSr;
    public List<Sprite> rightSprite;
    public Animator abcAnimator;
    public List<RuntimeAnimatorController> aniController;
    public SpriteRenderer textSr;
    public GameObject textBar;
    public List<Sprite> textSprite;

    public AudioSource AudioVoc;
    public AudioSource AudioSE;
    public List<AudioClip> textOs;
    public AudioClip click;

    public List<float> barXPos;

    Coroutine playOsOne;
    bool isPlayAll;

    void Start()
    {
        for (int i=0;i< objSprite.Count;i++)
        {
            objSr[i].sprite = objSprite[i];
        }
        if (SystemData.homeworkSystem)
        {
            MainData.SetHomeworkDone("3974" + "A28_" +"3974");
            MainData.SaveAll();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (SystemData.eyeSystem)
        {
            eyeStop();
        }
        
    }


    public void objDown(SpriteRenderer sr)
    {
        
        // The pad animator's isOpen flag is the gate, so presses are ignored while a pad is open.
        if(padPanel.GetComponent<Animator>().GetBool("isOpen"))
        {
            return;
        }
        // No click sound plays while the handle is set, as it is during play-all's automatic
        // presses.
        if (playOsOne == null)
        {
            AudioSE.clip = click;
            AudioSE.Play();
        }

        sr.transform.localScale = new Vector2(0.9f, 0.9f);
        padPanel.SetActive(true);
        padPanel.GetComponent<Animator>().SetBool("isOpen", true);
        blackImg.SetActive(true);
        // The item is found by its current sprite, so each sprite in objSprite must be distinct;
        // that index picks the pad contents and the clip.
        int nowSide = objSprite.IndexOf(sr.sprite);
        bigSr.sprite = bigSprite[nowSide];
        rightSr.sprite = rightSprite[nowSide];

        abcAnimator.runtimeAnimatorController = aniController[nowSide];

        textSr.sprite = textSprite[nowSide];

        playOsOne = StartCoroutine(objDown2(nowSide));
    }

    IEnumerator  objDown2(int mySide)
    {

        


        yield return new WaitForSeconds(1f);
        AudioVoc.clip = textOs[mySide];
        AudioVoc.Play();
        
        while(textBar.transform.position.x < barXPos[1])
        {
            // The bar moves barXPos[1] / (clip length + 0.5) units per second from wherever it is;
            // with barXPos[1] = 6 and a 2.5 s clip, that is 2 units per second.
            textBar.transform.position = new Vector2(textBar.transform.position.x + (barXPos[1]/(textOs[mySide].length+0.5f))*Time.deltaTime,textBar.transform.position.y);
            yield return 0;
        }

        // In play-all, items before index 36 hand over to the next; closing the pad first lets
        // objDown's open check pass. After index 36, or outside play-all, the pad stays open until
        // closePad.
        if (isPlayAll && mySide+1<37)
        {
            padPanel.GetComponent<Animator>().SetBool("isOpen", false);
            blackImg.SetActive(false);
            AudioVoc.Stop();
            AudioSE.Stop();
            textBar.transform.position = new Vector2(barXPos[0], -3.1829f);
            yield return new WaitForSeconds(0.8f);
            Debug.Log("換");
            objSr[mySide].transform.localScale = Vector3.one;
            objDown(objSr[mySide+1]);
        }
        else if (isPlayAll)
        {
            objSr[mySide].transform.localScale = Vector3.one;
        }

        
    }


    public void objUpAndExit(SpriteRenderer sr)
    {
        sr.transform.localScale = new Vector2(1f,1f);
    }
    public void closePad()
    {
        AudioSE.clip = click;
        AudioSE.Play();
        padPanel.GetComponent<Animator>().SetBool("isOpen", false);
        blackImg.SetActive(false);
        AudioVoc.Stop();
        textBar.transform.position = new Vector2(barXPos[0], -3.1829f);

        if (playOsOne != null)
        {
            StopCoroutine(playOsOne);
        }
        // Clearing the handle lets the next press play its click sound.
        playOsOne = null; 
        isPlayAll = false;

    }


    public void rePlayButton(Transform t)
    {
        t.localScale = new Vector2(0.9f, 0.9f);
        AudioSE.clip = click;
        AudioSE.Play();
        StopCoroutine(playOsOne);
        playOsOne = null;
        isPlayAll = false;
        // Replay finds the item through the large sprite and restarts the clip at once, without
        // the one-second delay. It only animates the bar and never continues play-all.
        int nowSide = bigSprite.IndexOf(bigSr.sprite);
        AudioVoc.clip = textOs[nowSide];
        AudioVoc.Play();
        textBar.transform.position = new Vector2(barXPos[0], -3.1829f);
        playOsOne = StartCoroutine(rePlayButton2(nowSide));

    }

    IEnumerator rePlayButton2(int mySide)
    {
        while (textBar.transform.position.x < barXPos[1])
        {
            
            textBar.transform.position = new Vector2(textBar.transform.position.x + (barXPos[1] / (textOs[mySide].length + 0.5f)) * Time.deltaTime, textBar.transform.position.y);
            yield return 0;
        }

        
    }

    public void rePlayUpAndExit(Transform t)
    {
        t.localScale = new Vector2(1f, 1f);
    }

    public void playAll()
    {

        
        isPlayAll = true;
        // If a pad is already open, objDown returns at once and only the flag is set.
        objDown(objSr[0]);

    }


    public void eyeStop()
    {
        if (playOsOne != null)
        {
            StopCoroutine(playOsOne);
        }
        playOsOne = null;

        isPlayAll = false;
        padPanel.GetComponent<Animator>().SetBool("isOpen", false);
        blackImg.SetActive(false);
        textBar.transform.position = new Vector2(barXPos[0], -3.1829f);
        AudioVoc.Stop();
    }





}
