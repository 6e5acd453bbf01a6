/// <summary>
/// 編輯資料。src 只在 MainLobby.Awake 呼叫 LoadAll，沒有地方讀取它的內容。
/// </summary>
public static class EditData
{
    // 沒有任何程式讀 EditData，所以這裡不載入任何東西。
    public static void LoadAll()
    {
    }
}
