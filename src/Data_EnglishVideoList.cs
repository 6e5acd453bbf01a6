using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 英語影片資料檔(A44_VideoScene 的 data_ENVideo)：每支影片的背景圖與子影片按鈕。
/// </summary>
public class Data_EnglishVideoList : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public string ID;                               //影片代號
        public int BtnType;                             //按鈕樣式 0 或 1
        public Sprite BGImage;                          //背景圖
        public List<Sprite> BtnSpr = new List<Sprite>();   //子影片按鈕圖(最多 10 個)
    }

    public List<Entry> datas = new List<Entry>();
}
