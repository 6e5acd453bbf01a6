using System;

/// <summary>
/// 功課表的一筆功課，存在 MainData.savedata.homeworkLists[玩家].items 裡(舊的在前)。
/// </summary>
[Serializable]
public class Data_HomeworkItem
{
    public string id;               //課程代號，可能帶 A17/A28_/A44/A45/video 等字尾
    public string firstname;        //館別，例如 小學館、英語館
    public string lastname;         //子館或單元
    public string title;            //課程標題
    /// <summary>
    /// Stays true after the stamp has played.
    /// </summary>
    public bool finish;             //已完成
    /// <summary>
    /// Set together with finish and cleared once the stamp animation has played.
    /// </summary>
    public bool finishAnimation;    //已完成但還沒蓋章
}
