using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英文影片(A44b)的子片段按鈕資料，A44_VideoScene 依影片 ID 取用。
/// </summary>
public class Data_EnglishVideoList : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public string ID;                                   //影片 ID
        public int BtnType;                                 //按鈕樣式 0 或 1
        public Sprite BGImage;                              //按鈕區底圖
        public List<Sprite> BtnSpr = new List<Sprite>();    //子片段按鈕圖(最多 10 個)
    }

    public List<Entry> datas = new List<Entry>();
}
