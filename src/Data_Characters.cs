using System;
using UnityEngine;

/// <summary>
/// 一個漢字的內容：字、注音圖、部首圖、筆畫數與三段發音。
/// </summary>
[Serializable]
public class Data_Characters
{
    /// <summary>
    /// "20013a" is character code 20013, first reading; "20013b" would be the second reading.
    /// </summary>
    public string ID; //前五碼是字碼(十進位)，後面是同字不同音的編號 a~f，例如 "20013a"
    public string mainbody; //漢字本體
    public Sprite pronouncing_img; //注音圖
    public Sprite radical_img; //部首圖
    /// <summary>
    /// Kept as a string, not a number.
    /// </summary>
    public string stroke; //總筆畫數
    public AudioClip pronouncing_cv_long; //讀音
    public AudioClip radical_cv; //部首發音
    public AudioClip stroke_cv; //筆畫數發音
}
