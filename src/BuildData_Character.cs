using UnityEngine;

/// <summary>
/// 單一漢字的資料檔，Addressables 代號就是漢字ID。
/// </summary>
public class BuildData_Character : ScriptableObject
{
    public Data_Characters characterData = new Data_Characters(); //漢字內容
}
