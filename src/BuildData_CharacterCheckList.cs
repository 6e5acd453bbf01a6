/*
 * Asset holding the character IDs that have data, used as a yes/no lookup.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 漢字檔案庫清單：有資料的漢字ID，搜尋與例詞格子用它確認這個字能不能打開。
/// </summary>
public class BuildData_CharacterCheckList : ScriptableObject
{
    public List<string> charlist = new List<string>(); //有資料的漢字ID

    public bool CharacterChack(string id) //這個字有沒有資料
    {
        // Linear, exact string match over the whole list; an ID absent from it gives false.
        return charlist.Contains(id);
    }
}
