using System;
using System.Collections.Generic;

/// <summary>
/// 一課的漢字資料。
/// </summary>
[Serializable]
public class Data_ClassCharacter
{
    /// <summary>
    /// "10102" is version 1, semester 01, lesson 02.
    /// </summary>
    public string classID; //五碼：版本(1)＋學期(2)＋第幾課(2)，例如 10102
    public string title; //課程標題，例如 "第二課、我的家"
    /// <summary>
    /// Each ID doubles as the load key of that character's data file.
    /// </summary>
    public List<string> character = new List<string>(); //這一課的漢字ID，同時是漢字資料檔的讀取代號
}
