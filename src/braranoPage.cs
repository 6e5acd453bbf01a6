/*
 * Pages through sets of small images per unit: each unit holds a list of pages, and each page a
 * list of sprites copied into the target SpriteRenderers. Showing a page turns off the
 * BoxCollider2D of each slot whose sprite is defeatSprite and turns the rest on. changePage moves
 * by a step, jumps to the last or first page for 99 and −99, and refuses a step off either end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class braranoPage : MonoBehaviour
{
    [Serializable]
    public class unit
    {

        [Serializable]
        public class littlePic
        {
            public List<Sprite> littleImage;
        }
        public int nowPage;
        public List<littlePic> smallPage;
        //大直列裡面放很多smallpage


    }

    public List<SpriteRenderer> tragetSr;
    public Sprite defeatSprite;
    public int nowUnit;
    public List<unit> units;


    void setLittleImage(int whichPage)
    {

        // The loop length comes from page 0, so every page and tragetSr need at least that many
        // entries.
        for (int i = 0; i < units[nowUnit].smallPage[0].littleImage.Count; i++)
        {
            tragetSr[i].sprite = units[nowUnit].smallPage[whichPage].littleImage[i];
            if (tragetSr[i].sprite == defeatSprite)
            {
                tragetSr[i].GetComponent<BoxCollider2D>().enabled = false;

            }
            else
            {

                tragetSr[i].GetComponent<BoxCollider2D>().enabled = true;
            }

        }

    }

    public void changePage(int x)
    {
        if (x == 99)
        {
            setLittleImage(units[nowUnit].smallPage.Count - 1);

            units[nowUnit].nowPage = units[nowUnit].smallPage.Count - 1;
            return;
        }
        else if (x == -99)
        {
            setLittleImage(0);
            units[nowUnit].nowPage = 0;
            return;
        }

        if (x < 0 && units[nowUnit].nowPage == 0)
        {
            Debug.Log("re0");
            return;
        }
        if (x > 0 && units[nowUnit].nowPage == units[nowUnit].smallPage.Count - 1)
        {
            Debug.Log("re1");
            return;
        }

        units[nowUnit].nowPage += x;
        setLittleImage(units[nowUnit].nowPage);

    }
    public void changeUnit(int x)
    {
        nowUnit = x;
        // changePage(0) passes both boundary checks and adds nothing, so it redraws the new unit
        // at its stored nowPage.
        changePage(0);
    }

}
