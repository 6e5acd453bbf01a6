/*
 * Runs a paged reading screen built from one data entry. The typesetting code lays out small tiles
 * in columns, and pages show and hide slices of those tiles. A narration coroutine plays the clips
 * in order, colors the matching column red, and turns pages as it reaches hidden tiles; clicking a
 * tile opens an enlarged view with its own clip and frames. Both coroutines share the tile lists
 * and audio sources, so entry points stop one before starting the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class A28_01Game : MonoBehaviour
{

    public AudioSource AudioVoc;
    public AudioSource AudioSE;
    public AudioSource VOCAudioSource;
    public AudioClip nextPageSE;
    public List<AudioClip> bigTextSE;

    public GameObject littleObj;
    
    

    public List<Sprite> clickObj;

    

    public Animator nowAnimator;
    public Animator bigTextAnimator;

    public SpriteRenderer titleBigNuberSr;
    public List<Sprite> titleBigNuberSprite; 
    public SpriteRenderer bigTextSr;
    /// <summary>
    /// Index 0 shows the current page number, 1-based, and index 1 shows the page total; the page
    /// buttons compare the two.
    /// </summary>
    public List<ImageNumber> showPageNumber;

    


    /// <summary>
    /// One lesson's assets: smallSprite and bigClip hold one entry per tile, bigSprite four frames
    /// per tile, aniSprite one sprite per page, pageStartSide the tile indices where the second and
    /// later pages begin, and allClip an opening clip followed by one clip per column.
    /// </summary>
    [System.Serializable]
    public class A28Game01Data
    {
        public string dataCode;
        public int titleNuber;
        public List<Sprite> titleSprite;
        public List<Sprite> aniSprite;
        public RuntimeAnimatorController myAniController;
        public List<int> pageStartSide;
        /// <summary>
        /// One digit per character: 1–8 draws that many tiles down the column, 0 leaves a vertical
        /// gap, and 9 starts a new column to the left.
        /// </summary>
        public string typesettingCode;
        public List<Sprite> smallSprite;
        public List<Sprite> bigSprite;
        public List<AudioClip> bigClip;
        public List<AudioClip> allClip;

    }

    public List<A28Game01Data> A28Game01Datas;

    private A28Game01Data tragetData;
    private Coroutine A28playAllCorintine;
    private Coroutine A28playBigTextClip;

    private void Start()
    {
        // Only the first data entry is loaded; its homework key is the code, then "A28_", then the
        // code again.
        startGame(A28Game01Datas[0].dataCode);
        if (SystemData.homeworkSystem)
        {
            MainData.SetHomeworkDone(A28Game01Datas[0].dataCode+"A28_" + A28Game01Datas[0].dataCode);
            MainData.SaveAll();
        }
    }
    private void Update()
    {
        // Runs every frame while the flag is set, so any playback started in that time is stopped
        // on the next frame.
        if(SystemData.eyeSystem)
        {
            eyeStop();
        }
        

        
    }


    public void startGame(string classCode)
    {
        setGame(classCode);
    }


    void setGame(string classCode)
    {

        eyeStop();
        foreach (A28Game01Data i in A28Game01Datas)
        {
            if(i.dataCode == classCode)
            {
                tragetData = i;
            }
        }
        // Tiles must exist before putLittlePic assigns their sprites; the page total is taken from
        // aniSprite, one sprite per page.
        creatLittlePic(tragetData);
        putLittlePic(tragetData);
        showPageNumber[0].ValueOverride(1);
        showPageNumber[1].ValueOverride(tragetData.aniSprite.Count);


        nowAnimator.runtimeAnimatorController = tragetData.myAniController;
        A28playAllCorintine = StartCoroutine(playAllOsAndTextGored(tragetData));
        


    }    

    IEnumerator playAllOsAndTextGored(A28Game01Data tragetData)
    {
        nowAnimator.enabled = false;
        nowAnimator.Rebind();
        bigTextAnimator.SetBool("isOpen", false);
        changePage(0);

        // Gives every tile the unselected background at sorting order 12, undoing the highlight
        // set by openBigText.
        foreach (SpriteRenderer i in nowObjs)
        {
            SpriteRenderer iSr = i.transform.parent.GetComponent<SpriteRenderer>();
            iSr.sprite = clickObj[0];
            iSr.sortingOrder = 12;
        }


        nowAnimator.GetComponent<SpriteRenderer>().sprite = tragetData.aniSprite[0];

        // Turns the typesetting code into cumulative tile counts at each column end, matching the
        // tiles creatLittlePic draws: digits other than 9 add to the count, each 9 records it, and
        // the last character adds and records. "23094" gives 2 + 3 + 0 = 5 recorded at the 9, then
        // 9 at the end, so lineCount is [5, 9].
        char[] tTragetChar = tragetData.typesettingCode.ToCharArray();

        List<int> lineCount = new List<int>();
        int count = 0;
        for(int i=0;i< tTragetChar.Length;i++)
        {
            int nowCount = tTragetChar[i] - '0';
            if (i == tTragetChar.Length -1)
            {
                count += nowCount;
                lineCount.Add(count);
            }
            else
            {
                if(nowCount != 9)
                {
                    count += nowCount;
                }
                
                

                if (nowCount == 9)
                {
                    lineCount.Add(count);
                }                 
            }
        }



        int pageCount = 0;
        // Clip 0 plays with no highlight; clip i from 1 on reds column i - 1, tiles lineCount[i -
        // 2] (0 for the first column) up to lineCount[i - 1]. With [5, 9], clip 1 reds tiles 0–4
        // and clip 2 reds tiles 5–8.
        for (int i=0;i < tragetData.allClip.Count;i++)
        {
            AudioVoc.clip = tragetData.allClip[i];
            AudioVoc.Play();

            if (i != 0)
            {
                nowAnimator.enabled = true;
                nowAnimator.SetInteger("nowPage", pageCount);
                foreach (SpriteRenderer j in nowObjs)
                {
                    j.color = Color.black;
                }
                int tStart = 0;
                if (i > 1)
                {
                    tStart = lineCount[i - 2];
                }
                for (int l = tStart; l < lineCount[i - 1]; l++)
                {
                    nowObjs[l].color = Color.red;

                    // A red tile that is still hidden belongs to the next page, so the page
                    // advances; changePage then shows that page's tiles, and the rest of the
                    // column does not advance it again.
                    if(!SetActiveObj[l].activeSelf)
                    {
                        Debug.Log("換頁");
                        pageCount += 1;
                        changePage(pageCount);
                        nowAnimator.SetInteger("nowPage", pageCount);
                    }
                }

            }
            yield return new WaitForSeconds(tragetData.allClip[i].length+0.5f);

        }


        foreach (SpriteRenderer j in nowObjs)
        {
            j.color = Color.black;
        }
        nowAnimator.enabled = false;




    }


    void putLittlePic(A28Game01Data tragetData)
    {
        titleBigNuberSr.sprite = titleBigNuberSprite[tragetData.titleNuber-1];
        for(int i=0;i< tragetData.titleSprite.Count;i++)
        {
            SpriteRenderer objSprite = titleNowObjs[i].GetComponent<SpriteRenderer>();
            objSprite.sprite = tragetData.titleSprite[i];
            objSprite.color = Color.black;
            
        }

        for (int i = 0; i < nowObjs.Count; i++)
        {
            nowObjs[i].sprite = tragetData.smallSprite[i];
            nowObjs[i].color = Color.black;
        }
    }

    /// <summary>
    /// SetActiveObj holds each tile's root object and nowObjs holds its child renderer at the same
    /// index; the root's own renderer is the clickable background.
    /// </summary>
    List<GameObject> SetActiveObj=new List<GameObject>();

    List<SpriteRenderer> titleNowObjs = new List<SpriteRenderer>();
    List<SpriteRenderer> nowObjs = new List<SpriteRenderer>();

    public Vector2 titlePos;
    public Vector2 startPos;
    public float Xspace;
    public float Yspace;
    public float space;
    void creatLittlePic(A28Game01Data tragetData)
    {
        //creat title pic
        Vector2 titleDrawPos = titlePos;
        int titleCount = tragetData.titleSprite.Count;
        foreach (Sprite i in tragetData.titleSprite)
        {
            GameObject tempObj = Instantiate(littleObj);
            tempObj.transform.position = titleDrawPos;
            SpriteRenderer objSprite = tempObj.transform.GetChild(0).GetComponent<SpriteRenderer>();
            tempObj.GetComponent<SpriteRenderer>().sprite = null;
            tempObj.GetComponent<BoxCollider2D>().enabled = false;
            titleNowObjs.Add(objSprite);

            titleDrawPos = new Vector2(titleDrawPos.x, titleDrawPos.y - Yspace);


        }



        Vector2 drawPos = startPos;

        int tragetTypesettingCodeLength = tragetData.typesettingCode.Length;
        char[] tTragetChar = tragetData.typesettingCode.ToCharArray();


        int count = 0;
        bool alreadyResetPos = false;
        foreach (char j in tTragetChar)
        {
            // Checked before each character against the number of tiles drawn so far. At a page
            // start, drawing restarts at startPos and every tile from then on is created hidden. A
            // page start that falls inside one digit's run is never matched.
            foreach (int i in tragetData.pageStartSide)
            {
                if (i == count)
                {
                    drawPos = startPos;
                    alreadyResetPos = true;
                }
            }
            int nowNumber = j - '0';
            if (nowNumber>0 && nowNumber != 9)
            {
                for(int i =0;i< nowNumber;i ++)
                {
                    GameObject tempLLP = Instantiate(littleObj);
                    tempLLP.transform.position = drawPos;
                    if(alreadyResetPos)
                    {
                        tempLLP.SetActive(false);
                    }
                    count++;
                    SpriteRenderer TempSprite = tempLLP.transform.GetChild(0).GetComponent<SpriteRenderer>();
                    nowObjs.Add(TempSprite);
                    SetActiveObj.Add(tempLLP);
                    // The last tile of a run does not step down, so the gap before the next run
                    // comes from a following 0.
                    if (i != nowNumber - 1 )
                    {
                        drawPos = new Vector2(drawPos.x, drawPos.y - Yspace);
                    }
                }
            }

            if (nowNumber == 0)
            {
                drawPos = new Vector2(drawPos.x, drawPos.y - space);
            }

            if (nowNumber == 9)
            {
                drawPos = new Vector2(drawPos.x - Xspace, startPos.y);
            }
        }

        // Leaves only the first page shown; with no page starts, changePage returns at once and
        // every tile stays visible.
        changePage(0);
    }

    void changePage(int pageNuber)
    {
        if(tragetData.pageStartSide.Count == 0)
        {
            return;
        }
        foreach(GameObject i in SetActiveObj)
        {
            i.SetActive(false);
        }

        // There are pageStartSide.Count + 1 pages: page p shows tiles from pageStartSide[p - 1] (0
        // for the first page) up to pageStartSide[p] (the end for the last page). With [10, 22]
        // and 30 tiles, page 1 shows tiles 10–21 and page 2 shows tiles 22–29.
        if (pageNuber == 0)
        {
            nowAnimator.GetComponent<SpriteRenderer>().sprite = tragetData.aniSprite[0];
            showPageNumber[0].ValueOverride(1);
            for (int i = 0; i < tragetData.pageStartSide[0]; i++)
            {
                SetActiveObj[i].SetActive(true);
            }
        }
        else
        {
            int pageNumber = tragetData.pageStartSide.Count;
            if (pageNuber == pageNumber)
            {
                nowAnimator.GetComponent<SpriteRenderer>().sprite = tragetData.aniSprite[pageNuber];
                showPageNumber[0].ValueOverride(tragetData.aniSprite.Count);
                for (int i = tragetData.pageStartSide[pageNuber - 1]; i < SetActiveObj.Count; i++)
                {
                    SetActiveObj[i].SetActive(true);
                }
            }
            else
            {

                for (int i = tragetData.pageStartSide[pageNuber - 1]; i < tragetData.pageStartSide[pageNuber]; i++)
                {
                    SetActiveObj[i].SetActive(true);
                }
                nowAnimator.GetComponent<SpriteRenderer>().sprite = tragetData.aniSprite[pageNuber];
                showPageNumber[0].ValueOverride(pageNuber+1);
            }
        }

        
        
    }

    public void openBigText(SpriteRenderer sr)
    {
        if(A28playBigTextClip != null)
        {
            StopCoroutine(A28playBigTextClip);
        }
        foreach (SpriteRenderer i in nowObjs)
        {
            SpriteRenderer iSr = i.transform.parent.GetComponent<SpriteRenderer>();
            iSr.sprite = clickObj[0];
            iSr.sortingOrder = 12;
        }

        // The clicked tile's background gets the selected sprite at order 13, so it draws above
        // the tiles at 12.
        SpriteRenderer mysr = sr.transform.parent.GetComponent<SpriteRenderer>();
        mysr.sprite = clickObj[1];
        mysr.sortingOrder = 13;


        int nowObjnumber = nowObjs.IndexOf(sr);
        stopPlayAll();
        AudioVoc.Stop();
        AudioSE.Stop();

        
        A28playBigTextClip = StartCoroutine(playBigTextOs(nowObjnumber));
    }



    IEnumerator playBigTextOs(int tragetNumber)
    {
        if(bigTextAnimator.GetBool("isOpen"))
        {
            bigTextAnimator.SetBool("isOpen", false);
            AudioSE.clip = bigTextSE[1];
            AudioSE.Play();
            yield return new WaitForSeconds(0.8f);
        }
        
        bigTextAnimator.SetBool("isOpen", true);
        

        // Each tile owns four consecutive frames starting at tile × 4, so tile 3 uses frames
        // 12–15.
        bigTextSr.sprite = tragetData.bigSprite[tragetNumber * 4];

        AudioSE.clip = bigTextSE[0];
        AudioSE.Play();
        yield return new WaitForSeconds(1f);
        AudioVoc.clip = tragetData.bigClip[tragetNumber];
        AudioVoc.Play();
        // The last three frames start fastTime seconds before the clip ends, one second apart:
        // with a 6 s clip and the default 2.8, they appear 3.2 s, 4.2 s and 5.2 s after the clip
        // starts.
        float fastTime = 2.8f;

        // Exceptions keyed by the first data entry's code and the current frame: frame 48 is tile
        // 12, frames 8 and 36 are tiles 2 and 9, and frame 228 is tile 57.
        if (A28Game01Datas[0].dataCode == "3671" && bigTextSr.sprite == tragetData.bigSprite[48])
        {
            Debug.Log("加速?");
            fastTime = 3.8f;

        }

        if (A28Game01Datas[0].dataCode == "4059" && bigTextSr.sprite == tragetData.bigSprite[8])
        {

            fastTime = 1.8f;

        }

        if (A28Game01Datas[0].dataCode == "4059" && bigTextSr.sprite == tragetData.bigSprite[36])
        {

            fastTime = 1.8f;

        }

        if (A28Game01Datas[0].dataCode == "4089" && bigTextSr.sprite == tragetData.bigSprite[228])
        {

            fastTime = 4f;

        }



        yield return new WaitForSeconds(tragetData.bigClip[tragetNumber].length-fastTime);
        bigTextSr.sprite = tragetData.bigSprite[tragetNumber * 4+1];
        yield return new WaitForSeconds(1f);
        bigTextSr.sprite = tragetData.bigSprite[tragetNumber * 4 + 2];
        yield return new WaitForSeconds(1f);
        bigTextSr.sprite = tragetData.bigSprite[tragetNumber * 4 + 3];
    }









    public void changePageButton(GameObject g)
    {
        // The button's object name is the page step, "1" or "-1", and it is parsed below; it is
        // refused on the last or first page.
        if(g.name == "1" && showPageNumber[0].value == showPageNumber[1].value)
        {
            return;
        }
        if (g.name == "-1" && showPageNumber[0].value == 1)
        {
            return;
        }
        stopPlayAll();
        AudioVoc.Stop();
        AudioSE.Stop();

        AudioSE.clip = nextPageSE;
        AudioSE.Play();
        bigTextAnimator.SetBool("isOpen", false);

        // Converts the shown 1-based number to a 0-based page before adding the step, so showing 2
        // and pressing "1" calls changePage(2).
        int nowPage = showPageNumber[0].value - 1;
        changePage(nowPage+int.Parse(g.name));
        g.transform.localScale = new Vector2(0.9f, 0.9f);
    }

    public void changePageButtonExitAndUp(Transform t)
    {
        t.localScale = new Vector2(1f, 1f);
    }


    public void playAllButtonDown(Transform t)
    {
        stopPlayAll();
        if (A28playBigTextClip != null)
        {
            StopCoroutine(A28playBigTextClip);
        }
        A28playAllCorintine = StartCoroutine(playAllOsAndTextGored(tragetData));
        t.localScale = new Vector2(0.9f, 0.9f);

    }

    public void playAllButtonUPandExit(Transform t)
    {
        t.localScale = new Vector2(1f, 1f);
    }


    public void stopPlayAll()
    {
        // This does not stop audio; callers stop AudioVoc and AudioSE themselves.
        nowAnimator.enabled = false;
        StopCoroutine(A28playAllCorintine);
        foreach (SpriteRenderer j in nowObjs)
        {
            j.color = Color.black;
        }
    }

    public void eyeStop()
    {
        if (A28playAllCorintine != null)
        {
            StopCoroutine(A28playAllCorintine);
        }
        if (A28playBigTextClip != null)
        {
            StopCoroutine(A28playBigTextClip);
        }

        AudioVoc.Stop();
        AudioSE.Stop();
        foreach (SpriteRenderer j in nowObjs)
        {
            j.color = Color.black;
        }

        bigTextAnimator.Rebind();

    }

}
