using System;

/// <summary>
/// 課程內容：一筆課程的代號與標題，放在 BuildData_ClassContent 與 MainData.data_class 裡。
/// </summary>
[Serializable]
public class Data_ClassContent
{
    public string Id;        //課程代號(4碼)，也是影片、縮圖與功課的鍵
    public string title;     //課程標題
    public bool noContent;   //沒有影片的課程：不能加入功課，列表上反灰
}
