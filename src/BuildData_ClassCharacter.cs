/*
 * Asset holding every lesson of the character classroom as one editable list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 漢字教室的課程資料檔：每一課的代號、標題與這一課要學的漢字。
/// </summary>
public class BuildData_ClassCharacter : ScriptableObject
{
    public List<Data_ClassCharacter> data_ClassCharacters = new List<Data_ClassCharacter>(); //所有課程
}
