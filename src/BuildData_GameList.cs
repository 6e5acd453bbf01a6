using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 遊樂園遊戲列表資料檔，DemoRegister 登入時複製到 MainData.data_gamelist。
/// </summary>
public class BuildData_GameList : ScriptableObject
{
    [Serializable]
    public class GameList
    {
        public string ID;                                   //列表類別，A13 用 "gno"
        /// <summary>
        /// The list order is the display order, so reordering moves the games on screen.
        /// </summary>
        public List<string> games = new List<string>();     //遊戲場景的 Addressables 鍵，依顯示順序
    }

    public List<GameList> gameList = new List<GameList>();
}
