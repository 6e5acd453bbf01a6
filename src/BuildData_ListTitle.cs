/*
 * Asset of display-title lists keyed by group code, one title per course of that group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課程標題列表資料檔，DemoRegister 登入時複製到 MainData.data_titlelist。
/// 每個列表和同代號的課程群組一一對齊。
/// </summary>
public class BuildData_ListTitle : ScriptableObject
{
    [Serializable]
    public class TitleList
    {
        public string ID;                                   //群組代號，例如 "p2101"
        /// <summary>
        /// Title i names course i of the course group with the same ID.
        /// </summary>
        public List<string> titles = new List<string>();    //顯示用標題，順序同課程群組
    }

    public List<TitleList> listTitles = new List<TitleList>();
}
