/*
 * Fills one cell of the character table. It turns the numeric code in the cell's name into a
 * character, shows it black or gray depending on whether the character is found by the
 * controller's check list, and opens the detail window on touch only for found characters.
 */
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;


//表格的格子


public class A17Item_Character : MonoBehaviour
{
    public string ID;//該文字的unicode
    public string mainbody;//該文字
    public TextMeshPro maintext;//該文字本體

    public A17_Mandarin maincontrol;//文字表格控制器

    public AudioClip pushSE;// 推出音效

    #region 設定資料
    // 按照課文件名設定訊息
    public void SetInformation(string name)
    {
        ID = name;
        // ID must start with five decimal digits, or Substring or int.Parse throws. That one
        // particular code value is remapped before conversion.
        int aID = int.Parse(ID.Substring(0, 5)); // 異常的獨立使用符號
        if (aID == 65105)
        {
            aID = 12289;
        }
        mainbody = Regex.Unescape("\\u" + aID.ToString("X").PadLeft(4, '0'));
        maintext.text = mainbody;
        if (maincontrol.checklist.CharacterChack(ID))
        {
            maintext.color = Color.black;
        }
        else
        {
            maintext.color = Color.gray;
        }

    }
    #endregion


    public void Touch()
    {
        // Tapping does nothing for a gray cell or while the controller's noUse is set.
        if (maincontrol.checklist.CharacterChack(ID) && !maincontrol.noUse)
        {
            maincontrol.ShowCharacterWindow(ID);
        }
    }
}
