using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課程內容資料檔，DemoRegister 登入時複製到 MainData.data_class。
/// </summary>
public class BuildData_ClassContent : ScriptableObject
{
    public List<Data_ClassContent> data_class = new List<Data_ClassContent>();
}
