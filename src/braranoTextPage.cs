/*
 * Lists one subject's course videos for a chosen textbook version and grade, a page at a time,
 * with a title, homework toggle and grey box per slot. The group key is MainDataCode + bookCode +
 * two-digit classNumber. changeClass, changeBookCode and colseClassPade reload nowDataList through
 * LoadNowData and redraw with showPage. Start takes the key from the saved class-year id, or,
 * after a video, from the static lastDataCode and lastPageTemp. TextsShow, TextsNo and homeworkSr
 * are matched slot by slot, and nowShowList holds the shown page's courses for homeworkSave and
 * getVidoeCode.
 */
using System.Collections.Generic;
using UnityEngine;

public class braranoTextPage : MonoBehaviour
{
    //=============================================
    public Audio AudioScript;

    //數學領域
    public string fatherChineseName;
    public string classChineseName;

    public string MainDataCode;
    public SpriteRenderer classSr;
    public Sprite homeworkOff;
    public Sprite homeworkOn;
    public List<SpriteRenderer> homeworkSr;
    public List<Sprite> classSprite;
    public List<SpriteRenderer> bookSR;
    public List<Sprite> bookSprite;
    public List<Sprite> unbookSprite;

    //上方標題合集
    public List<TMPro.TMP_Text> TextsShow;
    //下方標題bg
    public List<GameObject> TextsNo;


    //以上在物件放置順序必須一致即可

    //目前載入頁數
    int playerNowPage;

    [HideInInspector]
    public static bool isComeBackFromVideo;
    public static string lastDataCode;
    /// <summary>
    /// Page last drawn by showPage, kept static for the return from a video.
    /// </summary>
    static int lastPageTemp;

    // Start is called before the first frame update
    void Start()
    {
        MainData.LoadAll();
        if (isComeBackFromVideo)
        {
            int lastPage = lastPageTemp;
            string dataCode = lastDataCode;

            Debug.Log(lastPage);
            LoadNowData(dataCode);
            // changeClass and changeBookCode each reload and draw page 0, so showPage(lastPage)
            // must come last.
            changeClass(int.Parse(classNumber));
            changeBookCode(int.Parse(bookCode));
            showPage(lastPage);
            Debug.Log("回到先前頁面");
        }
        else
        {
            // MainDataCode after its first character is parsed as the subject number: "p2" gives
            // 2.
            string dataCode = MainData.GetClassYearID(int.Parse(MainDataCode.Substring(1)));
            if (dataCode == null)
            {
                Debug.Log("未讀取到年級與版本資訊，終止運行");
                return;
            }
            LoadNowData(dataCode);

            Debug.Log("年級:" + classNumber);
            changeClass(int.Parse(classNumber));
            Debug.Log("版本:" + bookCode);
            changeBookCode(int.Parse(bookCode));
        }
    }
    /// <summary>
    /// LoadNowData overwrites these from the key: with key "p2103", classNumber becomes "03" and
    /// bookCode "1".
    /// </summary>
    public string classNumber = "01";
    public string bookCode = "1";
    //影片資料
    List<string> nowDataString = new List<string>();

    //影片data合集
    List<Data_ClassContent> nowDataList = new List<Data_ClassContent>();
    //影片data合集
    List<Data_ClassContent> nowShowList = new List<Data_ClassContent>();

    //hint載入合集
    List<string> loadShowText = new List<string>();

    void LoadNowData(string dataCode)
    {
        // Cleared first, so a missing group leaves an empty list, not the previous group.
        nowDataList.Clear();
        Debug.Log("讀取:" + dataCode);
        nowDataString = MainData.GetCourseGroup(dataCode);
        if (nowDataString == null)
        {
            Debug.Log("沒有資料");
            // When the group is missing, the list stays empty and showPage shows the no-data state.
            return;
        }
        foreach (string courseId in nowDataString)
        {
            Data_ClassContent content = MainData.GetCourseContent(courseId);
            nowDataList.Add(content);
        }

        //動畫欄位名稱讀取
        loadShowText = MainData.GetTitleList(dataCode);
        // With no titles it returns before classNumber and bookCode are updated.
        if (loadShowText == null)
        {
            Debug.Log("未讀取到標題，終止");
            return;
        }
        Debug.Log("讀取" + dataCode + ":" + loadShowText.Count);

        classNumber = dataCode.Substring(3);
        bookCode = dataCode.Substring(2, 1);

        Debug.Log(dataCode + "總共有" + nowDataList.Count + "項目");

    }

