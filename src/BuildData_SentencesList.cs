/*
 * Asset holding every example sentence as one serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 例句資料庫。
/// </summary>
public class BuildData_SentencesList : ScriptableObject
{
    public List<Data_Sentence> sentences = new List<Data_Sentence>();
}
