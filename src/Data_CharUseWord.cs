using System;
using System.Collections.Generic;

/// <summary>
/// 一個漢字的例詞清單。
/// </summary>
[Serializable]
public class Data_CharUseWord
{
    public string charID; //漢字ID
    /// <summary>
    /// Order here is the order the words are shown.
    /// </summary>
    public List<string> words = new List<string>(); //例詞ID，順序就是顯示順序
}