    /// <summary>
    /// whitchPage is 0-based. If the group is missing, every grey box is shown and nothing else is
    /// drawn.
    /// </summary>
    void showPage(int whitchPage)
    {
        //讀取用-------------
        //讀取列表
        if (nowDataString == null)
        {
            Debug.Log("取消顯示");
            for (int i = 0; i < TextsNo.Count; i++)
            {
                TextsNo[i].SetActive(true);
            }
            return;
        }
        //讀取列表

        nowShowList.Clear();
        //.讀取資料列表


        //顯示---------

        //目前頁數
        playerNowPage = whitchPage;
        // Stored statically so a return from a video reopens this page.
        lastPageTemp = playerNowPage;

        //清除所以作業greybox與字

        foreach (var homework in homeworkSr)
        {
            homework.sprite = homeworkOff;
        }

        closeAllTextGreyBox();

        //理論是最後一頁
        int totalPage = nowDataList.Count / TextsShow.Count;

        // totalPage is the count divided by the slot count, rounded up: 10 courses in 4 slots give
        // 2 + 1 = 3 pages.
        if (nowDataList.Count % TextsShow.Count != 0)
        {
            totalPage++;
        }
        if (totalPage - 1 == whitchPage)
        {
            Debug.Log("是最後一頁");

            //清除所以text
            foreach (var text in TextsShow)
            {
                text.text = null;
            }

            //目前項目
            int item = nowDataList.Count % TextsShow.Count;
            //如果是尾數為0則為底部全資料頁數
            if (item == 0)
            {
                // A remainder of 0 means the last page is full; the literal 4 equals the slot
                // count only when TextsShow has four entries.
                item = 4;
            }
            // With 10 courses the last page, index 2, fills slots 0 and 1 from items 8 and 9.
            for (int i = 0; i < item; i++)
            {
                Debug.Log("最後一頁第" + i + "項:" + loadShowText[whitchPage * TextsShow.Count + i]);

                TextsNo[i].transform.parent.gameObject.SetActive(true);
                TextsShow[i].text = loadShowText[whitchPage * TextsShow.Count + i];
                nowShowList.Add(nowDataList[whitchPage * TextsShow.Count + i]);



                if (MainData.SearchHomework(nowDataList[whitchPage * TextsShow.Count + i].Id))
                    homeworkSr[i].sprite = homeworkOn;

                //30分鐘程制灰
                if (nowDataList[whitchPage * TextsShow.Count + i].noContent)
                {
                    // A course flagged noContent has its slot's parent object hidden.
                    TextsNo[i].SetActive(true);
                    TextsNo[i].transform.parent.gameObject.SetActive(false);


                }
            }
            //字體遮蔽
            for (int i = 0; i < TextsShow.Count; i++)
            {
                // Slots left without text on the last page were cleared to null above and are
                // hidden the same way.
                if (TextsShow[i].text == null)
                {
                    TextsNo[i].SetActive(true);
                    TextsNo[i].transform.parent.gameObject.SetActive(false);
                }
            }

        }
        else
        {
            // Every page but the last is full, so all slots are filled.
            for (int i = 0; i < TextsShow.Count; i++)
            {
                TextsNo[i].transform.parent.gameObject.SetActive(true);

                TextsShow[i].text = loadShowText[whitchPage * TextsShow.Count + i];//程式僅輸出名稱
                nowShowList.Add(nowDataList[whitchPage * TextsShow.Count + i]);//輸出影片路徑

                if (MainData.SearchHomework(nowDataList[whitchPage * TextsShow.Count + i].Id))
                    homeworkSr[i].sprite = homeworkOn;

                //30分鐘程制灰
                if (nowDataList[whitchPage * TextsShow.Count + i].noContent)
                {
                    TextsNo[i].SetActive(true);
                    TextsNo[i].transform.parent.gameObject.SetActive(false);


                }
            }
        }
    }

    void closeAllTextGreyBox()
    {
        foreach (var item in TextsNo)
        {
            item.SetActive(false);
        }
    }



