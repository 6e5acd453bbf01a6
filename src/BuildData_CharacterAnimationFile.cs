using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 筆順動畫檔，Addressables 代號是 "cha"＋字碼五碼。
/// </summary>
public class BuildData_CharacterAnimationFile : ScriptableObject
{
    public List<Sprite> images = new List<Sprite>(); //動畫圖，第0張是空白字框
    /// <summary>
    /// Stroke n spans frames order[n-1]+1 to order[n]; e.g. {0,3,7} gives stroke 1 frames 1–3 and
    /// stroke 2 frames 4–7.
    /// </summary>
    public List<int> order = new List<int>(); //每一筆的最後一張圖的編號，第0個是0
}
