/*
 * Asset listing, for each character ID, the IDs of the example words shown for that character.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 例詞庫：每個漢字用到的例詞ID。
/// </summary>
public class BuildData_CharUseWord : ScriptableObject
{
    public List<Data_CharUseWord> datas = new List<Data_CharUseWord>();
}