    public void homeworkSave(SpriteRenderer nowSprite)
    {
        AudioScript.PlaySE("SE_Click");


        // The slot number is parsed from the name of the sprite's parent object, so those objects
        // must be named 0, 1, 2 and so on.
        int nowClassDataPosition = int.Parse(nowSprite.transform.parent.GetComponent<Transform>().name);

        string dataCode = nowShowList[nowClassDataPosition].Id;
        string dataTitle = nowShowList[nowClassDataPosition].title;

        Debug.Log(TextsShow[nowClassDataPosition].text);
        Debug.Log(dataCode);
        // The current sprite decides the toggle: off creates an entry with the two labels and the
        // title, on deletes the player's entry.
        if (nowSprite.sprite == homeworkOff)
        {
            nowSprite.sprite = homeworkOn;
            MainData.CreateHomework(dataCode, fatherChineseName, classChineseName, dataTitle);//小學館、年級、標題
        }
        else
        {
            nowSprite.sprite = homeworkOff;
            MainData.DeleteHomework(MainData.usePlayer, dataCode);
        }

        MainData.SaveAll();
    }
    public void nextPage(int x)
    {

        int totalPage = nowDataList.Count / TextsShow.Count;

        if (nowDataList.Count % TextsShow.Count != 0)
        {
            totalPage++;
        }

        // Forward steps stop on the last page and backward steps on the first, with no click
        // sound.
        if (x > 0)
        {
            if (playerNowPage == totalPage - 1)
            {
                return;
            }
        }
        if (x < 0)
        {
            if (playerNowPage == 0)
            {
                return;
            }
        }
        AudioScript.PlaySE("SE_Click");

        // 99 jumps to the last page and 0 to the first; any other value moves by that many pages.
        // 99 is positive, so on the last page the check above returns first.
        if (x == 99)
        {
            showPage(totalPage - 1);
            return;
        }
        if (x == 0)
        {
            showPage(0);
            return;
        }
        playerNowPage = playerNowPage + x;
        showPage(playerNowPage);
        return;
    }
    public void changeClass(int whitchClass)
    {
        // The click is skipped while Time.timeSinceLevelLoad is still 0.
        if (Time.timeSinceLevelLoad != 0)
            AudioScript.PlaySE("SE_Click");
        classSr.sprite = classSprite[whitchClass - 1];
        classNumber = whitchClass.ToString();
        // Pads to two digits: 3 becomes "03", while 12 stays "12".
        if (whitchClass < 10)
        {
            classNumber = "0" + whitchClass.ToString();
        }
        LoadNowData(MainDataCode + bookCode + classNumber);
        // Recorded so a return from a video reloads this key.
        lastDataCode = MainDataCode + bookCode + classNumber;
        showPage(0);
    }
    public void changeBookCode(int x)
    {
        if (Time.timeSinceLevelLoad != 0)
            AudioScript.PlaySE("SE_Click");
        bookCode = x.ToString();
        for (int i = 0; i < bookSR.Count; i++)
        {
            bookSR[i].sprite = unbookSprite[i];
            // x is 1-based, so only bookSR[x - 1] gets its selected sprite.
            if (x == i + 1)
                bookSR[i].sprite = bookSprite[i];
                
        }
        LoadNowData(MainDataCode + bookCode + classNumber);
        lastDataCode = MainDataCode + bookCode + classNumber;
        showPage(0);
    }

    public void openClassPade(Transform padeObj)
    {
        AudioScript.PlaySE("SE_Click");
        padeObj.gameObject.SetActive(true);
        // Titles are blanked while the panel is open; colseClassPade reloads and redraws them.
        foreach (var item in TextsShow)
        {
            item.text = null;
        }
    }

    public void colseClassPade(Transform padeObj)
    {
        AudioScript.PlaySE("SE_Click");
        padeObj.gameObject.SetActive(false);
        LoadNowData(MainDataCode + bookCode + classNumber);
        showPage(playerNowPage);
    }

    public string getVidoeCode(int buttonPosition)
    {
        // buttonPosition is a slot on the current page, looked up in nowShowList as showPage
        // filled it.
        return nowShowList[buttonPosition].Id;
    }



}
