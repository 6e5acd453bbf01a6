using System;
using System.Collections.Generic;

/// <summary>
/// 一個例詞：組成的字、解釋與例句。字都用漢字ID表示。
/// </summary>
[Serializable]
public class Data_Word
{
    /// <summary>
    /// The audio file name pads this to five digits, e.g. "12" becomes "00012".
    /// </summary>
    public string ID; //例詞ID，發音檔名補成五碼
    public List<string> characters = new List<string>(); //例詞的字
    public List<string> explain = new List<string>(); //解釋的字
    public List<string> useSentences = new List<string>(); //例句ID
}
