using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 縮圖資料檔：用課程或遊戲代號查圖片(inspector 欄位 MyImage)。
/// </summary>
public class Data_ImageList : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        /// <summary>
        /// Looked up by exact ID.
        /// </summary>
        public string ID;       //課程或遊戲代號
        public Sprite image;    //縮圖
    }

    public List<Entry> datas = new List<Entry>();
}
