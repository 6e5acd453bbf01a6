using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 縮圖資料檔：依課程或遊戲代號查縮圖(選單的 MyImage 欄位)。
/// </summary>
public class Data_ImageList : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public string ID;       //課程或遊戲代號
        public Sprite image;    //縮圖
    }

    public List<Entry> datas = new List<Entry>();
}
