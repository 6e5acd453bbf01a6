/*
 * Asset holding every example word as one serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 例詞資料庫。
/// </summary>
public class BuildData_WordsList : ScriptableObject
{
    public List<Data_Word> words = new List<Data_Word>();
}
