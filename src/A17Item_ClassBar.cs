/*
 * Drives one course bar in the course list. The list controller sets index and classID, then calls
 * SetInformation with the title. Each course's homework entry is keyed by classID + "A17". The
 * homework button toggles that entry in MainData, and SaveAll runs after every change, so the
 * sprite matches the stored state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using MainSpace;
//課程條的元素

public class A17Item_ClassBar : MonoBehaviour
{

    public A17_Mandarin mainsystem;//主系統

    
    public int index;//這個單元的順位

    private string[] chname = { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十", "十一", "十二", "十三", "十四", "十五", "十六", "十七", "十八", "十九", "二十" };
    //數字顯示名

    public SpriteRenderer homeworkButton;//作業繳交按鈕
    public Sprite hmB_open, hmB_close;//作業按鈕的兩個樣子

    public string classID = "";//這個單元的課程ID

    private string title;
    public TextMeshPro classtitle;//顯示課程標題的文字訊息位置

    void Start()
    {
    }

    #region 按鈕
    //將課程資料刷新
    public void SetInformation(string t)
    {
        title = t;
        classtitle.text = title;
        // classID must already be set, because the stored key is built from it.
        if (MainData.SearchHomework(classID + "A17"))
        {
            homeworkButton.sprite = hmB_open;
        }
        else
        {
            homeworkButton.sprite = hmB_close;
        }
    }
    public void SpawnEvent() 
    {
      
    }

    //按下觸發作業設定的機制
    public void HomeworkButtonChick()
    {
        // Checks the stored state instead of the sprite, so a tap toggles the real entry.
        if (MainData.SearchHomework(classID + "A17"))
        {
            DeleteHomework();
        }
        else
        {
            SetHomework();
        }
    }
    //設定為作業
    public void SetHomework()
    {
        
        // The title must contain a '、'. The text after the first one becomes the homework name;
        // for example, "一、X" gives "X".
        string[] dataSplit = title.Split('、');
        MainData.CreateHomework(classID + "A17", "小學館", "國語館", dataSplit[1]);
        homeworkButton.sprite = hmB_open;
        MainData.SaveAll();
    }
    //取消作業設定
    public void DeleteHomework()
    {
        MainData.DeleteHomework(MainData.usePlayer,classID + "A17");
        homeworkButton.sprite = hmB_close;
        MainData.SaveAll();
    }

    //按下課程按鈕進入課程
    public void VisitClass()
    {
        mainsystem.TouchCourse(index);
    }

    #endregion

    #region 更新程式
    void Update()
    {

    }
    #endregion
}
