using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 測驗題庫資料檔，Addressables 位址 "exam"+科目+版本+學期兩碼(皆從 1 起算)，例如 "exam1101"。
/// </summary>
public class BuildData_TestQuest : ScriptableObject
{
    [Serializable]
    public class Quest
    {
        public string id;                               //題號
        public string unit;                             //第幾課，從 1 起算
        /// <summary>
        /// Type "1" is judged by yesno; types "2" and "3" use selects.
        /// </summary>
        public string type;                             //"1" 是非題；"2"、"3" 四選一
        /// <summary>
        /// Six characters per glyph, so a 12-character content holds two glyphs.
        /// </summary>
        public string content;                          //題目：每 6 碼一字，5 碼字碼 + 1 碼字型
        /// <summary>
        /// The correct answer is always stored first, so the shown order comes from a separate
        /// shuffle.
        /// </summary>
        public string[] selects = new string[4];        //四個選項(同題目編碼)，[0] 是正確答案
        public string yesno;                            //是非題答案 "0" 或 "1"
        /// <summary>
        /// One flag per position, six in all.
        /// </summary>
        public string deviation = "000000";             //六碼 0/1，上方裝飾開關
        public Sprite image;                            //題目圖片，可無
        public string directions = "";                  //解說(同題目編碼)，空白時不顯示解說鍵
    }

    public List<Quest> quests = new List<Quest>();
}
