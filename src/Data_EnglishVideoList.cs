using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英語影片資料檔：每支影片的按鈕樣式、底圖與按鈕圖(inspector 欄位 data_ENVideo)。
/// </summary>
public class Data_EnglishVideoList : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public string ID;                                   //影片代號
        /// <summary>
        /// Only 0 and 1 are used as styles.
        /// </summary>
        public int BtnType;                                 //按鈕樣式 0 或 1
        public Sprite BGImage;                              //按鈕底圖
        /// <summary>
        /// Holds at most 10 sprites.
        /// </summary>
        public List<Sprite> BtnSpr = new List<Sprite>();    //按鈕圖，最多 10 張
    }

    public List<Entry> datas = new List<Entry>();
}
