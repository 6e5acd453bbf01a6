using System;
using System.Collections.Generic;

/// <summary>
/// 一個例句，字都用漢字ID表示。
/// </summary>
[Serializable]
public class Data_Sentence
{
    /// <summary>
    /// The audio file name pads this to four digits, e.g. "12" becomes "0012".
    /// </summary>
    public string ID = ""; //例句ID，發音檔名補成四碼
    public List<string> characters = new List<string>(); //例句的字
}
